using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Expriment2.Providers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Expriment2.Droid
{
	[Activity(Label = "Expriment2", Theme = "@style/MainTheme", MainLauncher = true)]
	public class MainActivity : FormsAppCompatActivity, IMediaPicker
	{
		const int PickMediaRequestCode = 1;

		TaskCompletionSource<FileInfo> _pickMedia;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			Forms.Init(this, savedInstanceState);
			DependencyService.RegisterSingleton<IMediaPicker>(this);
			LoadApplication(new App());
		}

		/// <summary>
		/// Asks the document chooser for an audio or video file; the answer comes in
		/// OnActivityResult.
		/// </summary>
		public Task<FileInfo> Pick()
		{
			var intent = new Intent(Intent.ActionOpenDocument);
			intent.AddCategory(Intent.CategoryOpenable);
			intent.SetType("*/*");
			intent.PutExtra(Intent.ExtraMimeTypes, new MediaFileTypeProvider().GetValidTypes().ToArray());

			_pickMedia = new TaskCompletionSource<FileInfo>();
			StartActivityForResult(intent, PickMediaRequestCode);
			return _pickMedia.Task;
		}

		/// <summary>
		/// A cancelled choice gives null; the chosen document is kept readable across launches, so
		/// that the app can open it again.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			if (requestCode != PickMediaRequestCode)
			{
				return;
			}

			if (resultCode != Result.Ok || data?.Data == null)
			{
				_pickMedia.TrySetResult(null);
				return;
			}

			try
			{
				ContentResolver.TakePersistableUriPermission(data.Data, ActivityFlags.GrantReadUriPermission);
				_pickMedia.TrySetResult(new FileInfo { FilePath = data.Data.ToString(), FileName = data.Data.LastPathSegment });
			}
			catch (System.Exception e)
			{
				_pickMedia.TrySetException(e);
			}
		}
	}
}
