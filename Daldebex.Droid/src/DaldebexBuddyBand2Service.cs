/*
 * Registers a non-isolated Android service, started through its intent-filter action, that
 * inherits its behavior from the base class and only supplies a database prefix.
 */
using System;

using Android.App;

using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using Android.Support.V4.Content;
using Firebase.Iid;

using Android.Util;

namespace Daldebex.Droid
{
    [Service(
        Label = "BuddyBand2 Service",
        IsolatedProcess = false)]
    [IntentFilter (new String[] {"com.miberio.BuddyBand2Service" })]
    public class DaldebexBuddyBand2Service : Miberio.Droid.BuddyBand2ServiceBase
    {
        // Reuses the MainActivity constant, so the service and the activity share one prefix.
        public override string GetDBPrefix()
        {
            return MainActivity.DB_PREFIX;
        }
    }
}
