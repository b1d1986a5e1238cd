using Android.Content;
//
using Android.Gms.Common;

namespace Miberio.Droid
{
	public static class FirebaseUtil
	{
		/// <summary>
		/// Returns true only when Play Services reports Success. Errors are only logged; no
		/// resolution dialog is shown.
		/// </summary>
		public static bool CheckPlayServices(Context context)
		{
			int checkgoogle = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context);
			if (checkgoogle != ConnectionResult.Success)
			{
				// Check type of error
				if (GoogleApiAvailability.Instance.IsUserResolvableError(checkgoogle))
				{
					CommonApp.CurrentCommonApp.Log("Google Play Services: {0}", GoogleApiAvailability.Instance.GetErrorString(checkgoogle));
				}
				else
				{
					// If not then the device is not supported by self updating firebase components.
					CommonApp.CurrentCommonApp.Log("Google Play services not supported");
				}
				// Return failure - no token is possible
				return false;
			}
			CommonApp.CurrentCommonApp.Log("Google Play services is supported");
			return true;
		}
	}
}
