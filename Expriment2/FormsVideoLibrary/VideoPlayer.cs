/*
 * A cross-platform player view: bindable properties carry the settings in, and the platform
 * renderer writes status, duration and media type back through the explicit IVideoPlayerController
 * members. Control flows through events rather than direct calls, so Play, Pause and Stop only
 * raise their request events. A 100 ms timer raises UpdateStatus so that the renderer can poll the
 * native player. None of this has any effect until a renderer subscribes to these events.
 */
using System;
using Xamarin.Forms;

namespace FormsVideoLibrary
{
    /// <summary>
    /// A media player view; the platform renderer plays Source at Speed and Pitch
    /// (percent, 100 unchanged) and reports status, duration, type and position.
    /// </summary>
    public class VideoPlayer : View, IVideoPlayerController
    {
        public event EventHandler UpdateStatus;
        public event EventHandler PlayRequested;
        public event EventHandler PauseRequested;
        public event EventHandler StopRequested;

        public VideoPlayer()
        {
            // The renderer answers each tick with the player's status and position.
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
            {
                UpdateStatus?.Invoke(this, EventArgs.Empty);
                // Returning true keeps the timer repeating; it is never stopped, even after this
                // view leaves its page.
                return true;
            });
        }

        public static readonly BindableProperty AreTransportControlsEnabledProperty =
            BindableProperty.Create(nameof(AreTransportControlsEnabled), typeof(bool), typeof(VideoPlayer), true);

        public bool AreTransportControlsEnabled
        {
            get { return (bool)GetValue(AreTransportControlsEnabledProperty); }
            set { SetValue(AreTransportControlsEnabledProperty, value); }
        }

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(VideoPlayer), null);

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// In percent like Pitch: 100 is normal speed, and 150 plays at 1.5 times.
        /// </summary>
        public static readonly BindableProperty SpeedProperty =
            BindableProperty.Create(nameof(Speed), typeof(float), typeof(VideoPlayer), 100f);

        /// <summary>
        /// A float, so that the renderer's division by 100 keeps its fraction.
        /// </summary>
        public float Speed
        {
            get { return (float)GetValue(SpeedProperty); }
            set { SetValue(SpeedProperty, value); }
        }

        /// <summary>
        /// A double, unlike Speed; PitchProvider turns this percent into semitones for display.
        /// </summary>
        public static readonly BindableProperty PitchProperty =
            BindableProperty.Create(nameof(Pitch), typeof(double), typeof(VideoPlayer), 100.0);

        public double Pitch
        {
            get { return (double)GetValue(PitchProperty); }
            set { SetValue(PitchProperty, value); }
        }

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoPlayer), true);

        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        public static readonly BindableProperty ProgressbarColorProperty =
            BindableProperty.Create(nameof(ProgressbarColor), typeof(Color), typeof(VideoPlayer), Color.Default);

        public Color ProgressbarColor
        {
            get { return (Color)GetValue(ProgressbarColorProperty); }
            set { SetValue(ProgressbarColorProperty, value); }
        }

        /// <summary>
        /// TwoWay by default, so a binding both receives the positions the renderer reports and can
        /// seek by writing a new one.
        /// </summary>
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero, BindingMode.TwoWay);

        public TimeSpan Position
        {
            get { return (TimeSpan)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        /// <summary>
        /// Only code holding this private key can set Status, and it reaches that key through
        /// IVideoPlayerController.
        /// </summary>
        private static readonly BindablePropertyKey StatusPropertyKey =
            BindableProperty.CreateReadOnly(nameof(Status), typeof(VideoStatus), typeof(VideoPlayer), VideoStatus.NotReady);

        /// <summary>
        /// Public so that bindings can read Status; calling SetValue with it throws, because the
        /// property is read-only.
        /// </summary>
        public static readonly BindableProperty StatusProperty = StatusPropertyKey.BindableProperty;

        public VideoStatus Status => (VideoStatus)GetValue(StatusProperty);

        /// <summary>
        /// The explicit implementation hides the setter from ordinary VideoPlayer references, so a
        /// setter has to cast to the interface.
        /// </summary>
        VideoStatus IVideoPlayerController.Status
        {
            get { return Status; }
            set { SetValue(StatusPropertyKey, value); }
        }

        /// <summary>
        /// Settable by a binding too, so that a TwoWay binding starts from its source's value
        /// rather than from zero, which no slider takes as its maximum.
        /// </summary>
        public static readonly BindableProperty DurationProperty =
            BindableProperty.Create(nameof(Duration), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero);

        /// <summary>
        /// Public getter only; writes go through IVideoPlayerController or through the public
        /// DurationProperty.
        /// </summary>
        public TimeSpan Duration => (TimeSpan)GetValue(DurationProperty);

        TimeSpan IVideoPlayerController.Duration
        {
            get { return Duration; }
            set { SetValue(DurationProperty, value); }
        }

        /// <summary>
        /// Stays Other until the renderer reports the loaded media's type.
        /// </summary>
        private static readonly BindablePropertyKey TypePropertyKey =
            BindableProperty.CreateReadOnly(nameof(Type), typeof(MediaType), typeof(VideoPlayer), MediaType.Other);

        public static readonly BindableProperty TypeProperty = TypePropertyKey.BindableProperty;

        public MediaType Type => (MediaType)GetValue(TypeProperty);

        MediaType IVideoPlayerController.Type
        {
            get { return Type; }
            set { SetValue(TypePropertyKey, value); }
        }

        /// <summary>
        /// Play, Pause and Stop return at once, and do nothing when no handler is attached.
        /// </summary>
        public void Play()
        {
            PlayRequested?.Invoke(this, EventArgs.Empty);
        }

        public void Pause()
        {
            PauseRequested?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            StopRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
