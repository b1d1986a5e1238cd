/*
 * Receives the local broadcasts sent under LocalNotificationService.BroadcastKey and passes their
 * integer code to the shared app through MessagingCenter.
 */
using Xamarin.Forms;

using Notification = Android.App.Notification;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Service.Notification;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.Content;
using Miberio.Constants;

namespace Miberio.Android
{
	public class LocalNotififactionReceiver: BroadcastReceiver
	{
		public LocalNotififactionReceiver()
		{
			
		}

        public override void OnReceive(Context context, Intent intent)
        {
            // -1 is passed on when the intent has no "ancs" extra.
            var code = intent.GetIntExtra("ancs", -1);

            //pass it up stack
            MessagingCenter.Send<Core.App, int>(Core.App.CurrentApp, Messages.NotificationReceived, code);

        }

			public void Register(Activity activity)
		{
			// OnReceive is never called until this registration is made, and the filter matches
			// only the key the listener service sends.
			LocalBroadcastManager.GetInstance(activity).RegisterReceiver(this, new IntentFilter(LocalNotificationService.BroadcastKey));
		}
	}
			

}
