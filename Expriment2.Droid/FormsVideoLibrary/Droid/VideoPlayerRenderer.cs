using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FormsVideoLibrary;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.ComponentModel;
using Android.Net;
using Util;
using Expriment2.Droid;

[assembly: ExportRenderer(typeof(FormsVideoLibrary.VideoPlayer), typeof(FormsVideoLibrary.Droid.VideoPlayerRenderer))]
namespace FormsVideoLibrary.Droid
{
	/// <summary>
	/// A video player renderer
	/// </summary>
	public class VideoPlayerRenderer : ViewRenderer<VideoPlayer, Android.Widget.RelativeLayout>, ISurfaceHolderCallback, MediaController.IMediaPlayerControl, ViewTreeObserver.IOnPreDrawListener
	{
		/// <summary>
		/// Null until the surface is created; play, pause and stop requests that arrive earlier
		/// are dropped.
		/// </summary>
		MediaPlayer _mediaPlayer;
		MediaController _mediaController;
		SurfaceView _surfaceView;
		ILogWriter _log = new RollbarWriter();
		AspectRatio _aspect = new AspectRatio();

		/// <summary>
		/// Is the media prepared?
		/// </summary>
		bool isPrepared;

		public VideoPlayerRenderer(Context context) : base(context)
		{
			Touch += VideoPlayerRenderer_Touch;
		}

		protected override void OnElementChanged(ElementChangedEventArgs<VideoPlayer> args)
		{
			base.OnElementChanged(args);

			if (args.NewElement != null)
			{
				if (Control == null)
				{
					_surfaceView = new SurfaceView(Context);

					var holder = _surfaceView.Holder;
					// Playback setup waits for the surface callbacks, because the player needs a
					// display holder before it can show frames.
					holder.AddCallback(this);
					_surfaceView.ViewTreeObserver.AddOnPreDrawListener(this);

					var relativeLayout = CreateLayoutRelative(_surfaceView);					

					SetNativeControl(relativeLayout);
				}

				// Wire up the native controls with the .NET Standard props
				args.NewElement.UpdateStatus += OnUpdateStatus;
				// Handlers are attached for each new element and detached from the old one below,
				// so a swapped element no longer drives this player.
				args.NewElement.PlayRequested += OnPlayRequested;
				args.NewElement.PauseRequested += OnPauseRequested;
				args.NewElement.StopRequested += OnStopRequested;
			}

			if (args.OldElement != null)
			{
				args.OldElement.UpdateStatus -= OnUpdateStatus;
				args.OldElement.PlayRequested -= OnPlayRequested;
				args.OldElement.PauseRequested -= OnPauseRequested;
				args.OldElement.StopRequested -= OnStopRequested;
			}
		}

		private Android.Widget.RelativeLayout CreateLayoutRelative(SurfaceView surfaceView)
		{			
			var result = new Android.Widget.RelativeLayout(Context);
			result.SetHorizontalGravity(GravityFlags.CenterHorizontal);
			result.SetVerticalGravity(GravityFlags.CenterVertical);
			
			result.AddView(surfaceView);

			return result;
		}

		/// <summary>
		/// Detaches the element's handlers and releases the media player.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (Element != null)
			{
				Element.UpdateStatus -= OnUpdateStatus;
				Element.PlayRequested -= OnPlayRequested;
				Element.PauseRequested -= OnPauseRequested;
				Element.StopRequested -= OnStopRequested;
			}

			if (_mediaPlayer != null)
			{
				DestroyMediaPlayer();
				_mediaPlayer = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Element property changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			base.OnElementPropertyChanged(sender, args);

			if (args.PropertyName == VideoPlayer.AreTransportControlsEnabledProperty.PropertyName)
			{
				SetAreTransportControlsEnabled();
			}
			else if (args.PropertyName == VideoPlayer.SourceProperty.PropertyName)
			{
				SetSource();
			}
			else if (args.PropertyName == VideoPlayer.SpeedProperty.PropertyName)
			{
				SetSpeed();
			}
			else if (args.PropertyName == VideoPlayer.PitchProperty.PropertyName)
			{
				SetPitch();
			}
			else if (args.PropertyName == VideoPlayer.PositionProperty.PropertyName)
			{
				SetPosition();
			}
		}

