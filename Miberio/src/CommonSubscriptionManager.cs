/*
 * Works out subscription status for the user and their carers by combining summary data read by
 * reflection with stored tracker events and their related cancel events. It also records store
 * receipts as tracker events and forces a synchroniser pass. Subclasses supply the store-specific
 * parts: product data, purchase, resume and checking for newer subscriptions. All lookups share
 * the tracker names, summary key and source given to the constructor, and go through the data
 * model and synchroniser of CommonApp.CurrentCommonApp.
 */
using System;
using SelviTro;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Miberio
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Newtonsoft.Json;

    /// <summary>
    /// Store product details for one subscription type, as returned by GetProductSkuData
    /// implementations.
    /// </summary>
    public class SubscriptionDescription
    {
        public SubscriptionType type;
        public string store_sku;
        public string store_price;
        public string store_description;
    }
    public abstract class CommonSubscriptionManager : ISubscriptionManager
    {
        public string SubTracker { get; private set; }
        public string CancelTracker { get; private set; }
        public string SubSummaryKey { get; private set; }
        public string SubSource { get; private set; }
        public Dictionary<SubscriptionType, string> Skus { get; private set; }

        /// <summary>
        /// The tracker names, summary property name and source set here drive every status and
        /// receipt lookup; the dictionary is stored as given.
        /// </summary>
        public CommonSubscriptionManager(string sub_tracker, string cancel_tracker, string sub_summary_key,
                                         string sub_source,
                                         Dictionary<SubscriptionType, string> skus)
        {
            Skus = skus;
            SubTracker = sub_tracker;
            SubSummaryKey = sub_summary_key;
            SubSource = sub_source;
            CancelTracker = cancel_tracker;
        }

        public string GetSubTracker()
        {
            return SubTracker;
        }

        public string GetCancelTracker()
        {
            return CancelTracker;
        }

        /// <summary>
        /// Gives a localised label per type through Vernacular.Catalog; any other value gives an
        /// empty string.
        /// </summary>
        public string GetGenericDescription(SubscriptionType type)
        {
            switch (type)
            {
                case SubscriptionType.ONE_MONTH: return Vernacular.Catalog.GetString("1 month subscription", null);
                case SubscriptionType.THREE_MONTH: return Vernacular.Catalog.GetString("3 month subscription", null);
                case SubscriptionType.SIX_MONTH: return Vernacular.Catalog.GetString("6 month subscription", null);
                case SubscriptionType.TWELVE_MONTH: return Vernacular.Catalog.GetString("12 month subscription", null);
                case SubscriptionType.TEST: return Vernacular.Catalog.GetString("test subscription", null);
                default: return "";
            }
        }

        /// <summary>
        /// Combines three sources and keeps whichever status compares lowest as an enum value: the
        /// user's summary data, each carer, and the tracker events. A user who is not logged in
        /// gets None at once, and an Expired result from the first two sources skips the tracker
        /// check.
        /// </summary>
        public SubscriptionStatus GetSubscriptionStatus()
        {
            DataModel _dataModel = CommonApp.CurrentCommonApp.getDataModel();

            if (!_dataModel.IsLoggedIn())
            {
                return SubscriptionStatus.None;
            }
            SubscriptionStatus status = SubscriptionStatus.None;

            try
            {
                // SubSummaryKey names a property of SummaryData that is read by reflection; if the
                // property is missing, the JSON fails to parse or a value is null, the exception
                // is swallowed and the status stays None.
                SummaryData summaryData = JsonConvert.DeserializeObject<SummaryData>(_dataModel.GetUserData(-2L, true).Login.JsonDataSummary);
                SubscriptionData subData = (SubscriptionData)summaryData.GetType().GetTypeInfo().GetDeclaredProperty(SubSummaryKey).GetValue(summaryData);
                status = CheckSubscription(subData);
            }
            catch
            {
                status = SubscriptionStatus.None;
            }

            List<CarerItem> carerList = _dataModel.GetCarersForUser(-2L);
            TypeInfo t = typeof(CarerItem).GetTypeInfo();

            foreach (CarerItem ci in carerList)
            {
                try
                {
                    // The same property name is looked up on CarerItem; a carer whose lookup
                    // throws is skipped and leaves the status unchanged.
                    SubscriptionData subData = (SubscriptionData)t.GetDeclaredProperty(SubSummaryKey).GetValue(ci);
                    SubscriptionStatus ss = CheckSubscription(subData);
                    if (ss < status) status = ss;
                } catch
                {

                }
            }

            if(status == SubscriptionStatus.Expired)
            {
                return status;
            }

            SubscriptionStatus tracker_status = CheckPrimarySubscription();
            if (tracker_status < status) status = tracker_status;

            return status;
        }

        /// <summary>
        /// Works from the stored SubTracker events up to the start of tomorrow, and from the
        /// CancelTracker events related to each one by Guid.
        /// </summary>
        private SubscriptionStatus CheckPrimarySubscription()
        {
            List<JsonItem> sub_list = new List<JsonItem>();

            DataModel _dataModel = CommonApp.CurrentCommonApp.getDataModel();

            _dataModel.JsonDataForTrackerWithSource(this.SubTracker, DateTime.MinValue, DateTime.Today.Date.AddDays(1).Date, (arg1, arg2, arg3, arg4) =>
            {
                sub_list.Add(new JsonItem() { StartDate = arg1, Value = arg2, Guid = arg3, Source = arg4 });
            }, -2L);

          
            string cancel_source = null;
            SubscriptionStatus status = SubscriptionStatus.None;

            // sort in reverse order to check newest to verify cancellations
            // btw if multiple cancellations, all are stored and in this loop it exits at the first non-cancelled - which has to be
            // the latest. Doesn't matter for now- we only store one cancellation guid in android subscription case which is
            // assumed to be final true cancelled state
            sub_list.Sort((JsonItem y, JsonItem x) => DateTime.Compare(x.StartDate, y.StartDate));

            foreach (JsonItem ji in sub_list)
            {
                List<JsonItem> cancelled_list = new List<JsonItem>();
                // Guid.Parse throws FormatException on an item Guid that does not parse, and
                // nothing in this method catches it.
                CommonApp.CurrentCommonApp.getDataModel().JsonDataForTrackerByRelatedToGuid(CancelTracker, Guid.Parse(ji.Guid), (arg1, arg2, arg3, arg4) =>
                {
                    cancelled_list.Add(new JsonItem() { StartDate = arg1, Value = arg2, Guid = arg3 });
                }, -2L);

               
                // The newest item with no cancellation makes the result Active and ends the
                // search; items with cancellations are weighed and the loop goes on to older ones.
                if (cancelled_list.Count < 1)
                {
                    status = SubscriptionStatus.Active;
                    break;
                }
                else
                {
                    DateTime now = DateTime.Now;

                    // Every branch below breaks, so only the first cancellation returned for an
                    // item is looked at.
                    foreach (JsonItem cj in cancelled_list)
                    {
                        // Converted to local time so it can be compared with DateTime.Now.
                        DateTime cancel_start = TimeZoneInfo.ConvertTime(cj.StartDate, TimeZoneInfo.Local); ;

                        // A cancellation already in force sets Expired only when the current
                        // status compares above Active, and keeps the Source of the first such
                        // item.
                        if (cancel_start <= now)
                        {
                            if (status > SubscriptionStatus.Active)
                            {
                                status = SubscriptionStatus.Expired;
                            }
                            if (cancel_source != null)
                            {
                                break;
                            }
                            cancel_source = ji.Source;
                            break;
                        }

                        // A cancellation within the next seven days gives Expiring unless the
                        // status already compares at or below it; one further away counts as
                        // Active.
                        DateTime then = now.AddDays(7);
                        if (cancel_start <= then)
                        {
                            if (status <= SubscriptionStatus.Expiring)
                            {
                                break;
                            }
                            else
                            {
                                status = SubscriptionStatus.Expiring;
                                break;
                            }
                        }
                        status = SubscriptionStatus.Active;
                        break;
                    }
                }


            }

            return status;
        }

        /// <summary>
        /// The result of the store-specific CheckNewerSubscription is not used; the return value
        /// only shows whether the forced synchroniser pass avoided AUTH_ERROR.
        /// </summary>
        public async Task<bool> RecheckSubscriptionStatus()
        {
            await this.CheckNewerSubscription();

            SynchroniserPassResult res = await CommonApp.CurrentCommonApp.getSynchroniser().SpecialPass(true);
            if (res == SynchroniserPassResult.AUTH_ERROR)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Example: cancellations at now plus 3 days and now plus 30 days give Expiring; a date
        /// before now gives Expired as soon as the loop reaches it, whatever follows.
        /// </summary>
        private SubscriptionStatus CheckSubscription(SubscriptionData data)
        {
            // 1 - check we have a sub at all by seeing where we got that from
            if (data == null || string.IsNullOrWhiteSpace(data.marketplace))
            {
                return SubscriptionStatus.None;
            }

            if (data.cancellations == null || data.cancellations.Length == 0)
            {
                return SubscriptionStatus.Active;
            }

            // if any subscription is false, then legally we dont have a subscription

            DateTime now = DateTime.UtcNow;
            bool expiring = false;
            foreach (SubscriptionCancelledData c in data.cancellations)
            {
                // Cancellation dates are epoch seconds and are compared against UTC now.
                DateTime dt = DateConverter.EpochSecondsToDateTime(c.cancellation_date);
                if (dt < now)
                {
                    return SubscriptionStatus.Expired;
                }

                if (dt < now.AddDays(7))
                {
                    expiring = true;
                }
            }

            return expiring ? SubscriptionStatus.Expiring : SubscriptionStatus.Active;
        }

        /// <summary>
        /// Scans every SubTracker item from SubSource, parses each value as a string dictionary and
        /// matches receipt_id; items that fail to parse or lack the key are skipped. Returns the
        /// event Guid or null.
        /// </summary>
        protected string FindReceipt(string receipt_id)
        {
            List<JsonItem> jis = CommonApp.CurrentCommonApp.getDataModel().GetAllJsonItemsForType(SubTracker, DateTime.MaxValue, -2L);

            if (jis != null)
            {
                foreach (JsonItem ji in jis)
                {
                    try
                    {
                        if (ji.Source == SubSource)
                        {
                            if (JsonConvert.DeserializeObject<Dictionary<string, string>>(ji.Value)["receipt_id"] == receipt_id)
                            {
                                return ji.Guid;
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Implemented by subclasses; RecheckSubscriptionStatus calls CheckNewerSubscription.
        /// </summary>
        abstract public Task<Dictionary<SubscriptionType, SubscriptionDescription>> GetProductSkuData();
        abstract public Task<bool> PurchaseProduct(SubscriptionType type);
        abstract public void OnResume();
        abstract public Task<bool> CheckNewerSubscription();
        /// <summary>
        /// Stores a receipt as a SubTracker event once per receipt_id, then forces a synchroniser
        /// pass and reports whether that event has been uploaded.
        /// </summary>
        protected async Task<bool> RecordReceipt(Dictionary<string, string> rdata, bool force = false)
        {
            // Makes the method yield once before it reaches the data model.
            await Task.Delay(1);

            // Throws KeyNotFoundException when rdata has no receipt_id.
            string receipt_id = rdata["receipt_id"];

            DataModel _dataModel = CommonApp.CurrentCommonApp.getDataModel();
            string event_guid = FindReceipt(receipt_id);

            DateTime now = DateTime.Now.ToUniversalTime();
            // A new receipt is wrapped under the SubTracker name and stored from SubSource for the
            // primary user, with both times set to UTC now.
            if (event_guid == null)
            {
                Dictionary<string, object> data = new Dictionary<string, object>()
                {
                    [SubTracker] = rdata
                };

                Guid guid = Guid.NewGuid();
                _dataModel.SetData(SubSource, guid, now, now, null, data, true, null, _dataModel.PrimaryUser.UserId);
                event_guid = guid.ToString();
            }
            else
            {
                // For a known receipt with force set, each SubTracker item related to that event
                // and starting before now gets a new "app" event with empty data, with the item's
                // Guid passed to SetData; without force nothing is written.
                if (force)
                {
                    Event ev = _dataModel.GetEventByGuid(event_guid, -1L);
                    List<string> cancel_guid = new List<string>();
                    _dataModel.JsonDataForTrackerByRelatedToGuid(SubTracker, Guid.Parse(ev.Guid),
                                                                 (arg1, arg2, arg3, arg4) =>
                    {
                        if (arg1.ToUniversalTime() < now)
                        {
                            cancel_guid.Add(arg3);
                        }
                    }
                                                                 , -2L);

                    foreach (string guid in cancel_guid)
                    {
                        _dataModel.SetData("app", Guid.NewGuid(), now, now, guid, new Dictionary<string, object>(), false, null, -2L);
                    }
                }
            }

            // The pass runs whether or not anything was written, so Uploaded reflects the event's
            // state after syncing.
            await CommonApp.CurrentCommonApp.getSynchroniser().SpecialPass(true);
            return _dataModel.GetEventByGuid(event_guid, -1L).Uploaded;
        }

    }
}
