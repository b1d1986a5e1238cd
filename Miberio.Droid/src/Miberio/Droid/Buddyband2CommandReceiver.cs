/*
 * Carries user commands to the device service as broadcast intents with the CommandIntent action.
 * On the sending side, static Send helpers pack a "command" string and its arguments as extras.
 * The registered receiver unpacks them in OnReceive and calls the matching Delegate method.
 * Tracker and source sets travel as comma-joined strings, and a missing device extra is read as
 * -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Service.Notification;

using SelviTro;


namespace Miberio.Droid
{
    //user commands are sent via broadcast intents
    public class Buddyband2CommandReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Implemented by the service. There, a device value of -1 addresses the band and
        /// non-negative values address puff clicker slots.
        /// </summary>
        public interface Delegate
        {
            void OnStatus(int device);
            void OnUpdate(int device);
            void OnSummary(int device, ISet<String> trackers, ISet<String> sources);
            void OnNotifcation(int device, int notification);
            void OnReboot(int device);
            void OnFileRaw(int device, int steps, string text);
            void OnLockout(bool lockout);
            void OnUserChange(Int64 user_id);

        }
        public const string CommandIntent = "com.miberio.buddyband2.command";
        Delegate instance_;
        ILogger logger_;

        public void Register(Context context)
        {
            IntentFilter filter = new IntentFilter(Buddyband2CommandReceiver.CommandIntent);
            // From Android 13, a receiver registered at runtime must declare whether other apps
            // may reach it. NotExported keeps broadcasts from other apps out; older versions
            // register without the flag.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                context.RegisterReceiver(this, filter, ReceiverFlags.NotExported);
            else
                context.RegisterReceiver(this, filter);
        }

        public Buddyband2CommandReceiver(Delegate d, ILogger l)
        {
            instance_ = d;
            logger_ = l;
        }
        /// <summary>
        /// Null becomes the empty string, and StringToSet turns that back into null, so an empty
        /// set also arrives as null. For example, {"a","b"} travels as "a,b" (in the set's order)
        /// and returns as a two-element set.
        /// </summary>
        static String SetToString(ISet<string> names)
        {
            if (names == null)
            {
                return "";
            }
            else
            {
                return String.Join(",", names);
            }
        }

        /// <summary>
        /// Only the empty string maps to null. A missing extra arrives as null, Split then throws,
        /// and OnReceive logs the intent as malformed.
        /// </summary>
        static ISet<String> StringToSet(string names)
        {
            if (names == "")
            {
                return null;
            }
            else
            {
                return new HashSet<string>(names.Split(','));
            }
        }

        /// <summary>
        /// The category and package only reach the log line in OnReceive. The delegate receives
        /// just the device and the code.
        /// </summary>
        public static void SendNotification(Context context, int device, int code, string category, string package)
        {
            var intent = new Intent(Buddyband2CommandReceiver.CommandIntent);
            intent.PutExtra("command", "notification");
            intent.PutExtra("device", device);
            intent.PutExtra("notification", code);
            intent.PutExtra("package", package);
            intent.PutExtra("category", category);
            context.SendBroadcast(intent);
        }

        public static void SendUserChange(Context context, Int64 userid)
        {
            var intent = new Intent(Buddyband2CommandReceiver.CommandIntent);
            intent.PutExtra("command", "userchange");
            intent.PutExtra("userid", userid);
            context.SendBroadcast(intent);
        }

        public static void SendFileRawData(Context context, int device, int steps, String text)
        {
            var intent = new Intent(Buddyband2CommandReceiver.CommandIntent);
            intent.PutExtra("command", "fileraw");
            intent.PutExtra("device", device);
            intent.PutExtra("steps", steps);
            intent.PutExtra("text", text);
            context.SendBroadcast(intent);
        }

        public static void SendLockout(Context context, bool lockout)
        {
            var intent = new Intent(Buddyband2CommandReceiver.CommandIntent);
            intent.PutExtra("command", "lockout");
            // Sent as 1 or 0. On receipt, any nonzero value means true and a missing extra means
            // false.
            intent.PutExtra("lockout", lockout ? 1 : 0);
            context.SendBroadcast(intent);
        }
        public static void SendReboot(Context context, int device)
        {
            var intent = new Intent(Buddyband2CommandReceiver.CommandIntent);
            intent.PutExtra("device", device);
            intent.PutExtra("command", "reboot");
            context.SendBroadcast(intent);
        }

        public static void SendStatus(Context context, int device)
        {
            var intent = new Intent(Buddyband2CommandReceiver.CommandIntent);
            intent.PutExtra("device", device);
            intent.PutExtra("command", "status");
            context.SendBroadcast(intent);
        }

        public static void SendUpdate(Context context, int device)
        {
            var intent = new Intent(Buddyband2CommandReceiver.CommandIntent);
            intent.PutExtra("device", device);
            intent.PutExtra("command", "update");
            context.SendBroadcast(intent);
        }

        public static void SendSummary(Context context, int device, ISet<String> trackers, ISet<String> sources)
        {
            var intent = new Intent(Buddyband2CommandReceiver.CommandIntent);
            intent.PutExtra("device", device);
            intent.PutExtra("command", "summary");
            intent.PutExtra("sources", SetToString(sources));
            intent.PutExtra("trackers", SetToString(trackers));
            context.SendBroadcast(intent);
        }

        /// <summary>
        /// Every branch runs inside the try. A missing command extra, a bad set string or an
        /// exception thrown by a delegate handler is caught and logged instead of escaping the
        /// receiver. Unknown commands, and any intent received while no delegate is set, are
        /// ignored without logging.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                if (instance_ != null)
                {
                    String command = intent.GetStringExtra("command");

                    if (command.Equals("status"))
                    {
                        int device = intent.GetIntExtra("device", -1);

                        instance_.OnStatus(device);
                    }
                    else if (command.Equals("reboot"))
                    {
                        int device = intent.GetIntExtra("device", -1);

                        instance_.OnReboot(device);
                    }
                    else if (command.Equals("fileraw"))
                    {
                        int device = intent.GetIntExtra("device", -1);
                        int steps = intent.GetIntExtra("steps", -1);
                        String text = intent.GetStringExtra("text");

                        instance_.OnFileRaw(device, steps, text);
                    }
                    else if (command.Equals("userchange"))
                    {
                        Int64 user_id = intent.GetLongExtra("userid", -1);

                        instance_.OnUserChange(user_id);
                    }
                    else if (command.Equals("update"))
                    {
                        int device = intent.GetIntExtra("device", -1);

                        instance_.OnUpdate(device);
                    }
                    else if (command.Equals("summary"))
                    {
                        int device = intent.GetIntExtra("device", -1);
                        // These locals carry names opposite to the extras they read, and the call
                        // below swaps them back. As a result, the delegate's trackers parameter
                        // gets the "trackers" extra and sources gets the "sources" extra.
                        ISet<String> trackers = StringToSet(intent.GetStringExtra("sources"));
                        ISet<String> sources = StringToSet(intent.GetStringExtra("trackers"));

                        instance_.OnSummary(device, sources, trackers);
                    }
                    else if (command.Equals("lockout"))
                    {
                        bool lockout = intent.GetIntExtra("lockout", 0) != 0;

                        instance_.OnLockout(lockout);
                    }
                    else if (command.Equals("notification"))
                    {
                        int device = intent.GetIntExtra("device", -1);
                        int ancs = intent.GetIntExtra("notification", 4);
                        string package = intent.GetStringExtra("package");
                        string category = intent.GetStringExtra("category");

                        // Category and package stop here; they are logged but not passed on.
                        logger_.Log("Notification ANCS {0} Category {1} Package {2}", ancs, category, package);

                        instance_.OnNotifcation(device, ancs);
                    }
                }

            }
            catch (Exception)
            {
                logger_.Log("buddyband2 command malformed");
            }
        }

    }
}
