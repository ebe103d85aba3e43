// Stand-in for Mono.Android's Android.Media: a MediaPlayer that plays no sound. Prepare reads
// the file with TagLibSharp (duration, video size, tracks) and throws for one it cannot read, as
// a device's player does; the position runs on the clock times the playback speed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.Media
{
	public enum MediaTrackType
	{
		Unknown = 0,
		Video = 1,
		Audio = 2
	}

	public class PlaybackParams
	{
		public float Speed { get; private set; } = 1f;
		public float Pitch { get; private set; } = 1f;

		public PlaybackParams SetSpeed(float speed)
		{
			Speed = speed;
			return this;
		}

		public PlaybackParams SetPitch(float pitch)
		{
			Pitch = pitch;
			return this;
		}
	}

	public class MediaPlayer
	{
		public class TrackInfo
		{
			public MediaTrackType TrackType { get; internal set; }
		}

		/// <summary>
		/// The players that are not released, newest last.
		/// </summary>
		internal static readonly List<MediaPlayer> Live = new List<MediaPlayer>();

		readonly Stopwatch _clock = new Stopwatch();
		double _startPosition;
		TrackInfo[] _tracks;
		PlaybackParams _playbackParams = new PlaybackParams();

		public MediaPlayer()
		{
			Live.Add(this);
		}

		internal string Path { get; private set; }
		internal ISurfaceHolder Display { get; private set; }
		public bool Looping { get; set; }
		public int Duration { get; private set; }
		public int VideoWidth { get; private set; }
		public int VideoHeight { get; private set; }
		public int AudioSessionId => 1;
		public bool IsPlaying => _clock.IsRunning && !Completed;

		bool Completed => !Looping && Position() >= Duration;

		public int CurrentPosition => (int)Math.Min(Position(), Duration);

		double Position()
		{
			var position = _startPosition + _clock.Elapsed.TotalMilliseconds * _playbackParams.Speed;
			return Looping && Duration > 0 ? position % Duration : position;
		}

		public PlaybackParams PlaybackParams
		{
			get => _playbackParams;
			set
			{
				Rebase();
				_playbackParams = value;
			}
		}

		public void SetDataSource(Context context, Net.Uri uri)
		{
			Path = uri.Path;
		}

		public void Prepare()
		{
			using (var file = TagLib.File.Create(Path))
			{
				var properties = file.Properties;
				Duration = (int)properties.Duration.TotalMilliseconds;
				VideoWidth = properties.VideoWidth;
				VideoHeight = properties.VideoHeight;
				_tracks = properties.Codecs.Where(c => c != null).Select(c => new TrackInfo
				{
					TrackType = c.MediaTypes.HasFlag(TagLib.MediaTypes.Video) ? MediaTrackType.Video
						: c.MediaTypes.HasFlag(TagLib.MediaTypes.Audio) ? MediaTrackType.Audio : MediaTrackType.Unknown
				}).ToArray();
			}
		}

		/// <summary>
		/// Throws as a device's player does when it cannot give the tracks (failure code -38);
		/// a test sets ANDROID_STANDIN_TRACKINFO_FAILS to have it so.
		/// </summary>
		public TrackInfo[] GetTrackInfo()
		{
			if (_tracks == null || Environment.GetEnvironmentVariable("ANDROID_STANDIN_TRACKINFO_FAILS") == "1")
			{
				throw new InvalidOperationException("failure code: -38");
			}
			return _tracks;
		}

		public void SetDisplay(ISurfaceHolder holder)
		{
			Display = holder;
		}

		public void Start()
		{
			// A device's player that is not prepared goes to its error state and stays silent.
			if (_tracks == null)
			{
				return;
			}
			if (Completed)
			{
				_startPosition = 0;
				_clock.Reset();
			}
			_clock.Start();
		}

		public void Pause()
		{
			Rebase();
			_clock.Stop();
		}

		public void Stop()
		{
			Pause();
		}

		public void SeekTo(int msec)
		{
			Rebase(msec);
		}

		public void Release()
		{
			Pause();
			Live.Remove(this);
		}

		void Rebase()
		{
			Rebase(CurrentPosition);
		}

		void Rebase(double position)
		{
			_startPosition = position;
			if (_clock.IsRunning)
			{
				_clock.Restart();
			}
			else
			{
				_clock.Reset();
			}
		}
	}
}