		/// <summary>
		/// Sets a new position
		/// </summary>
		private void SetPosition()
		{
			try
			{
				// The 50 ms tolerance stops the position that OnUpdateStatus writes back from
				// triggering a seek on every status tick.
				if (Math.Abs(_mediaPlayer.CurrentPosition - Element.Position.TotalMilliseconds) > 50)
				{
					// The player is paused around the seek and started again only if it was playing.
					bool wasPlaying = _mediaPlayer.IsPlaying;
					_mediaPlayer.Pause();
					_mediaPlayer.SeekTo((int)Element.Position.TotalMilliseconds);
					if (wasPlaying)
					{
						_mediaPlayer.Start();
					}
				}
			}
			catch (Exception e)
			{

			}
		}
		/// <summary>
		/// Sets a new pitch
		/// </summary>
		private void SetPitch()
		{
			try
			{
				// Pitch is held as a percentage: 100 gives 1.0, 150 gives 1.5.
				float playBackSpeedPitch = (float)Element.Pitch / 100;
				var playbackParams = new PlaybackParams();
				// PlaybackParams replaces speed and pitch together, so the current speed is copied
				// in to leave it unchanged.
				playbackParams.SetSpeed(_mediaPlayer.PlaybackParams.Speed);
				playbackParams.SetPitch(playBackSpeedPitch);
				_mediaPlayer.PlaybackParams = playbackParams;
			}
			catch (Exception e)
			{

			}
		}
		/// <summary>
		/// Sets a new speed
		/// </summary>
		private void SetSpeed()
		{
			try
			{
				// Speed is a float percentage, so 150 gives 1.5.
				float playBackSpeed = Element.Speed / 100;
				var playbackParams = new PlaybackParams();
				playbackParams.SetSpeed(playBackSpeed);
				// The current pitch is copied in, so changing the speed does not reset the pitch.
				playbackParams.SetPitch(_mediaPlayer.PlaybackParams.Pitch);
				_mediaPlayer.PlaybackParams = playbackParams;
			}
			catch (Exception e)
			{

			}
		}

		/// <summary>
		/// Removed or creates the media controller, based on element property
		/// </summary>
		private void SetAreTransportControlsEnabled()
		{
			if (Element.AreTransportControlsEnabled)
			{
				CreateMediaController();
			}
			else
			{
				RemoveMediaController();
			}
		}

		/// <summary>
		/// Kill the media controller
		/// </summary>
		private void RemoveMediaController()
		{
			if (_mediaController != null)
			{
				// Hiding the old controller stops it calling back into this renderer; once anchored,
				// it cannot be given a null player.
				_mediaController.Hide();
				_mediaController = null;
			}
		}

		/// <summary>
		/// Create a media controller for the current view
		/// </summary>
		private void CreateMediaController()
		{
			_mediaController = new MediaController(Context);
			_mediaController.SetMediaPlayer(this);
			// Anchored to the native layout so the controls appear over the video area.
			_mediaController.SetAnchorView(Control);
			_mediaController.Enabled = true;

			global::VideoPlayer.MediaControllerStyler.ApplyStyle(_mediaController, Element.ProgressbarColor.ToAndroid());
			
			_mediaController.Show();
		}

		/// <summary>
		/// Set the source for the video player
		/// </summary>
		private void SetSource()
		{
			// Cleared first so status reports NotReady while a new source loads or if it fails.
			isPrepared = false;

			if (!string.IsNullOrWhiteSpace(Element.Source))
			{
				try
				{
					// A fresh player is needed for every source, because a player that already has
					// a data source cannot accept another one without a reset.
					ResetMediaPlayer();	
					// The new player shows frames only once it is given a live surface.
					if (_surfaceView.Holder.Surface.IsValid)
					{
						_mediaPlayer.SetDisplay(_surfaceView.Holder);
					}
					_mediaPlayer.SetDataSource(Context, Android.Net.Uri.Parse(Element.Source));
					// Prepare blocks until the media is ready, so a linked source holds up the
					// calling thread for the whole load.
					_mediaPlayer.Prepare();

					// Set only after a successful Prepare, so a failed source leaves status at
					// NotReady.
					isPrepared = true;

					((IVideoPlayerController)Element).Duration = TimeSpan.FromMilliseconds(_mediaPlayer.Duration);

					// Speed and pitch are applied again because the new player starts with default
					// playback params.
					SetSpeed();
					SetPitch();
					UpdateCurrentMediaType();

					if (_aspect.OrigWidth > 0)
					{
						_aspect.SetAspectFixed(_surfaceView, _mediaPlayer);
					}

					_mediaPlayer.Looping = true;

					if (Element.AutoPlay)
					{
						_mediaPlayer.Start();
					}

					// Applies any position the element already holds, so a saved position carries
					// over to the new source.
					SetPosition();
				}
				catch (Exception e)
				{
					_log.LogError("Error setting source " + Element.Source, e);
				}
			}
		}

