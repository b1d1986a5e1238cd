/*
 * Registers the BuddyBand2ServiceBase service for this app under its intent action, supplying
 * MainActivity.DB_PREFIX as database prefix.
 */
using Android.App;
using Miberio;
using Miberio.Droid;

namespace Asthma.Droid
{
    [Service(Label = "BuddyBand2 Service", IsolatedProcess = false)]
    [IntentFilter(new[] { "com.miberio.BuddyBand2Service" })]
    public class AsthmaBuddyBand2Service: BuddyBand2ServiceBase
	{
        public override string GetDBPrefix()
        {
            return MainActivity.DB_PREFIX;
        }

	}
}
