/*
 * Checks the rules the app's features depend on. Pitch percent converts to semitones and back, and
 * pitch steps move by semitones. A loop seeks back only while both its marks are set. An app state
 * is saved and found again by its media file path. The video surface is sized to fit its window.
 * Each test builds only the pieces it needs, with a small in-memory seeker standing in for the
 * player's position.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Media;
using Android.Views;
using Android.Widget;
using Expriment2.Data;
using Expriment2.Droid;
using Expriment2.Operations;
using Xunit;

namespace Expriment2.Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void PitchPercentAndSemitonesConvertBothWays()
        {
            // 200 percent is 12 semitones and 50 percent is -12, so the scale is an octave per
            // doubling; the last argument is the number of decimal places compared.
            Assert.Equal(0, PitchProvider.PercentToSemitone(100));
            Assert.Equal(12, PitchProvider.PercentToSemitone(200), 9);
            Assert.Equal(-12, PitchProvider.PercentToSemitone(50), 9);
            Assert.Equal(100, PitchProvider.SemitoneToPercent(0));
            Assert.Equal(200, PitchProvider.SemitoneToPercent(12), 9);
            // Consistent with 100 × 2^(s/12): -1 semitone gives about 94.387 percent.
            Assert.Equal(94.387, PitchProvider.SemitoneToPercent(-1), 3);
        }

        [Fact]
        public void SemitoneStepsMoveOneFromAStepAndSnapToTheNextStepBetweenSteps()
        {
            // Rounding to six places absorbs floating error, so whole semitones compare exactly.
            double Semitones(double percent) => Math.Round(PitchProvider.PercentToSemitone(percent), 6);
            // 2.5 semitones lies between steps, so stepping down snaps to 2 and stepping up snaps
            // to 3, rather than moving a full step.
            var above = PitchProvider.SemitoneToPercent(2.5);
            var below = PitchProvider.SemitoneToPercent(-2.5);

            Assert.Equal(-1, Semitones(PitchProvider.NextLowestSemitone(100)));
            Assert.Equal(1, Semitones(PitchProvider.NextHighestSemitone(100)));
            Assert.Equal(2, Semitones(PitchProvider.NextLowestSemitone(above)));
            Assert.Equal(3, Semitones(PitchProvider.NextHighestSemitone(above)));
            Assert.Equal(-3, Semitones(PitchProvider.NextLowestSemitone(below)));
            Assert.Equal(-2, Semitones(PitchProvider.NextHighestSemitone(below)));
        }

        /// <summary>
        /// LoopManager reads and moves the position only through ISeekProvider, so this field lets
        /// the test set and inspect it directly.
        /// </summary>
        class Seeker : ISeekProvider
        {
            public TimeSpan Position;
            public TimeSpan GetPosition() => Position;
            public void SetPosition(TimeSpan position) => Position = position;
        }

        [Fact]
        public void ALoopSeeksBackOnlyWhileBothMarksAreSet()
        {
            var seeker = new Seeker();
            var loopManager = new LoopManager(seeker);
            seeker.Position = TimeSpan.FromSeconds(5);
            // With no marks set, DoLoop leaves the position at 5 seconds.
            loopManager.DoLoop();
            Assert.Equal(TimeSpan.FromSeconds(5), seeker.Position);

            seeker.Position = TimeSpan.FromSeconds(1);
            loopManager.ToggleStart();
            seeker.Position = TimeSpan.FromSeconds(2);
            loopManager.ToggleEnd();
            // At 2.5 seconds the position is past the end mark at 2, so DoLoop seeks back to the
            // start mark at 1.
            seeker.Position = TimeSpan.FromSeconds(2.5);
            loopManager.DoLoop();
            Assert.Equal(TimeSpan.FromSeconds(1), seeker.Position);

            // A second toggle clears the end mark, so the loop no longer acts.
            loopManager.ToggleEnd();
            Assert.False(loopManager.Loop.IsEndSet);
            seeker.Position = TimeSpan.FromSeconds(2.5);
            loopManager.DoLoop();
            Assert.Equal(TimeSpan.FromSeconds(2.5), seeker.Position);
        }

        [Fact]
        public async Task AnAppStateIsSavedAndFoundAgainByItsFile()
        {
            // A unique file per run keeps tests from sharing a database, and the finally block
            // removes it.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3");
            try
            {
                var database = new AppDatabase(path);
                var appState = new AppState { MediaFilePath = "/music/a.wav", Speed = 150, Position = TimeSpan.FromSeconds(3) };

                var id = await database.SaveAppStateAsync(appState);
                appState.Speed = 80;
                // Saving the same object again updates its row and returns the same ID.
                Assert.Equal(id, await database.SaveAppStateAsync(appState));

                // A fresh AppDatabase on the same path proves the state was stored in the file.
                var saved = await new AppDatabase(path).GetAppStateByMediaFilePathAsync("/music/a.wav");
                Assert.Equal((id, 80, TimeSpan.FromSeconds(3)), (saved.ID, saved.Speed, saved.Position));
                Assert.Null(await database.GetAppStateByMediaFilePathAsync("/music/b.wav"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// A 1000×500 window gives 888×500 and a 500×1000 window gives 500×281, the same ratio of
        /// about 1.78. The WAV has no picture, so its surface keeps the window's size.
        /// </summary>
        [Theory]
        [InlineData("wide.mp4", 1000, 500, 888, 500)]
        [InlineData("wide.mp4", 500, 1000, 500, 281)]
        [InlineData(null, 1000, 500, 1000, 500)]
        public void AspectRatioFitsTheVideoInsideTheWindow(string video, int windowWidth, int windowHeight, int width, int height)
        {
            using (var phone = new Phone())
            {
                var surface = new SurfaceView(new Context());
                new RelativeLayout(new Context()).AddView(surface);
                var player = new MediaPlayer();
                // A null video means a one-second silent WAV in the phone's data folder, which is
                // deleted when the phone is disposed.
                var file = video == null ? phone.Wav(1) : Path.Combine(AppContext.BaseDirectory, "data", video);
                player.SetDataSource(null, Android.Net.Uri.Parse(file));
                player.Prepare();

                new AspectRatio { OrigWidth = windowWidth, OrigHeight = windowHeight }.SetAspectFixed(surface, player);

                Assert.Equal((width, height), (surface.LayoutParameters.Width, surface.LayoutParameters.Height));
            }
        }
    }
}