		/// <summary>
		/// Create or reset media player
		/// </summary>
		private void ResetMediaPlayer()
		{
			if (_mediaPlayer != null)
			{
				if (_mediaPlayer.IsPlaying)
				{
					_mediaPlayer.Stop();
				}

				// Release frees the native resources; the old instance must not be used
				// afterwards, and CreateMediaPlayer replaces the reference right away.
				DestroyMediaPlayer();
			}

			CreateMediaPlayer();
		}

		/// <summary>
		/// Kill the media player
		/// </summary>
		private void DestroyMediaPlayer()
		{
			_mediaPlayer.Release();
		}

		/// <summary>
		/// Create the media player
		/// </summary>
		private void CreateMediaPlayer()
		{
			_mediaPlayer = new MediaPlayer();
		}

		/// <summary>
		/// Updates the element with the current state
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void OnUpdateStatus(object sender, EventArgs args)
		{
			VideoStatus status = VideoStatus.NotReady;

			// Before preparation the player's state is not valid, so nothing is reported, not even
			// NotReady.
			if (this.isPrepared)
			{
				// Only these two states are reported; a player that has finished or stopped shows
				// as Paused.
				status = _mediaPlayer.IsPlaying ? VideoStatus.Playing : VideoStatus.Paused;

				((IVideoPlayerController)Element).Status = status;

				TimeSpan position = TimeSpan.FromMilliseconds(_mediaPlayer.CurrentPosition);

				((IElementController)Element).SetValueFromRenderer(VideoPlayer.PositionProperty, position);
			}
		}

		/// <summary>
		/// Controller wants to play - relay to the media player
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void OnPlayRequested(object sender, EventArgs args)
		{
			_mediaPlayer?.Start();
		}

		/// <summary>
		/// Controller wants to pause - relay to the media player
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void OnPauseRequested(object sender, EventArgs args)
		{
			_mediaPlayer?.Pause();
		}

		/// <summary>
		/// Controller wants to stop - relay to the media player
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void OnStopRequested(object sender, EventArgs args)
		{
			if (_mediaPlayer != null)
			{
				_mediaPlayer.Stop();
				// A stopped player must be prepared again before it can start.
				_mediaPlayer.Prepare();
			}
		}

		/// <summary>
		/// Surface has changed - tell the media player about it
		/// </summary>
		/// <param name="holder"></param>
		/// <param name="format"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Android.Graphics.Format format, int width, int height)
		{
			// The first surface size is kept as the reference size for aspect calculations, and
			// later resizes do not replace it.
			if (_aspect.OrigHeight == 0 && _aspect.OrigWidth == 0)
			{
				_aspect.OrigWidth = width;
				_aspect.OrigHeight = height;
			}

			// A new display is attached on each change, because the holder can change after the
			// surface is recreated.
			_mediaPlayer.SetDisplay(holder);

			if (isPrepared)
			{
				_aspect.SetAspectFixed(_surfaceView, _mediaPlayer);
			}
		}

		/// <summary>
		/// Creates the media player, etc. when a surface has been created
		/// </summary>
		/// <param name="holder"></param>
		public void SurfaceCreated(ISurfaceHolder holder)
		{
			_surfaceView.SetWillNotDraw(false);

			// The player is created only once; when the surface is created again, the existing
			// player is kept and only the controls are rebuilt.
			if (_mediaPlayer == null)
			{
				CreateMediaPlayer();
				SetSource();
			}

			SetAreTransportControlsEnabled();
		}

