using Miberio.Core;
using Miberio.Interfaces;
using Xamarin.Forms;


namespace Miberio.Android.Services.Health
{
    /// <summary>
    /// This is a stub on Android. Writing is never enabled, and the service is never busy.
    /// </summary>
    public class HealthKitService : IHealthKitService
    {
		public HealthKitService()
		{
		}

        public bool IsWritingEnabled(string type)
        {
            return false;
        }

        public bool IsBusy()
        {
            return false;
        }
    }
}
