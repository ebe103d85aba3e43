/*
 * Runs the app end to end on the device that StandIn.Device drives, through the helper Phone. Each
 * test types lines into a launch, gets back the printed screens as strings and checks their text.
 * The constants turn the numbered items of the main page's screen into tap commands, and Slide
 * does the same for the two sliders. Phone.Player reads one screen's player line into its file,
 * state, position, duration, speed, pitch and surface size. Settings given to a Phone reach the
 * app and the player, and a second Run on one Phone relaunches over the data the first one saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace Expriment2.Tests
{
    /// <summary>
    /// One test a job, run as a user runs it: MainActivity launched on the stand-in device, and
    /// typed lines. The numbers are the items on the main page's screen.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Items are numbered from 1 in the order the device prints the page's buttons, sliders and
        /// tiles. Item 13 is the transport controls, which the device lists after the page and only
        /// while a player is showing.
        /// </summary>
        const string LoopStart = "tap 2", LoopEnd = "tap 3", ResetSpeed = "tap 5", SemitoneDown = "tap 7",
            SemitoneUp = "tap 8", ResetPitch = "tap 9", ResetSettings = "tap 10", Library = "tap 11", Rate = "tap 12",
            Transport = "tap 13";

        /// <summary>
        /// Speed is item 4 and any other name gives item 6, the pitch slider. For example,
        /// Slide("speed", 150) gives "slide 4 150", which plays at 1.50.
        /// </summary>
        static string Slide(string slider, double value) => $"slide {(slider == "speed" ? 4 : 6)} {value}";

        [Fact]
        public void LaunchShowsThePlayerWithItsControlsAtTheirDefaults()
        {
            using (var phone = new Phone())
            {
                var screen = phone.Run().Last();

                Assert.Contains("player: no media", screen);
                // The newline ties the match to the end of the line, so longer text such as speed
                // 1000 does not pass.
                Assert.Contains("speed 100\n", screen);
                Assert.Contains("pitch 100\n", screen);
                Assert.Contains("loop start: False", screen);
                Assert.Contains("loop end: False", screen);
                Assert.Contains("[11] tile: library", screen);
                Assert.Contains("[12] tile: rate", screen);
                // The progress bar takes its colour from the dark theme.
                Assert.Contains("progress #FF7986CB", screen);
            }
        }

        [Fact]
        public void PickingShowsTheFileAndLoadsItWhileCancelAndFailureLeaveThePlayerAsItWas()
        {
            using (var phone = new Phone())
            {
                var wav = phone.Wav(3);
                var screens = phone.Run(Library, "", Library, Path.Combine(phone.DataFolder, "missing.wav"), Library, wav);

                // Counting the launch screen as 0 and one screen per typed line, [3] comes after
                // the Library tap that follows the cancel, and [6] comes after the missing path.
                var cancelled = screens[3];
                Assert.Contains("player: no media", cancelled);
                Assert.DoesNotContain("Could not load media.", cancelled);
                var failed = screens[6];
                Assert.Contains("Could not load media.", failed);
                Assert.Contains("player: no media", failed);
                var picked = screens.Last();
                Assert.StartsWith("tone.wav\n", picked);
                Assert.Equal("tone.wav", Phone.Player(picked).File);
            }
        }

        [Fact]
        public void PlayingRunsThePositionAndTheTransportControlsPauseAndPlay()
        {
            using (var phone = new Phone())
            {
                // Only screens with the file loaded are kept. So [0] follows the pick, and [1] to
                // [5] follow wait 1, the transport tap, wait 0.5, the seek to 2 s on item 1, and
                // the second transport tap.
                var screens = phone.Run(Library, phone.Wav(3), "wait 1", Transport, "wait 0.5", "slide 1 2", Transport)
                    .Where(s => s.Contains("player: tone.wav")).Select(s => (Screen: s, Player: Phone.Player(s))).ToArray();

                Assert.Equal(3.0, screens[0].Player.Duration);
                Assert.Equal("playing", screens[0].Player.State);
                Assert.Contains("image: File: library.png", screens[0].Screen);
                Assert.True(screens[1].Player.Position >= screens[0].Player.Position + 1);
                Assert.Equal("paused", screens[2].Player.State);
                Assert.Equal(screens[2].Player.Position, screens[3].Player.Position);
                // Seeking while paused moves the position and keeps the player paused.
                Assert.Equal(("paused", 2.0), (screens[4].Player.State, screens[4].Player.Position));
                Assert.Equal("playing", screens[5].Player.State);
                Assert.Contains("[13] pause", screens[5].Screen);
            }
        }

        [Fact]
        public void AVideoKeepsItsAspectRatioInTheWindow()
        {
            using (var phone = new Phone())
            {
                var screen = phone.Run(Library, Path.Combine(AppContext.BaseDirectory, "data", "wide.mp4")).Last();

                // The window is 1000x500, so the surface takes the full height of 500 and a width
                // under 1000 set by the video's ratio; no placeholder image shows with a video.
                Assert.Equal("888x500", Phone.Player(screen).Surface);
                Assert.DoesNotContain("not its display", screen);
                Assert.DoesNotContain("image:", screen);
            }
        }

        [Fact]
        public void SpeedPlaysAtTheSlidRateAndResetsTo100()
        {
            using (var phone = new Phone())
            {
                var screens = phone.Run(Library, phone.Wav(3), Slide("speed", 150), ResetSpeed);

                // [^2] follows the slide to 150 and [^1] follows the reset tap. The label shows
                // the percentage, and the player gets it divided by 100.
                Assert.Equal("1.50", Phone.Player(screens[^2]).Speed);
                Assert.Contains("speed 150\n", screens[^2]);
                Assert.Equal("1.00", Phone.Player(screens[^1]).Speed);
                Assert.Contains("speed 100\n", screens[^1]);
            }
        }

        [Fact]
        public void PitchFollowsTheSliderAndTheSemitoneStepsAndResetsTo100()
        {
            using (var phone = new Phone())
            {
                var screens = phone.Run(Library, phone.Wav(3), SemitoneUp, SemitoneDown, SemitoneDown, Slide("pitch", 150), ResetPitch);

                // [^5] follows the semitone up and [^3] follows the second semitone down. The
                // pitch is 2 raised to semitones/12: 2^(1/12) ≈ 1.0595 shows as 1.06, and
                // 2^(-1/12) ≈ 0.9439 shows as 0.94.
                Assert.Contains("+1.0 semitones", screens[^5]);
                Assert.Equal("1.06", Phone.Player(screens[^5]).Pitch);
                Assert.Contains("-1.0 semitones", screens[^3]);
                Assert.Equal("0.94", Phone.Player(screens[^3]).Pitch);
                // The slide to 150 works the other way round: 12 × log2(1.5) ≈ 7.02 shows as +7.0
                // semitones.
                Assert.Contains("+7.0 semitones", screens[^2]);
                Assert.Equal("1.50", Phone.Player(screens[^2]).Pitch);
                Assert.Contains("pitch 100\n", screens[^1]);
                Assert.Equal("1.00", Phone.Player(screens[^1]).Pitch);
            }
        }

        [Fact]
        public void ALoopJumpsBackFromItsEndToItsStartAndASecondTapClearsAMark()
        {
            using (var phone = new Phone())
            {
                var screens = phone.Run(Library, phone.Wav(20), "wait 0.5", LoopStart, "wait 1", LoopEnd, "wait 2.5", LoopStart);

                // Each screen shows the position a moment after the tap; without the loop it would
                // be past 5 s by now.
                var start = Phone.Player(screens[^5]).Position - 0.5;
                // [^4] is printed before the loop-end tap, so the end mark lies a little past its
                // position, hence + 0.3. The start mark lies before the position shown on [^5],
                // hence - 0.5.
                var end = Phone.Player(screens[^4]).Position + 0.3;
                var looped = Phone.Player(screens[^2]).Position;
                Assert.True(looped >= start && looped <= end, $"{start} {end} {looped}");
                // The screen after the loop-end tap already shows a position earlier than [^4], so
                // playback has jumped back.
                Assert.True(Phone.Player(screens[^3]).Position < Phone.Player(screens[^4]).Position);
                Assert.Contains("loop end: True", screens[^1]);
                Assert.Contains("loop start: False", screens[^1]);
            }
        }

        [Fact]
        public void ResetSettingsPutsSpeedPitchAndLoopBack()
        {
            using (var phone = new Phone())
            {
                var screen = phone.Run(Library, phone.Wav(3), Slide("speed", 150), SemitoneUp, LoopStart, LoopEnd, ResetSettings).Last();

                Assert.Contains("speed 100\n", screen);
                Assert.Contains("pitch 100\n", screen);
                Assert.Contains("loop start: False", screen);
                Assert.Contains("loop end: False", screen);
                Assert.Equal(("1.00", "1.00"), (Phone.Player(screen).Speed, Phone.Player(screen).Pitch));
            }
        }

        [Fact]
        public void SettingsAreKeptPerFileAcrossLaunchesAndPicks()
        {
            using (var phone = new Phone())
            {
                var wav = phone.Wav(3);
                // The first launch ends with sleep, and the settings must be stored by then for
                // the relaunch below to see them.
                phone.Run(Library, wav, Slide("speed", 150), SemitoneUp, LoopStart, "sleep");

                var screens = phone.Run(ResetSettings, Library, wav);

                // The relaunch screen and the screen after re-picking tone.wav both show the
                // stored settings, so the ResetSettings tap between them does not change what the
                // pick restores.
                foreach (var screen in new[] { screens[0], screens.Last() })
                {
                    Assert.StartsWith("tone.wav\n", screen);
                    Assert.Contains("speed 150\n", screen);
                    Assert.Contains("+1.0 semitones", screen);
                    Assert.Contains("loop start: True", screen);
                    Assert.Equal(("tone.wav", "1.50"), (Phone.Player(screen).File, Phone.Player(screen).Speed));
                }
            }
        }

        [Fact]
        public void RateOpensTheStorePage()
        {
            using (var phone = new Phone())
            {
                var screens = phone.Run(Rate);

                // Contains on the returned list needs an element equal to the whole string, so the
                // opened line, newline included, must be a text of its own.
                Assert.Contains("opened: market://details?id=com.companyname.expriment2\n", screens);
            }
        }

        [Fact]
        public async Task AnErrorInTheRendererIsReportedToRollbar()
        {
            // Binding to port 0 lets the system choose a free port, which is freed again so the
            // HTTP listener can take it as the Rollbar endpoint.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var rollbar = new HttpListener())
            using (var phone = new Phone())
            {
                rollbar.Prefixes.Add($"http://127.0.0.1:{port}/");
                rollbar.Start();
                // The wait for a request starts before the app runs, so a report sent during the
                // run is caught; WaitAsync throws TimeoutException after 10 s.
                var report = rollbar.GetContextAsync();
                phone.Settings["ROLLBAR_ACCESS_TOKEN"] = "test-token";
                phone.Settings["ROLLBAR_ENDPOINT"] = $"http://127.0.0.1:{port}/api/1/";
                // This makes the player's GetTrackInfo throw failure code -38, the error the app
                // is expected to report.
                phone.Settings["ANDROID_STANDIN_TRACKINFO_FAILS"] = "1";

                phone.Run(Library, phone.Wav(3), "wait 2");

                var request = (await report.WaitAsync(TimeSpan.FromSeconds(10))).Request;
                var body = await new StreamReader(request.InputStream).ReadToEndAsync();
                Assert.Contains("test-token", body);
                Assert.Contains("Error getting media type for", body);
            }
        }
    }
}
