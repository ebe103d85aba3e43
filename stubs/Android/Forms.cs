// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init with the platform services (the
// device's main thread and timers, open-URI, system resources, Application.Properties kept in a
// file), the activity that loads the application and follows its lifecycle, and the renderers
// that the real platform creates for each element that has one registered.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class ExportRendererAttribute : Attribute
	{
		public ExportRendererAttribute(Type element, Type renderer)
		{
			Element = element;
			Renderer = renderer;
		}

		public Type Element { get; }
		public Type Renderer { get; }
	}

	public static class Forms
	{
		public static void Init(Context activity, Bundle bundle)
		{
			Device.PlatformServices = new PlatformServices();
			DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResourcesProvider());
			DependencyService.RegisterSingleton<IDeserializer>(new Deserializer());
		}

		class SystemResourcesProvider : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}

		/// <summary>
		/// Keeps Application.Properties in a file in the app's data folder.
		/// </summary>
		class Deserializer : IDeserializer
		{
			static string PropertyStore => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PropertyStore.forms");

			public Task<IDictionary<string, object>> DeserializePropertiesAsync()
			{
				IDictionary<string, object> properties = new Dictionary<string, object>();
				if (File.Exists(PropertyStore))
				{
					foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PropertyStore)))
					{
						properties[pair.Key] = pair.Value;
					}
				}
				return Task.FromResult(properties);
			}

			public Task SerializePropertiesAsync(IDictionary<string, object> properties)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(PropertyStore));
				// Values are stored as text and read back as strings, so a number or flag kept in
				// Application.Properties comes back as a string here, whereas Xamarin.Forms keeps
				// their types.
				File.WriteAllText(PropertyStore, JsonSerializer.Serialize(properties.ToDictionary(p => p.Key, p => p.Value?.ToString())));
				return Task.CompletedTask;
			}
		}

		class PlatformServices : IPlatformServices
		{
			public bool IsInvokeRequired => !StandIn.Device.IsMainThread;
			/// <summary>
			/// This is always dark, whatever the system setting, whereas Xamarin.Forms reports the
			/// device's current theme.
			/// </summary>
			public OSAppTheme RequestedTheme => OSAppTheme.Dark;
			public string RuntimePlatform => Device.Android;

			public void BeginInvokeOnMainThread(Action action) => StandIn.Device.Post(action);
			public void StartTimer(TimeSpan interval, Func<bool> callback) => StandIn.Device.StartTimer(interval, callback);
			/// <summary>
			/// This only prints the URI, whereas Xamarin.Forms on Android starts an activity to
			/// view it.
			/// </summary>
			public void OpenUriAction(Uri uri) => Console.WriteLine("opened: " + uri.OriginalString);
			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
			public string GetHash(string input) => GetMD5Hash(input);
			public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size == NamedSize.Default ? 14 : 10 + 2 * (int)size;
			public Color GetNamedColor(string name) => Color.Default;
			/// <summary>
			/// Every view gets its whole constraint as its size here, whereas Xamarin.Forms
			/// measures the native view.
			/// </summary>
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(widthConstraint, heightConstraint));
			/// <summary>
			/// Xamarin.Forms gives an animation ticker, but here any animation throws.
			/// </summary>
			public Ticker CreateTicker() => throw new NotSupportedException("no animations on the stand-in device");
			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("no network on the stand-in device");
			public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on the stand-in device");
			public void QuitApplication()
			{
			}
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid(this Color self)
		{
			return new global::Android.Graphics.Color((int)(self.A * 255) << 24 | (int)(self.R * 255) << 16 | (int)(self.G * 255) << 8 | (int)(self.B * 255));
		}
	}

	public interface IVisualElementRenderer
	{
		VisualElement Element { get; }
		global::Android.Views.View View { get; }
		void SetElement(VisualElement element);
	}

	public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IVisualElementRenderer
		where TView : View where TNativeView : global::Android.Views.View
	{
		protected ViewRenderer(Context context) : base(context)
		{
		}

		public TView Element { get; private set; }
		public TNativeView Control { get; private set; }
		VisualElement IVisualElementRenderer.Element => Element;
		global::Android.Views.View IVisualElementRenderer.View => this;

		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
			AddView(control);
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
		{
		}

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		void IVisualElementRenderer.SetElement(VisualElement element)
		{
			var oldElement = Element;
			if (oldElement != null)
			{
				oldElement.PropertyChanged -= OnElementPropertyChanged;
			}
			Element = (TView)element;
			Element.PropertyChanged += OnElementPropertyChanged;
			OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
		}
	}

	public class FormsAppCompatActivity : global::Android.App.Activity
	{
		Application _application;

		/// <summary>
		/// The renderers of the page on show, by element.
		/// </summary>
		internal static readonly Dictionary<Element, IVisualElementRenderer> Renderers = new Dictionary<Element, IVisualElementRenderer>();

		protected void LoadApplication(Application application)
		{
			_application = application;
			application.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(Application.MainPage))
				{
					SetPage(application.MainPage);
				}
			};
		}

		protected override void OnStart() => _application.SendStart();
		protected override void OnPause() => _application.SendSleep();
		protected override void OnResume() => _application.SendResume();

		void SetPage(Page page)
		{
			foreach (var renderer in Renderers.Values)
			{
				renderer.View.Dispose();
			}
			Renderers.Clear();

			var handlers = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => a.GetCustomAttributes<ExportRendererAttribute>())
				.ToDictionary(a => a.Element, a => a.Renderer);
			foreach (var element in new Element[] { page }.Concat(((IElementController)page).Descendants()))
			{
				if (handlers.TryGetValue(element.GetType(), out var handler))
				{
					var renderer = (IVisualElementRenderer)Activator.CreateInstance(handler, this);
					renderer.SetElement((VisualElement)element);
					Renderers[element] = renderer;
					// The window shows the native views once the current work is done.
					StandIn.Device.Post(() => StandIn.Device.Attach(renderer.View));
				}
			}
		}
	}
}
