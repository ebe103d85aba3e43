// Stand-in for Mono.Android's Android.Views and Android.Widget: views with layout parameters,
// touch, the surface with its holder callbacks, pre-draw listeners, RelativeLayout, SeekBar and
// MediaController. The device (StandIn.Device) lays them out in a fixed window and shows them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;

namespace Android.Views
{
	[Flags]
	public enum GravityFlags
	{
		CenterVertical = 16,
		CenterHorizontal = 1
	}

	public enum MotionEventActions
	{
		Down = 0
	}

	public class MotionEvent
	{
		public MotionEventActions Action { get; set; }
	}

	public interface IViewParent
	{
	}

	public class ViewGroup : View, IViewParent
	{
		public const int MatchParent = -1;

		readonly List<View> _children = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public IReadOnlyList<View> Children => _children;

		public void AddView(View child)
		{
			_children.Add(child);
			child.Parent = this;
		}

		public override T FindViewById<T>(int id) => base.FindViewById<T>(id) ?? _children.Select(c => c.FindViewById<T>(id)).FirstOrDefault(v => v != null);

		public class LayoutParams
		{
			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}
	}

	public class View : IDisposable
	{
		public View(Context context)
		{
			Context = context;
		}

		public class TouchEventArgs : EventArgs
		{
			public MotionEvent Event { get; set; }
		}

		public event EventHandler<TouchEventArgs> Touch
		{
			// Handlers are dropped, so no touch event is ever raised here, unlike on Android.
			add { }
			remove { }
		}

		public Context Context { get; }
		public int Id { get; set; }
		public bool Enabled { get; set; }
		public IViewParent Parent { get; internal set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(ViewGroup.MatchParent, ViewGroup.MatchParent);
		public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();
		public Resources Resources => Resources.System;

		/// <summary>
		/// The size it is laid out at: its layout parameters, or its parent's size where they
		/// match the parent.
		/// </summary>
		public int Width => LayoutParameters.Width >= 0 ? LayoutParameters.Width : (Parent as View)?.Width ?? StandIn.Device.WindowWidth;
		public int Height => LayoutParameters.Height >= 0 ? LayoutParameters.Height : (Parent as View)?.Height ?? StandIn.Device.WindowHeight;

		public virtual T FindViewById<T>(int id) where T : View => Id == id ? this as T : null;

		public void Invalidate()
		{
		}

		public void SetWillNotDraw(bool willNotDraw)
		{
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	public class ViewTreeObserver
	{
		public interface IOnPreDrawListener
		{
			bool OnPreDraw();
		}

		internal readonly List<IOnPreDrawListener> PreDrawListeners = new List<IOnPreDrawListener>();

		public void AddOnPreDrawListener(IOnPreDrawListener listener)
		{
			PreDrawListeners.Add(listener);
		}

		public void RemoveOnPreDrawListener(IOnPreDrawListener listener)
		{
			PreDrawListeners.Remove(listener);
		}
	}

	public interface ISurfaceHolder
	{
		Surface Surface { get; }
		void AddCallback(ISurfaceHolderCallback callback);
	}

	public class Surface
	{
		public bool IsValid { get; internal set; }
	}

	public interface ISurfaceHolderCallback
	{
		void SurfaceChanged(ISurfaceHolder holder, Graphics.Format format, int width, int height);
		void SurfaceCreated(ISurfaceHolder holder);
		void SurfaceDestroyed(ISurfaceHolder holder);
	}

	public class SurfaceView : View
	{
		class SurfaceHolder : ISurfaceHolder
		{
			internal readonly List<ISurfaceHolderCallback> Callbacks = new List<ISurfaceHolderCallback>();

			public Surface Surface { get; } = new Surface();

			public void AddCallback(ISurfaceHolderCallback callback)
			{
				Callbacks.Add(callback);
			}
		}

		public SurfaceView(Context context) : base(context)
		{
		}

		public ISurfaceHolder Holder { get; } = new SurfaceHolder();

		/// <summary>
		/// The window shows the surface: created, sized, then drawn.
		/// </summary>
		internal void Attach()
		{
			var callbacks = ((SurfaceHolder)Holder).Callbacks.ToList();
			Holder.Surface.IsValid = true;
			callbacks.ForEach(c => c.SurfaceCreated(Holder));
			callbacks.ForEach(c => c.SurfaceChanged(Holder, Graphics.Format.Rgb565, Width, Height));
			ViewTreeObserver.PreDrawListeners.ToList().ForEach(l => l.OnPreDraw());
		}
	}
}

namespace Android.Widget
{
	using Android.Views;

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context)
		{
		}

		/// <summary>
		/// Gravity is ignored here, so children are not centred as they would be on Android.
		/// </summary>
		public void SetHorizontalGravity(GravityFlags gravity)
		{
		}

		public void SetVerticalGravity(GravityFlags gravity)
		{
		}
	}

	public class SeekBar : View
	{
		public SeekBar(Context context) : base(context)
		{
		}

		public ColorStateList ProgressTintList { get; set; }
		public ColorStateList ThumbTintList { get; set; }
	}

	/// <summary>
	/// Transport controls: play or pause, and a progress bar (id mediacontroller_progress).
	/// </summary>
	public class MediaController : ViewGroup
	{
		public interface IMediaPlayerControl
		{
			int AudioSessionId { get; }
			int BufferPercentage { get; }
			int CurrentPosition { get; }
			int Duration { get; }
			bool IsPlaying { get; }
			bool CanPause();
			bool CanSeekBackward();
			bool CanSeekForward();
			void Pause();
			void SeekTo(int pos);
			void Start();
		}

		public MediaController(Context context) : base(context)
		{
			AddView(new SeekBar(context) { Id = Resources.GetIdentifier("mediacontroller_progress", "id", "android") });
		}

		public IMediaPlayerControl Player { get; private set; }
		public bool IsShowing { get; private set; }

		public void SetMediaPlayer(IMediaPlayerControl player)
		{
			Player = player;
		}

		public void SetAnchorView(View view)
		{
		}

		public void Show()
		{
			// The controls stay showing until Hide is called, whereas Android's show() with no
			// timeout hides them again after three seconds.
			IsShowing = true;
			StandIn.Device.Controllers.Add(this);
		}

		public void Hide()
		{
			IsShowing = false;
		}
	}
}
