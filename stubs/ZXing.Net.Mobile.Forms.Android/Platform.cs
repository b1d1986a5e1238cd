// Stands in for ZXing.Net.Mobile.Forms.Android.Platform, whose Init readies the Android scanner view; this host has no camera, so there is nothing to ready.
namespace ZXing.Net.Mobile.Forms.Android
{
	public static class Platform
	{
		public static bool IsInitialized { get; private set; }

		public static void Init()
		{
			IsInitialized = true;
		}
	}
}
