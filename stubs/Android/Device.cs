// Stand-in for the Android device: the main thread with its message loop and timers, a window
// that shows native views, the document chooser, and a text screen. After each typed line it
// prints the page; it reads `tap N`, `slide N VALUE`, `wait SECONDS`, `sleep`, `resume`, `quit`,
// and, when the app asks for a document, the file's path (an empty line cancels).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

namespace StandIn
{
	public static class Device
	{
		public const int WindowWidth = 1000;
		public const int WindowHeight = 500;

		static readonly BlockingCollection<Action> Posted = new BlockingCollection<Action>();
		static readonly List<(DateTime Due, TimeSpan Interval, Func<bool> Callback)> Timers = new List<(DateTime, TimeSpan, Func<bool>)>();
		static readonly BlockingCollection<string> Lines = new BlockingCollection<string>();
		static readonly List<object> Items = new List<object>();
		internal static readonly List<MediaController> Controllers = new List<MediaController>();
		static Thread _mainThread;
		static Activity _activity;
		static Action<Result, Intent> _documentAnswer;

		public static bool IsMainThread => Thread.CurrentThread == _mainThread;

		public static void Post(Action action) => Posted.Add(action);

		public static void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			lock (Timers)
			{
				Timers.Add((DateTime.UtcNow + interval, interval, callback));
			}
		}

