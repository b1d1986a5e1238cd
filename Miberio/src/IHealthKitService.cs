/*
 * A health data sync contract: Init takes authentication and health data services,
 * RequestAuthorisation runs asynchronously, and SyncHealthKit covers a start and end date along
 * with names of items to delete; busy and per-type write-enabled queries sit alongside.
 */
using Miberio.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Miberio
{
    public interface IHealthKitService
    {

        List<HealthKitItem> GetHealthKitItems(bool refresh);

        void Init(Interfaces.IAuthenticationService auth, IHealthDataService data);

        Task RequestAuthorisation();

        void SyncHealthKit(DateTime startDate, DateTime endDate, List<String> items_to_delete);

        bool IsWritingEnabled(string type);

        bool IsBusy();
    }

}