		/// <summary>
		/// Update the current media type
		/// </summary>
		void UpdateCurrentMediaType()
		{
			try
			{
				var mediaType = MediaType.Video;

				MediaPlayer.TrackInfo[] trackInfos = null;

				if (_mediaPlayer != null)
				{
					trackInfos = _mediaPlayer.GetTrackInfo();

					if (trackInfos != null && trackInfos.Length > 0)
					{
						// Only the first track decides the type, so a file whose first track is
						// audio counts as Audio even if it also has video.
						MediaPlayer.TrackInfo info = trackInfos[0];

						switch (info.TrackType)
						{
							case Android.Media.MediaTrackType.Audio:
								mediaType = MediaType.Audio;
								break;

							case Android.Media.MediaTrackType.Video:
								mediaType = MediaType.Video;
								break;

							default:
								mediaType = MediaType.Other;
								break;
						}

						// Set the values
						((IVideoPlayerController)Element).Type = mediaType;
					}
				}
			}
			catch (Exception e)
			{
				// The source string and device details go into the log to identify failures that
				// only happen on some devices.
				_log.LogError("Error getting media type for " + Element.Source + " " + DeviceDetails(), e);
			}
		}

		/// <summary>
		/// Surface destroyed - no current callback
		/// </summary>
		/// <param name="holder"></param>
		public void SurfaceDestroyed(ISurfaceHolder holder)
		{

		}

		string DeviceDetails()
		{
			string model = Xamarin.Essentials.DeviceInfo.Model;
			string manufacturer = Xamarin.Essentials.DeviceInfo.Manufacturer;
			string versionString = Xamarin.Essentials.DeviceInfo.VersionString;

			return $"Android details: {model} {manufacturer} {versionString}";
		}

		#region media player controls

		/// <summary>
		/// Gets the audio session id from the media player
		/// </summary>
		public int AudioSessionId
		{
			get
			{
				return _mediaPlayer.AudioSessionId;
			}
		}

		/// <summary>
		/// buffer percentage
		/// </summary>
		public int BufferPercentage
		{
			get
			{
				// Always reported as fully buffered, so the controller's progress bar shows no
				// separate buffered region.
				return 100;
			}
		}

		/// <summary>
		/// current position
		/// </summary>
		public int CurrentPosition
		{
			get
			{
				return _mediaPlayer.CurrentPosition;
			}
		}

		/// <summary>
		/// Duration of the video
		/// </summary>
		public int Duration
		{
			get
			{
				return _mediaPlayer.Duration;
			}
		}

		/// <summary>
		/// Is the media player playing?
		/// </summary>
		public bool IsPlaying
		{
			get
			{
				return _mediaPlayer.IsPlaying;
			}
		}

		/// <summary>
		/// Can we pause it?
		/// </summary>
		/// <returns></returns>
		public bool CanPause()
		{
			return true;
		}

		/// <summary>
		/// Can we rewind?
		/// </summary>
		/// <returns></returns>
		public bool CanSeekBackward()
		{
			return true;
		}

		/// <summary>
		/// Can we fast forward?
		/// basically everything is doable
		/// </summary>
		/// <returns></returns>
		public bool CanSeekForward()
		{
			return true;
		}

		/// <summary>
		/// Pause the player
		/// </summary>
		public void Pause()
		{
			_mediaPlayer.Pause();
		}

		/// <summary>
		/// Seek to a position
		/// </summary>
		/// <param name="pos"></param>
		public void SeekTo(int pos)
		{
			_mediaPlayer.SeekTo(pos);
		}
		
		/// <summary>
		/// Start the player
		/// </summary>
		public void Start()
		{
			_mediaPlayer.Start();
		}
		#endregion

		private void VideoPlayerRenderer_Touch(object sender, TouchEventArgs e)
		{
			if (e.Event.Action == MotionEventActions.Down)
			{
				_mediaController?.Show();
			}
		}

		public bool OnPreDraw()
		{
			// The size is captured only once a source is set and no height has been recorded yet;
			// if SurfaceChanged has already set it, it is kept.
			if (_aspect.OrigHeight == 0 && !string.IsNullOrEmpty(Element.Source))
			{
				_aspect.OrigHeight = _surfaceView.Height;
				_aspect.OrigWidth = _surfaceView.Width;
			}

			// The listener removes itself, so this runs on one draw pass only.
			_surfaceView.ViewTreeObserver.RemoveOnPreDrawListener(this);

			return true;
		}
	}
}
