/*
 * Sets up the app: the constructor loads the theme and calls RollbarWriter.Init, OnStart awaits
 * navigation-service initialization, OnSleep broadcasts a Sleep message, and a single shared
 * database is opened on first use.
 */
using System;
using System.Threading.Tasks;
using Expriment2.Data;
using Expriment2.Messaging;
using Expriment2.Providers;
using Expriment2.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Expriment2
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : Application
	{
		private static AppDatabase database;
		public static AppDatabase Database
		{
			get
			{
				// The database opens on first access to AppState.db3 under local application data,
				// and later accesses reuse the same instance.
				if (database == null)
				{
					database = new AppDatabase(
						System.IO.Path.Combine(Environment.GetFolderPath(
							Environment.SpecialFolder.LocalApplicationData), "AppState.db3"));
				}
				return database;
			}
		}
		public App()
		{
			InitializeComponent();
			XFThemes.ThemeManager.LoadTheme();
			Util.RollbarWriter.Init();
		}

		/// <summary>
		/// The override must stay void, so it is async void in order to await navigation setup
		/// after the base start.
		/// </summary>
		protected override async void OnStart()
		{
			base.OnStart();
			await InitNavigation();
		}

		protected override void OnSleep()
		{
			// Subscribers must listen under the same enum-name string, "Sleep".
			MessagingCenter.Send(this, Message.Sleep.ToString());
		}

		Task InitNavigation()
		{
			var navigationService = ViewModelLocator.Resolve<INavigationService>();
			return navigationService.InitializeAsync();
		}
	}
}
