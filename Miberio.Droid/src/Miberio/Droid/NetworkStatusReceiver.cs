/*
 * Forwards connectivity-change broadcasts to the main activity's ConnectivityChanged and ignores
 * any other action.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;

namespace Miberio.Droid
{
    //network event broadcast receiver
    public class NetworkStatusReceiver : BroadcastReceiver
    {
        MainActivity activity_;

        public NetworkStatusReceiver(MainActivity b)
        {
            activity_ = b;

        }
        public override void OnReceive(Context context, Intent intent)
        {
            // The action is compared as an exact string.
            if (intent.Action == "android.net.conn.CONNECTIVITY_CHANGE")
            {
                activity_.ConnectivityChanged();
            }
        }
    }
}
