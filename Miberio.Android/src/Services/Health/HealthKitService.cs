/*
 * Implements IHealthKitService as a no-op. Writing is never enabled, the service is never busy,
 * the item list is always a new empty list, and Init ignores its arguments.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Miberio.Core;
using Miberio.Interfaces;
using Xamarin.Forms;


namespace Miberio.Android.Services.Health
{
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

        /// <summary>
        /// Android has no HealthKit, so there are no items, nothing to authorise and nothing to sync.
        /// </summary>
        public List<HealthKitItem> GetHealthKitItems(bool refresh)
        {
            return new List<HealthKitItem>();
        }

        public void Init(Interfaces.IAuthenticationService auth, IHealthDataService data)
        {
        }

        public Task RequestAuthorisation()
        {
            // Returning an already-completed task lets callers await authorisation without any
            // wait.
            return Task.CompletedTask;
        }

        /// <summary>
        /// The dates and the delete list are ignored, so a sync changes nothing.
        /// </summary>
        public void SyncHealthKit(DateTime startDate, DateTime endDate, List<String> items_to_delete)
        {
        }
    }
}
