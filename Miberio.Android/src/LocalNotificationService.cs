/*
 * Listens for posted Android status-bar notifications and rebroadcasts each recent one inside the
 * app as a single integer code. Both OnNotificationPosted overloads call DoNotification. It drops
 * stale notifications and those with no category, maps the category string to a
 * Constants.ANCS.NotificationCategory value, and sends a local broadcast under BroadcastKey with
 * the code in the "ancs" extra.
 */
using System;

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
using Java.Lang;
namespace Miberio.Android
{
    [Service(Label = "ANCS Registration Service", Permission = "android.permission.BIND_NOTIFICATION_LISTENER_SERVICE", Exported = true)]
    public class LocalNotificationService : NotificationListenerService
    {

        public const string BroadcastKey = "com.miberio.mobile.notification";

        public override void OnCreate()
        {
            base.OnCreate();
        }

        private void DoNotification(StatusBarNotification sbn)
        {

            if (sbn.Notification == null) return;
            long when = JavaSystem.CurrentTimeMillis();
            

            // A notification posted more than 5000 ms ago is ignored. For example, with a PostTime
            // of 10000 and now at 16000 the gap is 6000, so nothing is sent.
            if ((when - sbn.PostTime) > 5000) return;

            // The code stays 0 when the category matches none of the strings below, and that 0 is
            // still broadcast.
            int code = 0;

            try
            {
                string category = sbn.Notification.Category;
                if (category == null) return;

                // The checks are not chained with else, so the last match would win. "alarm" and
                // "event" both map to Schedule, and "email" and "msg" both map to EmailReceived.
                if (category.Equals("social")) code = (int)Constants.ANCS.NotificationCategory.SocialMedia; //facebook
                if (category.Equals("call")) code = (int)Constants.ANCS.NotificationCategory.IncomingCall;
                if (category.Equals("alarm")) code = (int)Constants.ANCS.NotificationCategory.Schedule;
                if (category.Equals("email")) code = (int)Constants.ANCS.NotificationCategory.EmailReceived;
                if (category.Equals("event")) code = (int)Constants.ANCS.NotificationCategory.Schedule;
                if (category.Equals("msg")) code = (int)Constants.ANCS.NotificationCategory.EmailReceived;

            }
            catch
            {
                code = (int)Constants.ANCS.NotificationCategory.SocialMedia; //facebk
            }
            Intent intent = new Intent(BroadcastKey);
            intent.PutExtra("ancs", code);
            LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
        }

        public override void OnNotificationPosted(StatusBarNotification sbn, RankingMap rankingMap)
        {
            this.DoNotification(sbn);

        }

        public override void OnNotificationPosted(StatusBarNotification sbn)
        {
            this.DoNotification(sbn);
        }
    }
}
