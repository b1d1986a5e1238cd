/*
 * Reacts to notifications posted on the device: both OnNotificationPosted overloads pass each one
 * to DoNotification. It drops entries with no Notification object or posted too long ago. It then
 * maps the category, and failing that the package name, to a band notification type with getAncs.
 * Finally it forwards the type, category and package through
 * Buddyband2CommandReceiver.SendNotification.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using Android.OS;
using Android.Service.Notification;


using Java.Lang;
using Java.Util;

namespace Miberio.Droid
{
    //notifications are the same as local notification
    [Service(Permission = "android.permission.BIND_NOTIFICATION_LISTENER_SERVICE")]
    [IntentFilter(new[] { "android.service.notification.NotificationListenerService" })]
    public class LocalNotificationService : NotificationListenerService
    {
        public const string BroadcastKey = "com.miberio.mobile.notification";

        public LocalNotificationService()
        {

        }

        public override void OnCreate()
        {
            Android.Util.Log.Info("Miberio", "Local Notifications are bound");

            base.OnCreate();
        }


        // Returns the band notification type and hands back package and category through out
        // parameters. Category is matched before package, so a "call" from any app maps to
        // IncomingCall. Only an unmatched category falls through to the package test.
        int getAncs(StatusBarNotification sbm, out string category, out string package)
        {
            package = string.Empty;

            // The package value ends up as an empty string when it is null, empty or throws, so
            // the Equals checks below never run on null.
            try
            {
                package = sbm.PackageName;
                if (string.IsNullOrEmpty(package))
                {
                    package = string.Empty;
                }
            }
            catch (System.Exception)
            {
                Android.Util.Log.Info("Miberio", "Notification - no package name");
                package = string.Empty;
            }


            category = string.Empty;

            // Category gets the same empty-string fallback as package.
            try
            {
                category = sbm.Notification.Category;
                if (string.IsNullOrEmpty(category))
                {
                    category = string.Empty;
                }
            }
            catch (System.Exception)
            {
                Android.Util.Log.Info("Miberio", "Notification - no category name");
                category = string.Empty;
            }

            Android.Util.Log.Info("Miberio", "Notification Package {0} Category {1}", package, category);

            // "alarm" and "event" both map to Schedule, and "email" and "msg" both map to Email.
            if (category.Equals("social"))
            {
                return SelviTro.BuddyBand2Constants.NOTIFICATION_Social;
            }
            else if (category.Equals("call"))
            {
                return SelviTro.BuddyBand2Constants.NOTIFICATION_IncomingCall;
            }
            else if (category.Equals("alarm"))
            {
                return SelviTro.BuddyBand2Constants.NOTIFICATION_Schedule;
            }
            else if (category.Equals("email"))
            {
                return SelviTro.BuddyBand2Constants.NOTIFICATION_Email;
            }
            else if (category.Equals("event"))
            {
                return SelviTro.BuddyBand2Constants.NOTIFICATION_Schedule;
            }
            else if (category.Equals("msg"))
            {
                return SelviTro.BuddyBand2Constants.NOTIFICATION_Email;
            }
            else if (category.Equals("sys"))
            {
                // -1 marks system notifications so that DoNotification skips them.
                return -1;
            }
            else if (package.Equals("com.android.email"))
            {
                return SelviTro.BuddyBand2Constants.NOTIFICATION_Email;
            }
            else
            {
                return SelviTro.BuddyBand2Constants.NOTIFICATION_Other;
            }
        }
        void DoNotification(StatusBarNotification sbn)
        {

            Android.Util.Log.Info("Miberio", "Received Notification");


            if (sbn.Notification == null)
            {
                Android.Util.Log.Info("Miberio", "rejecting Notification with null info");
                return;
            }

            Int64 now = JavaSystem.CurrentTimeMillis();

            // Drops anything posted more than 5000 ms ago. For example, with PostTime 10000 and
            // now 15001, the gap is 5001 and the entry is rejected; a gap of exactly 5000 still
            // passes.
            if(now - sbn.PostTime > 5000)
            {
                Android.Util.Log.Info("Miberio", "rejecting Notification with old time");
                return;
            }

            string category, package;

            int notif_type = getAncs(sbn, out category, out package);

            // Only non-negative types are sent, so the -1 from "sys" ends here with nothing
            // forwarded.
            if(notif_type >= 0)
            { 
                Android.Util.Log.Info("Miberio", "sending notification type {0}", notif_type);

               Buddyband2CommandReceiver.SendNotification(this, -1, notif_type, category, package);
            }

        }


        // The ranking map is not used; this overload is handled exactly like the single-argument
        // one.
        public override void OnNotificationPosted(StatusBarNotification sbn, NotificationListenerService.RankingMap rankingMap)
        {
            DoNotification(sbn);
        }

        public override void OnNotificationPosted(StatusBarNotification sbn)
        {
            DoNotification(sbn);
        }
    }
}
