// Stand-in for Mono.Android's Android.App, Android.OS and Android.Runtime: an activity with its
// lifecycle and results, as the stand-in device (StandIn.Device) drives them.
using System;
using Android.Content;

namespace Android.OS
{
	public class Bundle
	{
	}
}

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public class GeneratedEnumAttribute : Attribute
	{
	}

	public static class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		Ok = -1
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
	}

	public class Activity : Context
	{
		protected virtual void OnCreate(OS.Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
		}

		/// <summary>
		/// The device answers the intent with the next typed line (see StandIn.Device).
		/// </summary>
		public void StartActivityForResult(Intent intent, int requestCode)
		{
			StandIn.Device.AskForDocument(intent, (resultCode, data) => OnActivityResult(requestCode, resultCode, data));
		}

		internal void Launch()
		{
			OnCreate(null);
			OnStart();
		}

		internal void Sleep()
		{
			OnPause();
		}

		internal void Wake()
		{
			OnResume();
		}
	}
}
