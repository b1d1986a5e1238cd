/*
 * Turns Firebase Cloud Messaging data payloads into Android notifications and forwards refreshed
 * registration tokens. OnMessageReceived copies each data pair into an Intent for the subclass's
 * activity and reads the recognised keys. It wraps the Intent in a one-shot PendingIntent, builds
 * the notification with the subclass's icon, posts it through NotificationManager and may then
 * update the badge. On API 26 and later the route key picks the notification channel. Messages
 * with no data payload are only logged.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Firebase.Messaging;
using XF = Xamarin.Forms;

using Task = System.Threading.Tasks.Task;
using Android.Graphics;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Miberio.Droid
{
    public abstract class MiberioFirebaseMessagingService: FirebaseMessagingService
    {
        const string TAG = "Miberio";

        protected abstract int GetIcon();

        protected abstract Bitmap GetColouredIcon();

        /// <summary>
        /// Activity type launched when the notification is tapped.
        /// </summary>
        protected abstract Type GetActivity();

        /// <summary>
        /// Any exception from Convert.ToInt32 gives false with v = 0: "7" yields true and 7, while
        /// "7a" or a value beyond the int range yields false. A null string converts to 0 without
        /// throwing, so it counts as valid.
        /// </summary>
        bool IsInt (string s, out int v)
        {
		    try
		    {
			    v = System.Convert.ToInt32 (s);
			    return true;
		    }
            catch
            {
            }
            v = 0;
            return false;
        }

        /// <summary>
        /// Splits "component:parameter" at the first colon and trims both halves. An empty
        /// parameter becomes null, and a null or blank component falls back to default_route.
        /// Example: " alerts : 12 " gives ("alerts", "12"), and "" gives (default_route, null). A
        /// colon at index 0 is not a separator, since the split requires i &gt; 0.
        /// </summary>
        System.Tuple<string,string> BreakRoute (string route, string default_route)
        {
            if (route == null)
            {
                return new System.Tuple<string, string>(default_route, null);
            }

            route = route.Trim ();
			int i = route.IndexOf (':');
            string para = null;

            string componenet = route;
			if ( i > 0 )
            {
				componenet = route.Substring(0, i).Trim ();
				para = route.Substring (i+1).Trim ();
			}
            if ( string.IsNullOrEmpty(componenet) )
            {
				return new System.Tuple<string, string>(default_route, null);
			}
			if (string.IsNullOrEmpty(para) )
            {
				para = null;
			}
			return new System.Tuple<string, string>(componenet, para);
		}


        /// <summary>
        /// Reference instant in ticks, subtracted from the current time to form the PendingIntent
        /// request code.
        /// </summary>
        long dt = new DateTime(2018, 1, 1).Ticks;

        public override void OnMessageReceived(RemoteMessage message)
         {
            if ( message == null )
            {
                return;
            }
            Log.Debug(TAG, "FCM Message received");

            RemoteMessage.Notification notification = message.GetNotification ();
            IDictionary<string, string> data = message.Data;

            Log.Debug(TAG, "From: " + message.From);
            if ( notification != null )
            {
                Log.Debug(TAG, "Body: " + notification.Body);
			    Log.Debug (TAG, "Title: " + notification.Title);
            }
            if ( data != null )
            {
				Intent intent = new Intent(this, GetActivity ());
                if ( intent == null )
                {
                    return;
                }
                string title = "";
                string subtitle = "";
                string body = "";
                string route = "";
                int badge = -1;
                int groupid = -1;
                string category = null;
                bool play_sound = false;

                // Every pair becomes an Intent extra, so the activity receives the whole payload,
                // unrecognised keys included. A sound key enables sound whatever its value. Badge
                // and groupid stay at -1 unless their values parse as integers.
                foreach (var value in data) {
                    Log.Debug (TAG, "Data: {0} -> {1}", value.Key, value.Value);

                    intent.PutExtra (value.Key, value.Value);

                    if (value.Key == "title")
                    {
                        title = value.Value;
                    }
                    if (value.Key == "subtitle")
                    {
                        subtitle = value.Value;
                    }
                    if (value.Key == "body")
                    {
                        body = value.Value;
                    }
                    int v;
                    if ( value.Key == "badge" && IsInt(value.Value, out v))
                    {
                        badge = v;
                    }
                    if (value.Key == "route")
                    {
                        route = value.Value;
                    }
                    if (value.Key == "groupid" && IsInt(value.Value, out v))
                    {
                        groupid = v;
                    }
                    if (value.Key == "category")
                    {
                        category = value.Value;
                    }
                    if (value.Key == "sound")
                    {
                        play_sound = true;
                    }
                }


                Log.Debug(TAG, "Getting system service");
                var manager = GetSystemService(Context.NotificationService) as NotificationManager;
                if ( manager == null )
                {
                    return;
                }

                Log.Debug(TAG, "Getting timee");
                // Ticks are 100 ns, so dividing by 10000 gives milliseconds: one second past the
                // reference is 10,000,000 ticks, giving request code 1000. A changing request code
                // stops the new PendingIntent from matching an earlier one that carries other
                // extras.
                var time = DateTime.UtcNow.Ticks - dt;
                time /= 10000;

                Log.Debug(TAG, "Get pending intent");
                var pendingIntent =
                        PendingIntent.GetActivity (
                            this,
                            (int)time,
                            intent,
                            PendingIntentFlags.OneShot
                        );
                if ( pendingIntent == null)
                {
                    return;
                }

                Log.Debug(TAG, "Create builder");
                // On API 26+ the channel id is replaced below by the route's component, or "messages".
                var builder = new AndroidX.Core.App.NotificationCompat.Builder (this, title);
                if ( builder == null)
                {
                    return;
                }
                Log.Debug(TAG, "Build notification");

                builder.SetAutoCancel(true);
                builder.SetContentTitle(title);
                builder.SetSubText(subtitle);
				builder.SetContentText(body);
				builder.SetSmallIcon (GetIcon ());
                builder.SetContentIntent (pendingIntent);
                // The subtitle doubles as the group key.
                builder.SetGroup (subtitle);
                if ( (int)Build.VERSION.SdkInt >= 26 ) {
                    Log.Debug(TAG, "Attempting break route {0}", route);
                    // Only the component is used: route "orders:55" posts to channel "orders", and
                    // an absent route, left as "", posts to "messages".
                    var r = BreakRoute (route, "messages");
                    Log.Debug(TAG, "SetchannelId {0}", r.Item1);
                    builder.SetChannelId (r.Item1);
				}

                Log.Debug(TAG, "build notification 2");
 				var notification2 = builder.Build ();

                Log.Debug(TAG, "Set sounds");
                if (play_sound) {
                    notification2.Defaults |= NotificationDefaults.Sound;
                    notification2.Defaults |= NotificationDefaults.Vibrate;
                }

                Log.Debug(TAG, "Set category");
                // Category and groupid act as tag and id, so a later message with the same pair
                // replaces this notification instead of adding another.
                if ( category != null && groupid >= 0 ) {
                    // Use the category name and the optional numerical id to generate a notification
				    manager.Notify(category, groupid, notification2);	
                }
                else
                {
                    // Generate a random notification number so that multiple
                    // notifications can be displayed
		            manager.Notify(new System.Random((int)(DateTime.Now.ToFileTime() % int.MaxValue)).Next(), notification2);
                }


                Log.Debug(TAG, "Badge");
                // Applied only for a parsed count of 0 or more; 0 is passed on like any other
                // count.
                if ( badge >= 0 ) {
                    Badger.SetBadge (this, badge);
                    BadgerStatusReceiver.SendNotification (this, badge);
                }
            }
        }

        /// <summary>
        /// After the base call, the new token p0 is handed to NotificationSystemStatusReceiver
        /// under the "fcm" label.
        /// </summary>
        public override void OnNewToken(string p0)
        {
            Log.Debug(TAG, "Refreshed token");
            base.OnNewToken(p0);
            NotificationSystemStatusReceiver.Notify_Registered (this, "fcm", p0);
        }

    }

}
