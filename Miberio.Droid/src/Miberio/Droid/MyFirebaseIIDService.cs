/*
 * Runs as an Android service that, on each Firebase instance ID token refresh, reads the new token
 * and hands it on under the "fcm" name.
 */
using Android.App;
using Android.Util;
using Firebase.Iid;

namespace Miberio.Droid
{
    /// <summary>
    /// This filter makes the platform route instance ID events to this service.
    /// </summary>
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    [Service]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "Miberio";

        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Log.Debug(TAG, "Refreshed token");
            NotificationSystemStatusReceiver.Notify_Registered(this, "fcm", refreshedToken);
        }
    }
}
