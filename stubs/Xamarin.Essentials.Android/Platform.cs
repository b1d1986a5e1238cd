// Stands in for the Android-only members of Xamarin.Essentials.Platform (Init with the activity, the permission-result hand-off).
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
	public static class Platform
	{
		/// <summary>The activity Essentials works against.</summary>
		public static Activity CurrentActivity { get; private set; }

		public static void Init(Activity activity, Bundle bundle)
		{
			CurrentActivity = activity;
		}

		/// <summary>Essentials asks for no permission itself in this host, so no request of its own waits for a result.</summary>
		public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
		}
	}
}
