// Stand-in for Android's launcher: starts the activity that the app marks as its main launcher,
// on the stand-in device.
using System.Linq;
using System.Reflection;
using Android.App;

var mainActivity = typeof(Expriment2.Droid.MainActivity).Assembly.GetTypes()
	.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
StandIn.Device.Run(mainActivity);