		/// <summary>
		/// Starts the activity as the launcher does, then shows the screen and takes typed lines
		/// until `quit` or the end of the input.
		/// </summary>
		public static void Run(Type activityType)
		{
			_mainThread = Thread.CurrentThread;
			// The app's data folder exists on a device from its install on.
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
			SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					Lines.Add(line);
				}
				Lines.CompleteAdding();
			}) { IsBackground = true }.Start();

			_activity = (Activity)Activator.CreateInstance(activityType);
			_activity.Launch();
			// Unlike a device, whose main thread runs its queue without pause, posted work and
			// timers run here only inside Pump. That is for 300 ms after launch and after each
			// typed line, and while the next line is awaited; Type and Print run between those
			// spells.
			while (true)
			{
				RunFor(TimeSpan.FromMilliseconds(300));
				Print();
				string line = null;
				Pump(() => Lines.TryTake(out line) || Lines.IsCompleted);
				if (line == null || line.Trim() == "quit")
				{
					break;
				}
				Type(line.Trim());
			}
			RunFor(TimeSpan.FromMilliseconds(300));
		}

		internal static void AskForDocument(Intent intent, Action<Result, Intent> answer)
		{
			_documentAnswer = answer;
			var types = intent.Extras.TryGetValue(Intent.ExtraMimeTypes, out var mimeTypes) ? string.Join(", ", mimeTypes) : intent.Type;
			Console.WriteLine($"choose a document ({types}): type its path, or an empty line to cancel");
		}

		/// <summary>
		/// The window lays out a native view: each surface in it is created, sized and drawn.
		/// </summary>
		internal static void Attach(View view)
		{
			(view as SurfaceView)?.Attach();
			foreach (var child in (view as ViewGroup)?.Children ?? new View[0])
			{
				Attach(child);
			}
		}

		static void Type(string line)
		{
			if (_documentAnswer != null)
			{
				var answer = _documentAnswer;
				_documentAnswer = null;
				if (line.Length == 0)
				{
					answer(Result.Canceled, null);
				}
				else
				{
					answer(Result.Ok, new Intent(Intent.ActionOpenDocument) { Data = Android.Net.Uri.Parse(line) });
				}
				return;
			}

			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			var item = words.Length > 1 && int.TryParse(words[1], out var number) && number >= 1 && number <= Items.Count ? Items[number - 1] : null;
			switch (words.FirstOrDefault())
			{
				case "tap" when item is Button button:
					((IButtonController)button).SendClicked();
					break;
				case "tap" when item is MediaController controller:
					if (controller.Player.IsPlaying)
					{
						controller.Player.Pause();
					}
					else
					{
						controller.Player.Start();
					}
					break;
				case "tap" when item is Xamarin.Forms.View tile:
					foreach (var recognizer in tile.GestureRecognizers.OfType<TapGestureRecognizer>())
					{
						recognizer.SendTapped(tile);
					}
					break;
				case "slide" when item is Slider slider && words.Length > 2:
					slider.Value = double.Parse(words[2], CultureInfo.InvariantCulture);
					break;
				case "wait" when words.Length > 1:
					RunFor(TimeSpan.FromSeconds(double.Parse(words[1], CultureInfo.InvariantCulture)));
					break;
				case "sleep":
					_activity.Sleep();
					break;
				case "resume":
					_activity.Wake();
					break;
				default:
					Console.WriteLine("? tap N | slide N VALUE | wait SECONDS | sleep | resume | quit");
					break;
			}
		}

		static void RunFor(TimeSpan time)
		{
			var end = DateTime.UtcNow + time;
			Pump(() => DateTime.UtcNow >= end);
		}

		/// <summary>
		/// Runs posted work and due timers on the main thread until done.
		/// </summary>
		static void Pump(Func<bool> done)
		{
			while (!done())
			{
				if (Posted.TryTake(out var action, 10))
				{
					action();
				}
				(DateTime Due, TimeSpan Interval, Func<bool> Callback)[] due;
				lock (Timers)
				{
					due = Timers.Where(t => t.Due <= DateTime.UtcNow).ToArray();
					Timers.RemoveAll(t => due.Contains(t));
				}
				foreach (var timer in due.Where(t => t.Callback()))
				{
					StartTimer(timer.Interval, timer.Callback);
				}
			}
		}

		static void Print()
		{
			var screen = new StringBuilder("----\n");
			Items.Clear();
			Show(Xamarin.Forms.Application.Current?.MainPage, screen);
			var controller = Controllers.LastOrDefault(c => c.IsShowing && c.Player != null);
			if (controller != null)
			{
				var progress = controller.FindViewById<SeekBar>(controller.Resources.GetIdentifier("mediacontroller_progress", "id", "android"));
				Item(controller, $"{(controller.Player.IsPlaying ? "pause" : "play")} (transport controls, progress {progress.ProgressTintList?.DefaultColor})", screen);
			}
			Console.Write(screen.Append("----\n"));
		}

		static void Show(Element element, StringBuilder screen)
		{
			if (element == null || element is VisualElement visual && !visual.IsVisible)
			{
				return;
			}
			switch (element)
			{
				case Page page when !string.IsNullOrEmpty(page.Title):
					screen.AppendLine("title: " + page.Title);
					break;
				case Label label when !string.IsNullOrEmpty(label.Text):
					screen.AppendLine(label.Text);
					return;
				case Image image:
					screen.AppendLine("image: " + image.Source);
					return;
				case Button button:
					Item(button, button.Text, screen);
					return;
				case Slider slider:
					Item(slider, $"slider {slider.Value:0.##} ({slider.Minimum:0.##} to {slider.Maximum:0.##})", screen);
					return;
				case Xamarin.Forms.View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
					var texts = ((IElementController)view).Descendants().OfType<Label>().Select(l => l.Text);
					Item(view, "tile: " + string.Join(" ", texts), screen);
					return;
			}
			if (FormsAppCompatActivity.Renderers.TryGetValue(element, out var renderer))
			{
				ShowNative(renderer.View, screen);
			}
			foreach (var child in ((IElementController)element).LogicalChildren)
			{
				Show(child, screen);
			}
		}

		static void ShowNative(View view, StringBuilder screen)
		{
			if (view is SurfaceView surface)
			{
				var player = MediaPlayer.Live.LastOrDefault(p => p.Duration > 0 || p.Path != null);
				var state = player == null ? "no media" : $"{System.IO.Path.GetFileName(player.Path)} {(player.IsPlaying ? "playing" : "paused")} "
					+ $"{TimeSpan.FromMilliseconds(player.CurrentPosition):mm\\:ss\\.f} / {TimeSpan.FromMilliseconds(player.Duration):mm\\:ss\\.f} "
					+ $"speed {player.PlaybackParams.Speed:0.00} pitch {player.PlaybackParams.Pitch:0.00}";
				// A player shows its frames only on the surface that it is given as its display.
				var display = player == null || player.Display == surface.Holder ? "" : " (not its display)";
				screen.AppendLine($"player: {state} surface {surface.Width}x{surface.Height}{display}");
			}
			foreach (var child in (view as ViewGroup)?.Children ?? new View[0])
			{
				ShowNative(child, screen);
			}
		}

		static void Item(object item, string text, StringBuilder screen)
		{
			Items.Add(item);
			screen.AppendLine($"[{Items.Count}] {text}");
		}

		class MainThreadContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => Device.Post(() => d(state));
		}
	}
}
