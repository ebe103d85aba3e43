// Stand-in for Xamarin.Essentials' DeviceInfo on the stand-in device, whose details it gives.
namespace Xamarin.Essentials
{
	public static class DeviceInfo
	{
		public static string Model => "Stand-in";
		public static string Manufacturer => "Expriment2";
		public static string VersionString => "13";
	}
}
