using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Refractored.Xam.Settings.Abstractions;
using Refractored.Xam.Settings;
using Miberio.Helpers;
using Miberio.Services;
using Miberio.Model.Entities;
using Miberio.Model.Enums;
using Miberio.Interfaces;
using Miberio.Core.Interfaces;
using Newtonsoft.Json;

namespace Miberio
{
    /// <summary>
    /// All mutable state lives in instance dictionaries and lists with no locking; the fetch path
    /// schedules its continuation on the captured synchronization context, so these collections are
    /// updated from that context.
    /// </summary>
    public class HealthDataService : ServiceBase, IHealthDataService
    {
        /// <summary>
        /// Age in seconds after which GetAllHealthDataAsync starts a new server download;
        /// SavePayload also resets this age, so every local change pushes the next download back by
        /// this much.
        /// </summary>
        private static int MemoryCacheMaxAge = 60;

        /// <summary>
        /// Pending uploads, one DataPayload per (calendar day, data type); every reading for the
        /// same type on the same day updates that one payload, which is removed only after a
        /// successful upload.
        /// </summary>
        private Dictionary<Tuple<DateTime, int>, DataPayload> _healthPayloads = new Dictionary<Tuple<DateTime, int>, DataPayload>();

        /// <summary>
        /// Most recent value per (data type, data position); position 0 holds the raw-data entry
        /// written by UpdateDataRawPayload.
        /// </summary>
        private Dictionary<Tuple<int, int>, LatestEntry> _lastValues = new Dictionary<Tuple<int, int>, LatestEntry>();
        /// <summary>
        /// Pending food diary uploads keyed by (local time of entry, meal type as int).
        /// </summary>
        private Dictionary<Tuple<DateTime, int>, FoodDiaryItem> _foodDiaryItems = new Dictionary<Tuple<DateTime, int>, FoodDiaryItem>();
        /// <summary>
        /// Per-day sleep records keyed by the day at midnight; RecordSleep and RecordSleepSpan add
        /// minute records and spans to them.
        /// </summary>
        private Dictionary<DateTime, SleepRecord> _sleepRecords = new Dictionary<DateTime, SleepRecord>();
        /// <summary>
        /// Per-day sleep quality under the keys sleep_awake, sleep_disturbed, sleep_deep and
        /// sleep_span; filled by UpdateSleepQuality or by device-100 readings in UpdateDataPayload,
        /// and merged into query results by MergeSleepData.
        /// </summary>
        private Dictionary<DateTime, DayMetaData> _sleepQuality = new Dictionary<DateTime, DayMetaData>();

        /// <summary>
        /// Day-by-day tracker values served to the UI; replaced as a whole by StoreCache and
        /// updated in place by MergeUpload.
        /// </summary>
        private List<DayMetaData> _memoryCache = new List<DayMetaData>();
        /// <summary>
        /// MinValue makes the cache count as stale, so the first read starts a download.
        /// </summary>
        private DateTime _memoryCacheRefreshed = DateTime.MinValue;
        /// <summary>
        /// Completions waiting for the download in flight; a non-empty list is what marks a
        /// download as running.
        /// </summary>
        private List<TaskCompletionSource<List<DayMetaData>>> _waiters = new List<TaskCompletionSource<List<DayMetaData>>>();
        private readonly ILogger _logger;
        private IHealthKitService _healthkit;

        private List<TrackerCategory> _trackerCategories;
        private List<CustomTracker> _healthTrackers;

        /// <summary>
        /// Number of consecutive days GetFoodDiaryDataWeeklyAsync requests.
        /// </summary>
        private const int MaxDays = 7;
        /// <summary>
        /// Storage keys for CacheService; changing one leaves data saved under the old key unread.
        /// </summary>
        private const string CacheKey = "$$HealthData9$$";
        private const string LatestCacheKey = "$$LatestDataValues10$$";
        private const string UploadCacheKey = "$$UploadDataValues11$$";
        private const string FoodItemsCacheKey = "$$FoodItemsDataValues$$";
        private const string SleepCacheKey = "$$SleepValues$$";
        private const string SleepQualityCacheKey = "$$SleepQualityValues$$";

        /// <summary>
        /// Seconds a deferral lasts after the last DeferUpdates call; also reused as the number of
        /// days covered by the sleep loops in LoadFakeSleepData and CalculateSleepQuality.
        /// </summary>
        private const int DEFERED_LEASE_TIME = 10;
        /// <summary>
        /// MinValue means not deferred; otherwise the time of the latest DeferUpdates call, from
        /// which DeferredUpdate measures the lease.
        /// </summary>
        private DateTime _deferredMode;
        /// <summary>
        /// Earliest log date seen while deferred; set to MaxValue when a deferral begins so the
        /// first recorded date always replaces it.
        /// </summary>
        private DateTime _deferredEarliest;
        private SimpleTimer _timer;

        /// <summary>
        /// Compared in GetHealthDataFromSoap with a snapshot taken when the download started.
        /// </summary>
        int uploadTracker;

        /// <summary>
        /// Loads every persisted cache before subscribing to user changes and starting the timer,
        /// so neither handler runs before the collections are filled.
        /// </summary>
        public HealthDataService(IRemoteRepository soapService, IAuthenticationService authenticationService, ICacheService fileCacheService, ILogger logger) :
            base(soapService, authenticationService, fileCacheService)
        {
            _logger = logger;

            // HealthKit syncing stays off until RegisterHealthKit supplies a service.
            _healthkit = null;

            _deferredMode = DateTime.MinValue;
            _timer = new SimpleTimer();

            // Each loader replaces its field with the stored copy, or with an empty collection
            // when nothing is stored.
            LoadLatestValueCache();
            LoadUploads();
            LoadDataCache();
            LoadSleepCache();
            LoadSleepQualityCache();

            // Dropping cached data when the user changes keeps one account's values from showing
            // under another. Pending uploads and sleep caches are cleared as well.
            MessagingCenter.Subscribe<IAuthenticationService>(this, Messages.UserContextChangedMessage, (sender) =>
            {
                ClearCache();
            });
            // Polls once a second; DeferredUpdate returns at once unless a deferral is active and
            // its lease has run out, and nothing runs while no user is logged in.
            _timer.PeriodicTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (AuthenticationService.IsLoggedin())
                {
                    DeferredUpdate();
                }
            });
        }

        /// <summary>
        /// Current user's id, stamped onto each new DataPayload and FoodDiaryItem when it is
        /// created, so queued items keep the id of the user active at that moment.
        /// </summary>
        private int uid
        {
            get
            {
                return AuthenticationService.CurrentUserSettings.uid;
            }
        }

        // make the upload service aware of all incoming data updates
        // wait some time so the data feed can collate the data
        public void DeferUpdates()
        {
            // Only the first call of a deferral resets the earliest date; later calls extend the
            // lease and keep the dates collected so far.
            if (_deferredMode == DateTime.MinValue)
            {
                _deferredEarliest = DateTime.MaxValue;
            }
            // Each call restarts the lease, so calls arriving less than DEFERED_LEASE_TIME seconds
            // apart keep postponing DeferredUpdate.
            _deferredMode = DateTime.Now;
        }

        #region FAKE AS A REMOTE DATA SOURCE - NOT USED ANY MORE?
        /// <summary>
        /// Generates random sleep for today and the nine days before: each night starts between
        /// 22:00 and 00:59 and lasts 300 to 499 minutes, with one RecordSleep call per minute and
        /// then one RecordSleepSpan for the whole night.
        /// </summary>
        void LoadFakeSleepData()
        {
            for (var n = 0; n < DEFERED_LEASE_TIME; n++)
            {
                var date = DateTime.Today.AddDays(-n);
                // A new Random seeded from the current millisecond is created for each day.
                var randomizer = new Random(DateTime.Now.Millisecond);

                var sleepduration = randomizer.Next(300, 500);
                var sleepstart = new TimeSpan(22, 0, 0) + TimeSpan.FromMinutes(randomizer.Next(0, 180));

                int last = 0;
                int recorded_count = 0;
                for (var i = 0; i < sleepduration; i++)
                {
                    recorded_count++;
                    // Once a nonzero count has been emitted, each following minute has a
                    // two-in-three chance (Next(0,3) returning 1 or 2) of repeating it, which
                    // produces runs of movement.
                    if (last > 0)
                    {
                        var ignorerecord = randomizer.Next(0, 3);
                        if (ignorerecord > 0)
                        {
                            var timeasleep = sleepstart.Add(TimeSpan.FromMinutes(i));
                            RecordSleep(date.Add(timeasleep), last, false);
                            continue;
                        }
                    }
                    // Otherwise a new count is drawn: one minute in twelve (Next(0,12) == 0) gets
                    // 1 to 9, the rest get 0, and that value becomes the one later minutes may
                    // repeat.
                    var startbouttime = randomizer.Next(0, 12);
                    int timebetweencounts = 0;
                    if (startbouttime == 0)
                    {
                        timebetweencounts = randomizer.Next(1, DEFERED_LEASE_TIME);
                    }
                    var timenow = sleepstart.Add(TimeSpan.FromMinutes(i));
                    RecordSleep(date.Add(timenow), timebetweencounts, false);
                    last = timebetweencounts;
                }

                // A night that runs past midnight is split across the two days by RecordSleepSpan.
                RecordSleepSpan(date.Add(sleepstart), sleepduration);
            }
            CalculateSleepQuality();
        }

        /// <summary>
        /// Recomputes quality for today and the nine previous days with saving suppressed, then
        /// writes both sleep caches once instead of once per day.
        /// </summary>
        async void CalculateSleepQuality()
        {
            // deferred quality calculations
            for (var n = 0; n < DEFERED_LEASE_TIME; n++)
            {
                UpdateSleepQuality(DateTime.Today.AddDays(-n), true);
            }
            // save the sleep cache
            CacheService.Set(SleepCacheKey, _sleepRecords);
            CacheService.Set(SleepQualityCacheKey, _sleepQuality);
        }
        #endregion

        /* external APIs */

        public void RegisterHealthKit(IHealthKitService hk)
        {
            // Replaces any earlier registration; only one HealthKit service is synced at a time.
            _healthkit = hk;
        }
        public void UnregisterHealthKit(IHealthKitService hk)
        {
            // The identity check keeps an older caller from clearing a newer registration.
            if (_healthkit == hk)
            {
                _healthkit = null;
            }
        }

        /// <summary>
        /// Wipes both the persisted and the in-memory state; the tracker lists are set to null so
        /// GetHealthTrackers and GetTrackerCategories rebuild them from the next user's settings.
        /// </summary>
        private void ClearCache()
        {
            CacheService.Remove(CacheKey);
            CacheService.Remove(LatestCacheKey);
            CacheService.Remove(FoodItemsCacheKey);
            CacheService.Remove(UploadCacheKey);
            CacheService.Remove(SleepCacheKey);
            CacheService.Remove(SleepQualityCacheKey);
            _healthPayloads = new Dictionary<Tuple<DateTime, int>, DataPayload>();
            _foodDiaryItems = new Dictionary<Tuple<DateTime, int>, FoodDiaryItem>();
            _sleepRecords = new Dictionary<DateTime, SleepRecord>();
            _sleepQuality = new Dictionary<DateTime, DayMetaData>();
            _lastValues = new Dictionary<Tuple<int, int>, LatestEntry>();
            _memoryCache = new List<DayMetaData>();
            _trackerCategories = null;
            _healthTrackers = null;
        }

        /// <summary>
        /// Number of data payloads still waiting for upload.
        /// </summary>
        public int GetPayloadCount()
        {
            return _healthPayloads.Count;
        }
        /// <summary>
        /// Number of food items still waiting for upload.
        /// </summary>
        public int GetFoodDiaryCount()
        {
            return _foodDiaryItems.Count;
        }

        /// <summary>
        /// Uploads queued food items one by one. Stops and returns false at the first item the
        /// server rejects, leaving it and every later item queued for the next call; an exception
        /// only skips that item. Returns true when the loop finishes, including when the queue is
        /// empty.
        /// </summary>
        public async Task<bool> UploadFoodItems()
        {
            // ToList copies the entries so the Remove calls below do not break the enumeration.
            List<KeyValuePair<Tuple<DateTime, int>, FoodDiaryItem>> pl_list = _foodDiaryItems.ToList();
            foreach (KeyValuePair<Tuple<DateTime, int>, FoodDiaryItem> kp in pl_list)
            {
                try
                {
                    FoodDiaryItem foodItem = kp.Value;
                    _logger.Log("HealthData: uploading fooditem {0}", kp.Key);
                    var success = await AuthenticationService.TryTwice(async (bs) =>
                    {
                        // Without a session there is nothing to send, so the attempt counts as
                        // failed.
                        if (bs == null)
                        {
                            return false;
                        }
                        // Meal and choice are sent as 16-bit integers of their enum values.
                        var meal = Convert.ToInt16(foodItem.MealType);
                        var choice = Convert.ToInt16(foodItem.ChoiceType);
                        var entry_time = foodItem.DiaryDate;
                        // ToLocalTime leaves a Local-kind time unchanged and converts a UTC or
                        // Unspecified one as if it were UTC.
                        DateTime datetimelocal = entry_time.ToLocalTime();

                        LogFoodItem(foodItem);
                        return await SoapService.UpdateDiaryAsync(bs.token, datetimelocal, meal, choice, foodItem.ImageAsBase64);
                    });
                    if (success)
                    {
                        _logger.Log("HealthData: upload success");
                        _foodDiaryItems.Remove(kp.Key);
                        // Saving after each success means an interruption part way through only
                        // re-sends items that were not yet confirmed.
                        SaveFoodItems();

                    }
                    else
                    {
                        _logger.Log("HealthData: upload failed");

                        return false;
                    }
                }
                catch
                {
                    continue;
                }
            }
            return true;
        }

        /// <summary>
        /// Same pattern as UploadFoodItems, but a rejected payload is skipped and the loop goes on,
        /// so this returns true in every case; failed payloads stay queued for the next call.
        /// </summary>
        public async Task<bool> UploadPayload()
        {
            List<KeyValuePair<Tuple<DateTime, int>, DataPayload>> pl_list = _healthPayloads.ToList();
            foreach (KeyValuePair<Tuple<DateTime, int>, DataPayload> kp in pl_list)
            {
                try
                {
                    DataPayload payload = kp.Value;
                    _logger.Log("HealthData: uploading payload {0}", kp.Key);

                    var success = await AuthenticationService.TryTwice(async (bs) =>
                    {
                        if (bs == null)
                        {
                            return false;
                        }
                        LogPayloadItem(payload);
                        // DataPosMask itself is not sent; all six values and RawData go up whether
                        // or not their bits are set.
                        return
                        await SoapService.UploadDataAsync2(bs.token,
                                          payload.DeviceType,
                                          payload.LogDate,
                                          payload.Data1,
                                          payload.Data2,
                                          payload.Data3,
                                          payload.Data4,
                                          payload.Data5,
                                          payload.Data6,
                                          payload.RawData
                                          );
                    });
                    if (success)
                    {
                        _logger.Log("HealthData: upload success");

                        _healthPayloads.Remove(kp.Key);
                        // SavePayload also marks the memory cache as fresh, which delays the next
                        // server download by MemoryCacheMaxAge.
                        SavePayload();
                    }
                    else
                    {
                        _logger.Log("HealthData: upload failed");

                        continue;
                    }
                }
                catch
                {
                    continue;
                }
            }

            return true;
        }

        /// <summary>
        /// True from a DeferUpdates call until the DeferredUpdate run that ends the deferral.
        /// </summary>
        public bool AreUploadsDeferred()
        {
            return _deferredMode != DateTime.MinValue;
        }

        /// <summary>
        /// Recomputes one day's quality from its sleep record and the previous day's. Both
        /// GetSleepData calls return tasks that are already complete, so the awaits continue
        /// synchronously and the method finishes before returning to its caller, which is why batch
        /// loops can save the caches right after calling it. Days without a record use an empty
        /// SleepRecord.
        /// </summary>
        async void UpdateSleepQuality(DateTime key, bool suppress_save = false)
        {
            SleepRecord sr = await GetSleepData(key);
            SleepRecord lsr = await GetSleepData(key.AddDays(-1));

            var sq = SleepQuality.Calculate(sr, lsr);

            // The day's entry is replaced rather than merged, so values written for it by
            // UpdateDataPayload's sleep path are overwritten.
            _sleepQuality[key.Date] = new DayMetaData()
            {
                Date = key.Date,
                MetaData = new Dictionary<string, double>()
                {
                    { "sleep_awake", sq.AwakeTime},
                    { "sleep_disturbed", sq.DisturbedSleepTime},
                    { "sleep_deep", sq.GoodSleepTime},
                    { "sleep_span", sq.TotalSleepTime}
                }
            };
            // Batch callers pass true and save once after their loop.
            if (!suppress_save)
            {
                CacheService.Set(SleepCacheKey, _sleepRecords);
                CacheService.Set(SleepQualityCacheKey, _sleepQuality);
            }
        }

        /// <summary>
        /// Adds one minute record with a movement count to the day of date. With extend_span the
        /// same minute is also added to the day's span as a span of 1, the minute unit
        /// RecordSleepSpan uses.
        /// </summary>
        public void RecordSleep(DateTime date, int count, bool extend_span)
        {
            var key = date.Date;
            var time = date.TimeOfDay;

            if (_sleepRecords.ContainsKey(key))
            {
                _sleepRecords[key].AddRecord(date.TimeOfDay, count);
                if (extend_span)
                {
                    _sleepRecords[key].AddSleepSpan(time, 1);
                }
            }
            else
            {
                var sr = new SleepRecord();
                sr.AddRecord(date.TimeOfDay, count);
                if (extend_span)
                {
                    sr.AddSleepSpan(time, 1);
                }
                _sleepRecords[key] = sr;
            }
            // While deferred only the earliest date is kept and DeferredUpdate recalculates from
            // there; otherwise quality is recalculated and saved at once.
            if (_deferredMode != DateTime.MinValue)
            {
                if (date < _deferredEarliest)
                {
                    _deferredEarliest = date;
                }
            }
            else
            {
                UpdateSleepQuality(date);
            }
        }

        /// <summary>
        /// Adds a sleep span of duration minutes starting at date, splitting it at midnight: a
        /// start at 22:00 (1320 minutes) with 300 minutes gives 120 minutes on that day and a
        /// recursive call for 180 minutes from 00:00 of the next day.
        /// </summary>
        public void RecordSleepSpan(DateTime date, int duration)
        {
            var key = date.Date;
            var time = date.TimeOfDay;

            // Minutes since midnight; the int cast drops any seconds.
            var timeofday = (int)time.TotalMinutes;
            if (timeofday + duration > 24 * 60)
            {
                RecordSleepSpan(date, (24 * 60) - timeofday);
                // The second part starts at midnight, so its timeofday is 0 and it splits again
                // only if the remainder exceeds 1440 minutes.
                RecordSleepSpan(key.AddDays(1), timeofday + duration - (24 * 60));
                return;
            }

            if (_sleepRecords.ContainsKey(key))
            {
                _sleepRecords[key].AddSleepSpan(time, duration);
            }
            else
            {
                var sr = new SleepRecord();
                sr.AddSleepSpan(time, duration);
                _sleepRecords[key] = sr;
            }

            // deferred? just record the earliest record we recieved
            if (_deferredMode != DateTime.MinValue)
            {
                if (date < _deferredEarliest)
                {
                    _deferredEarliest = date;
                }
            }
            else
            {
                UpdateSleepQuality(date);
            }
        }
        #region BUILD UI ELEMENTS FROM TRACKERS

        // produce a list of the trackers from the server as list CustomTracker ready for displaying in ChartView
        public List<CustomTracker> GetHealthTrackers()
        {
            // Built once and cached; returns null while no user settings exist, and ClearCache
            // drops the list so the next user's trackers are built.
            if (_healthTrackers == null && AuthenticationService.CurrentUserSettings != null)
            {
                _healthTrackers = new List<CustomTracker>();
                foreach (KeyValuePair<string, Miberio.Model.Entities.DataType> kp in AuthenticationService.CurrentUserSettings.data)
                {

                    Miberio.Model.Entities.DataType dt = kp.Value;
                    // DeviceType, DataPos and DataType come from the server metadata; the
                    // (DataType, DataPos) pair is what MergeUpload, FetchUploadPayload and
                    // FindColorForValue match readings against.
                    CustomTracker tracker = new CustomTracker()
                    {
                        Key = kp.Key,
                        Name = dt.Description,
                        Min = dt.NumericMetaData.MinValue,
                        Max = dt.NumericMetaData.MaxValue,
                        DecimalPlaces = dt.NumericMetaData.DecimalPlaces,
                        IsHealthTracker = dt.IsHealthTracker,
                        Units = dt.NumericMetaData.Units,
                        Zones = dt.NumericMetaData.Zones,
                        DeviceType = Convert.ToInt16(kp.Value.SoapMetaData["devicetype"]),
                        DataPos = Convert.ToInt16(kp.Value.SoapMetaData["datapos"]),
                        DataType = Convert.ToInt16(kp.Value.SoapMetaData["datatype"]),
                    };
                    _healthTrackers.Add(tracker);
                }
            }
            return _healthTrackers;
        }

        /// <summary>
        ///     produce a hierarchical list of CustomTracker in TrackerCategories from _healthTrackers
        /// </summary>
        public List<TrackerCategory> GetTrackerCategories()
        {
            // Built once and cached until ClearCache. It creates its own CustomTracker objects,
            // separate from those GetHealthTrackers caches, so a change to one list does not show
            // in the other.
            if (_trackerCategories == null)
            {
                // List positions must stay in this order, because GetTrackerCategory returns
                // indexes into it.
                _trackerCategories = new List<TrackerCategory>();
                //0 = Steps and Weight, 1 = Body Shape, 2 = lung, 3 = Cardiovascular, 4 = Biomarkers, 5 = Wellbeing, 6 = Custom,7 = Sleep
                _trackerCategories.Add(new TrackerCategory("Steps and Weight", "stepsweight"));
                _trackerCategories.Add(new TrackerCategory("Body Composition/Shape", "body"));
                _trackerCategories.Add(new TrackerCategory("Lung Function", "lung"));
                _trackerCategories.Add(new TrackerCategory("Cardiovascular", "cardio"));
                _trackerCategories.Add(new TrackerCategory("Biomarkers", "bio"));
                _trackerCategories.Add(new TrackerCategory("Wellbeing", "well"));
                _trackerCategories.Add(new TrackerCategory("Custom", "custom"));
                // Sleep shares the custom identifier with the Custom category.
                _trackerCategories.Add(new TrackerCategory("Sleep", "custom"));

                // place the tracker by categories
                foreach (KeyValuePair<string, Miberio.Model.Entities.DataType> kp in AuthenticationService.CurrentUserSettings.data) {
                    Miberio.Model.Entities.DataType dt = kp.Value;

                    // Index 0 to 7 into the list above, derived from the tracker's datapos and
                    // datatype.
                    int idx = GetTrackerCategory(dt);

                    TrackerCategory tc = _trackerCategories[idx];

                    CustomTracker tracker = new CustomTracker()
                    {
                        Key = kp.Key,
                        Name = dt.Description,
                        Min = dt.NumericMetaData.MinValue,
                        Max = dt.NumericMetaData.MaxValue,
                        DecimalPlaces = dt.NumericMetaData.DecimalPlaces,
                        IsHealthTracker = dt.IsHealthTracker,
                        Units = dt.NumericMetaData.Units,
                        Zones = dt.NumericMetaData.Zones,
                        DeviceType = Convert.ToInt16(kp.Value.SoapMetaData["devicetype"]),
                        DataPos = Convert.ToInt16(kp.Value.SoapMetaData["datapos"]),
                        DataType = Convert.ToInt16(kp.Value.SoapMetaData["datatype"]),
                    };
                    tc.CustomTrackers.Add(tracker);
                }
            }
            return _trackerCategories;
        }

        //get the reward points
        public async Task<Rewards> GetRewardPointsAsync()
        {
            // Returns null when no session is available.
            return await AuthenticationService.TryTwice(async (bs) =>
            {
                if (bs == null)
                {
                    return null;
                }
                return await SoapService.GetRewardPointsAsync2(bs.token);
            });
        }

        /// <summary>
        /// The result lies in 0 to 6, since the raw values -1 to 6 index the eight-entry table. Raw
        /// 0, returned for the two body composition pairs and the four datatype-2 pairs, goes to
        /// slot 1; raw 1 to slot 4; raw 2 to slot 2; raw 3 to slot 0; raw 4 to slot 3; raw 5, the
        /// default, to slot 6. No raw value maps to slot 5 or 7.
        /// </summary>
        private int GetTrackerCategory(Miberio.Model.Entities.DataType dt)
        {
            // The raw result is shifted by one and looked up in the slot table. Raw -1 (steps,
            // steps goal) lands in slot 0 and raw 6 (milestones) lands in slot 6, Custom.
            return new[] { 0, 1, 4, 2, 0, 3, 6, 6 }[GetTrackerCategoryRaw(dt) + 1];
        }

        /// <summary>
        /// Checks (datapos, datatype) pairs in turn and returns on the first match; every listed
        /// pair appears once, so their order does not change the result, and any pair not listed
        /// returns 5.
        /// </summary>
        private int GetTrackerCategoryRaw(Miberio.Model.Entities.DataType dt)
        {
            int datapos = Convert.ToInt16(dt.SoapMetaData["datapos"]);
            int datatype = Convert.ToInt16(dt.SoapMetaData["datatype"]);

            // steps
            if (datapos == 1 && datatype == 1)
                return -1;

            //steps goal
            if (datapos == 1 && datatype == 2)
                return -1;

            // steps and weight
            if (datapos == 6 && datatype == 8)
                return 3;
            if (datapos == 5 && datatype == 8)
                return 3;
            if (datapos == 2 && datatype == 8)
                return 3;
            if (datapos == 1 && datatype == 8)
                return 3;
            if (datapos == 4 && datatype == 6)
                return 3;
            if (datapos == 3 && datatype == 6)
                return 3;
            if (datapos == 2 && datatype == 6)
                return 3;
            if (datapos == 1 && datatype == 6)
                return 3;

            // body composition
            if (datapos == 4 && datatype == 8)
                return 0;
            if (datapos == 3 && datatype == 8)
                return 0;

            // lung
            if (datapos == 6 && datatype == 6)
                return 2;
            if (datapos == 5 && datatype == 6)
                return 2;
            if (datapos == 2 && datatype == 4)
                return 2;
            if (datapos == 1 && datatype == 9)
                return 2;

            // cardio
            if (datapos == 2 && datatype == 5)
                return 4;
            if (datapos == 1 && datatype == 5)
                return 4;
            if (datapos == 2 && datatype == 9)
                return 4;
            if (datapos == 3 && datatype == 5)
                return 4;
            if (datapos == 4 && datatype == 5)
                return 4;
            if (datapos == 5 && datatype == 5)
                return 4;

            // biomakers
            if (datapos == 1 && datatype == 4)
                return 1;
            if (datapos == 2 && datatype == 3)
                return 1;
            if (datapos == 1 && datatype == 3)
                return 1;

            // wellbeing
            if (datapos == 5 && datatype == 2)  // custom survey 1
                return 0;
            if (datapos == 4 && datatype == 2)  // custom survey 2
                return 0;
            if (datapos == 3 && datatype == 2)  // custom survey 3
                return 0;
            if (datapos == 2 && datatype == 2)  // custom survey 4
                return 0;

            // custom milestones
            if (datapos == 1 && datatype == 100)    // milestones
                return 6;
            if (datapos == 2 && datatype == 100)    // personal goals
                return 6;
            if (datapos == 3 && datatype == 100)    // metric goals
                return 6;
            if (datapos == 4 && datatype == 100)    // points
                return 6;
            return 5;
        }
        #endregion

        // Public methods -------------------------------------------------------------->
        #region // GETFROM HELPERS

        public void RecordNewData(int dataType, int deviceType, int dataPos, double value, DateTime date, string units)
        {
            // Convert.ToDecimal throws OverflowException for NaN, infinities or values beyond
            // decimal's range, so such readings never reach the payload.
            UpdateDataPayload(dataType, deviceType, dataPos, Convert.ToDecimal(value), date, units);
        }

        /// <summary>
        /// The bytes are stored Base64-encoded on the day's payload for dataType, under bit 0 of
        /// the mask.
        /// </summary>
        public void RecordNewRawData(int dataType, int deviceType, byte[] value, DateTime date)
        {
            UpdateDataRawPayload(dataType, deviceType, value, date);
        }

        /*
        return the last recorded value for the given dataType and dataPos
        */
        public LatestEntry RetrieveLastRecorded(int dataType, int dataPos)
        {
            // Key is (dataType, dataPos); raw-data entries live under position 0. Returns null
            // when nothing has been recorded for the pair.
            var tup = Tuple.Create(dataType, dataPos);
            if (_lastValues.ContainsKey(tup))
            {
                return _lastValues[tup];
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Returns all custom food tracker entries for the current user on a daily basis
        /// </summary>
        // Daily food tracker
        public async Task<DayDiaryEntry> GetFoodDiaryDataDailyAsync(DateTime dateConsumed)
        {
            // Null when no session is available; each call asks the server again and nothing is
            // cached here.
            return await AuthenticationService.TryTwice(async (bs) =>
            {
                if (bs == null)
                {
                    return null;
                }
                return await SoapService.GetFoodDiaryDataDailyAsync2(
                    bs.token,
                    dateConsumed);
            });
        }

        /// <summary>
        /// Attempt to donate (increase) the group rewards pot with donatedPoints.
        /// </summary>
        public async Task<bool> DonateRewardsAsync(int groupID, int donatedPoints)
        {
            // False when no session is available.
            return await AuthenticationService.TryTwice(async (bs) =>
            {
                if (bs == null)
                {
                    return false;
                }
                return await SoapService.DonateRewardsAsync2(
                    bs.token,
                    groupID, donatedPoints);
            });
        }

        //  weekly food tracker
        public async Task<WeekDiaryEntry> GetFoodDiaryDataWeeklyAsync(DateTime startOfWeek)
        {
            // Requests MaxDays consecutive days one after another; days that come back null are
            // left out, so DayEntries can hold fewer than seven entries and an entry's position
            // need not match its day of the week.
            var weekEntry = new WeekDiaryEntry();

            for (int i = 0; i < MaxDays; i++)
            {
                var dateConsumed = startOfWeek.AddDays(i);
                var dayEntry = await GetFoodDiaryDataDailyAsync(dateConsumed);
                if (dayEntry != null)  //if the account has no food diary data yready.
                {
                    weekEntry.DayEntries.Add(dayEntry);

                }

            }

            return weekEntry;
        }


        // add a custom tracker engry to the tracker database
        public void UpdateHealthPayload(CustomTracker tracker, DateTime logDate)
        {
            // Takes the same path as device readings, so the value is queued, becomes the latest
            // value unless its day is older than the stored one, and is synced to HealthKit.
            UpdateDataPayload(tracker.DataType,
                              tracker.DeviceType,
                              tracker.DataPos,
                              Convert.ToDecimal(tracker.CurrentValue),
                              logDate,
                              tracker.Units);
        }

        // sleep state is a single value per day, needs to be handled seperately to the main list of DayMetaData
        List<DayMetaData> MergeSleepData(List<DayMetaData> health_data, DateTime fromDate, DateTime toDate)
        {
            // add the sleep tracker data - not stored in user data  
            foreach (KeyValuePair<DateTime, DayMetaData> sleepdata in _sleepQuality.Where(d => d.Key >= fromDate && d.Key <= toDate))
            {
                // Adds each _sleepQuality day within the inclusive range. A day missing from
                // health_data gets the stored DayMetaData object itself; an existing day only
                // gains keys it lacks, so values already present win. Matching uses exact Date
                // equality, time of day included, and the list is changed in place and also
                // returned.
                var existing_data = health_data.Where(d => d.Date == sleepdata.Key).FirstOrDefault();
                // create one DayMetaData if it does not exist
                if (existing_data == null)
                {
                    health_data.Add(sleepdata.Value);
                }
                else
                {
                    // add sleep state if it does not exist
                    foreach (string key in sleepdata.Value.MetaData.Keys)
                    {
                        if (!existing_data.MetaData.ContainsKey(key))
                        {
                            // existing_data can be an object held by the memory cache, so the keys
                            // added here stay in it after the query.
                            existing_data.MetaData.Add(key, sleepdata.Value.MetaData[key]);
                        }
                    }
                }
            }

            return health_data;
        }

        /**
         * Upload data - data update could come from here or HealthKit
         * basically becomes the trackers database
         **/
        void MergeUpload(List<DayMetaData> health_data, DateTime fromDate, DateTime toDate)
        {
            // Writes every pending payload within the inclusive range into health_data. For each
            // position 1 to 6 whose mask bit is set and that has a tracker with the same DataType
            // and DataPos, the value goes under the tracker's key on the day matching the
            // payload's LogDate, which is created if needed; a mask of 6 (bits 1 and 2) writes
            // Data1 and Data2. Pending values therefore overwrite downloaded values for the same
            // key and day, and raw data under bit 0 is never merged.
            List<CustomTracker> ct_list = GetHealthTrackers();

            foreach (KeyValuePair<Tuple<DateTime, int>, DataPayload> kp in _healthPayloads)
            {
                DataPayload hp = kp.Value;
                // not in the date range we are looking at
                if ((hp.LogDate < fromDate) || (hp.LogDate > toDate))
                {
                    continue;
                }

                // a tracker has a number of data points
                // e.g. LUNG_FUNCTION used to have FEV1, PERCENTAGE_FEV1, FVC, PERCENTAGE_FVC etc.
                // each are readable seperately from the HealthKit API
                for (int dp = 1; dp <= 6; dp++)
                {
                    // is this data position recorded?
                    // our mask starts at index 1 - so we that positition to 1
                    if ((hp.DataPosMask & (1 << dp)) == 0)
                    {
                        continue;
                    }

                    // its recorded - but is it valid as a tracker?
                    CustomTracker tracker = ct_list.Where(x => x.DataType == hp.DataType && x.DataPos == dp).FirstOrDefault();
                    // Positions without a matching tracker are skipped, so their value stays only
                    // in the pending payload.
                    if (tracker == null)
                    {
                        continue;
                    }

                    // LogDate is set to midnight by FetchUploadPayload, so only days stored at
                    // midnight match; otherwise a second DayMetaData for the same day is added.
                    DayMetaData day_data = health_data.Where(x => x.Date.Equals(hp.LogDate)).FirstOrDefault();

                    // no DayMetaData for this date, so we create one
                    // do this even if the tracker is incomplete
                    if (day_data == null)
                    {
                        day_data = new DayMetaData();
                        day_data.Date = hp.LogDate;
                        health_data.Add(day_data);
                    }

                    // enter in the data in which the mask says it exists
                    switch (dp)
                    {
                        case 1:
                            // Tracker keys are the metadata keys the UI reads from DayMetaData;
                            // the decimal value is converted to double for storage.
                            day_data.MetaData[tracker.Key] = (double)hp.Data1;
                            break;
                        case 2:
                            day_data.MetaData[tracker.Key] = (double)hp.Data2;
                            break;
                        case 3:
                            day_data.MetaData[tracker.Key] = (double)hp.Data3;
                            break;
                        case 4:
                            day_data.MetaData[tracker.Key] = (double)hp.Data4;
                            break;
                        case 5:
                            day_data.MetaData[tracker.Key] = (double)hp.Data5;
                            break;
                        case 6:
                            day_data.MetaData[tracker.Key] = (double)hp.Data6;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a task that is already complete. A day without a record gets a new empty
        /// SleepRecord that is not stored, so changes to it are not kept.
        /// </summary>
        public Task<SleepRecord> GetSleepData(DateTime date)
        {
            var nd = date.Date;

            SleepRecord record;
            var tcs = new TaskCompletionSource<SleepRecord>();

            if (_sleepRecords.TryGetValue(nd, out record))
            {
                tcs.SetResult(record);
                return tcs.Task;
            }

            tcs.SetResult(new SleepRecord());
            return tcs.Task;
        }

        /// <summary>
        /// Returns the cached days whose Date lies in the inclusive range after both bounds are cut
        /// to midnight, in their cache order, plus sleep quality for the range. Because
        /// GetAllHealthDataAsync hands back the cache as it is, a call on stale data answers from
        /// the old cache while a download runs in the background.
        /// </summary>
        public async Task<List<DayMetaData>> GetHealthDataAsync(DateTime fromDate, DateTime toDate)
        {
            var data = await GetAllHealthDataAsync();
            var healthDataDescending = new List<DayMetaData>();
            //try to filter based on lower/upper range    

            fromDate = fromDate.Date;
            toDate = toDate.Date;
            // toDate is now midnight, so a day stamped at noon on toDate falls outside the range.
            var result = data.Where(dmd => dmd.Date >= fromDate && dmd.Date <= toDate);
            var dateDescendingOrderHealthData = from dmd in result
                                                select dmd;

            healthDataDescending = dateDescendingOrderHealthData.ToList();

            // Sleep quality is added after filtering, so days that only have sleep data still
            // appear in the result.
            healthDataDescending = MergeSleepData(healthDataDescending, fromDate, toDate);

            return healthDataDescending;
        }

        /*--------------------------------------------------------------------------------
         * helpers 
         --------------------------------------------------------------------------------*/
        private void UpdateLatestValues(List<DayMetaData> data)
        {

            // Walks days newest first and records, for each tracker key, the value from the newest
            // day containing it; that tracker is then removed so older days cannot overwrite it,
            // and the walk stops once every tracker is found. A stored entry is replaced only when
            // its timestamp is not later than the day being read, so an entry from a newer reading
            // survives a refresh with older data.
            var dateDescendingOrderHealthData = from dmd in data
                                                orderby dmd.Date descending
                                                select dmd;
            DayMetaData newest = dateDescendingOrderHealthData.FirstOrDefault();

            // Trackers indexed by the metadata key used in DayMetaData; entries are removed as
            // they are resolved.
            var trackers = new Dictionary<string, CustomTracker>();
            foreach (var tracker in GetHealthTrackers())
            {
                trackers.Add(tracker.Key, tracker);
            }

            foreach (var entry in dateDescendingOrderHealthData)
            {
                if (trackers.Count == 0)
                    break;
                
                foreach (var item in entry.MetaData)
                {
                    if (trackers.ContainsKey(item.Key))
                    {
                        var tracker = trackers[item.Key];

                        var tup = Tuple.Create(tracker.DataType, tracker.DataPos);
                        LatestEntry latest;

                        if (_lastValues.ContainsKey(tup))
                        {
                            latest = _lastValues[tup];
                            // Equal timestamps count as newer, so a refreshed value for the same
                            // day replaces the stored one.
                            if (latest.timestamp <= entry.Date)
                            {
                                latest.timestamp = entry.Date;
                                latest.Key = item.Key;
                                latest.units = tracker.Units;
                                latest.value = Convert.ToDecimal(item.Value);
                                latest.deviceType = tracker.DeviceType;
                                latest.dataType = tracker.DataType;
                                latest.dataPos = tracker.DataPos;
                            }
                        }
                        else
                        {
                            latest = new LatestEntry()
                            {
                                Key = item.Key,
                                timestamp = entry.Date,
                                units = tracker.Units,
                                value = Convert.ToDecimal(item.Value),
                                deviceType = tracker.DeviceType,
                                dataType = tracker.DataType,
                                dataPos = tracker.DataPos
                            };

                            _lastValues.Add(tup, latest);
                        }

                        trackers.Remove(item.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Ends a deferral once its lease has run: merges all pending payloads into the memory
        /// cache, recomputes latest values, syncs HealthKit from the earliest deferred date, saves
        /// the value, data and payload caches, recomputes sleep quality day by day up to today,
        /// saves the sleep caches and sends both update messages.
        /// </summary>
        private void DeferredUpdate()
        {
            if (_deferredMode == DateTime.MinValue)
            {
                return;
            }

            // Compares the Seconds component of the time since the last DeferUpdates call with
            // DEFERED_LEASE_TIME.
            if ((DateTime.Now - _deferredMode).Seconds < DEFERED_LEASE_TIME)
            {
                return;
            }

            _logger.Log("Deferred mode: Performing updates");

            // Cleared before the work, so any reading recorded after this point takes the
            // immediate path instead of being deferred again.
            _deferredMode = DateTime.MinValue;

            // use the latest data only
            MergeUpload(_memoryCache, DateTime.MinValue, DateTime.MaxValue);

            // calculate the latest values before we save the cache
            UpdateLatestValues(_memoryCache);

            // hokd off while merges are done, sync with healthkit?
            if (_healthkit != null)
            {
                // With no data recorded during the deferral, _deferredEarliest is still MaxValue
                // and the sync starts at that date.
                _healthkit.SyncHealthKit(_deferredEarliest.Date, DateTime.Now, null);
            }

            // save all our updates
            SaveLatestValueCache();
            SaveDataCache();
            SavePayload();

            // update the sleep quality from the earliest date
            for (var d = _deferredEarliest.Date; d <= DateTime.Today; d = d.AddDays(1))
            {
                // With _deferredEarliest still MaxValue the loop runs zero times; with an earliest
                // date three days ago it recalculates four days, today included.
                UpdateSleepQuality(d, true);
            }
            CacheService.Set(SleepCacheKey, _sleepRecords);
            CacheService.Set(SleepQualityCacheKey, _sleepQuality);

            // tell everyone that its updated
            MessagingCenter.Send(this as IHealthDataService, Messages.HealthDataLastValuesChangedMessage);
            MessagingCenter.Send(this as IHealthDataService, Messages.HealthDataUpdatedMessage);
        }

        /// <summary>
        /// Takes a full server download, overlays pending payloads and refreshes latest values,
        /// then checks for changes. Both lists are cut to days after a point one month before the
        /// first cached item's date, sorted by date and compared pairwise with DayMetaData.Equals
        /// until the first mismatch; the earlier date of the two mismatching items is where the
        /// change begins. Only when a change is found is the cache replaced, saved, announced and
        /// HealthKit synced from that date.
        /// </summary>
        private void StoreCache(List<DayMetaData> new_data)
        {
            DateTime cached_from_date;

            // merge what we have into the data - ignore what we know
            // pretend we have too much data
            MergeUpload(new_data, DateTime.MinValue, DateTime.MaxValue);

            UpdateLatestValues(new_data);

            // we have to be messy if the user has a lot of data
            if (_memoryCache.Count == 0)
            {
                cached_from_date = DateTime.MinValue;
            }
            else
            {
                // With an empty cache the cut-off is MinValue and every day is compared.
                cached_from_date = _memoryCache[0].Date.AddMonths(-1);
            }
            _logger.Log("Checking for changes in new data since {0}", cached_from_date);
            List<DayMetaData> new_items = new_data.Where(x => x.Date > cached_from_date).OrderBy(x => x.Date).ToList();
            List<DayMetaData> old_items = _memoryCache.Where(x => x.Date > cached_from_date).OrderBy(x => x.Date).ToList();

            int old_index = 0;
            int new_index = 0;

            // find the first different data item which are sorted by data
            while (old_index < old_items.Count && new_index < new_items.Count)
            {
                // Old days A, B, C against new days A, B, C, D stop with both indexes at 3, so
                // only new D is left and its date becomes earliest; two equal lists leave both
                // indexes at the end and earliest stays MaxValue.
                if (old_items[old_index].Equals(new_items[new_index]))
                {
                    old_index++;
                    new_index++;
                    continue;
                }
                break;
            }

            DateTime earliest = DateTime.MaxValue;
            if (old_index < old_items.Count && earliest > old_items[old_index].Date)
            {
                earliest = old_items[old_index].Date;
            }
            if (new_index < new_items.Count && earliest > new_items[new_index].Date)
            {
                earliest = new_items[new_index].Date;
            }
            // On no change the method returns before _memoryCacheRefreshed is set, so the cache
            // stays stale and the next GetAllHealthDataAsync call downloads again.
            if (earliest == DateTime.MaxValue)
            {
                _logger.Log("No changes in data");
                return;
            }
            else
            {
                _logger.Log("Changes since {0}", earliest);
            }

            // update/sync with healthkit
            if (_healthkit != null) {
                // HealthKit is synced from the first changed day up to now.
                _healthkit.SyncHealthKit(earliest, DateTime.Now, null);
            }

            if (new_data == null)
                new_data = new List<DayMetaData>();

            // save the updated cache
            _memoryCache = new_data;
            // Marks the cache fresh for MemoryCacheMaxAge seconds.
            _memoryCacheRefreshed = DateTime.Now;
            SaveLatestValueCache();
            SaveDataCache();

            MessagingCenter.Send(this as IHealthDataService, Messages.HealthDataLastValuesChangedMessage);
            MessagingCenter.Send(this as IHealthDataService, Messages.HealthDataUpdatedMessage);
        }

        /// <summary>
        /// Downloads everything from a fixed start date through tomorrow without awaiting; the
        /// continuation, scheduled on the captured synchronization context, stores the result and
        /// completes every waiter with the memory cache.
        /// </summary>
        private void GetHealthDataFromSoap()
        {
            // Snapshot of uploadTracker taken before the download and compared once it completes.
            int downloadTracker = uploadTracker;
            AuthenticationService.TryTwice<List<DayMetaData>>(async (bs) =>
            {
                if (bs == null)
                {
                    return null;
                }
                return await SoapService.GetHealthDataAsync2(
                    bs.token,
                    new DateTime(2000, 1, 1),
                    DateTime.Today.AddDays(+1));

            }).ContinueWith(x =>
            {
                // A null result, returned when no session was available, is stored only if
                // uploadTracker changed during the download.
                if (x.Result != null || downloadTracker != uploadTracker)
                {
                    StoreCache(x.Result);
                }

                // The list is swapped out before the waiters are completed, so a continuation that
                // starts another download sees an empty list and is not treated as already
                // fetching.
                List<TaskCompletionSource<List<DayMetaData>>> w = _waiters;
                _waiters = new List<TaskCompletionSource<List<DayMetaData>>>();

                // return the new cache
                foreach (TaskCompletionSource<List<DayMetaData>> t in w)
                {
                    t.SetResult(_memoryCache);
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        // helper - fetch new data
        // must be called on main thread
        private void FetchDataAndCallWaiters(TaskCompletionSource<List<DayMetaData>> waiter)
        {
            // a fetch is already running
            bool fetching = _waiters.Count() > 0;
            // While a download is running the new waiter is not added and is never completed;
            // callers here pass a throwaway source and do not wait on it.
            if (fetching)
            {
                return;
            }

            // add our completion
            _waiters.Add(waiter);

            // Completion is handled by the continuation inside GetHealthDataFromSoap.
            GetHealthDataFromSoap();
        }

        /*
         * UI Thread based plumbing
         */
        private Task<List<DayMetaData>> GetAllHealthDataAsync()
        {
            // Always answers at once with the current memory cache, possibly stale or empty; when
            // it is older than MemoryCacheMaxAge seconds a background download is started, and its
            // result arrives later through StoreCache's HealthDataUpdatedMessage.
            var tcs = new TaskCompletionSource<List<DayMetaData>>();

            // if memory cache is stale - refetch it
            if ((DateTime.Now - _memoryCacheRefreshed).TotalSeconds > MemoryCacheMaxAge)
            {
                FetchDataAndCallWaiters(new TaskCompletionSource<List<DayMetaData>>());
            }

            tcs.SetResult(_memoryCache);
            return tcs.Task;
        }

        // Food tracker diary is just food entries not DayMetaDatas
        public void UpdateFoodDiaryItems(ChoiceTypes choiceType, MealTypes mealType, string imageAsBase64)
        {
            // Queues a food entry stamped with the current local time and keyed together with the
            // meal type. If an entry with the same key already exists it is kept as it is and the
            // new choice and image are not applied. The queue is saved on every call.
            FoodDiaryItem foodItem = null;

            DateTime dateTime = DateTime.Now;
            // DateTime.Now already has Local kind, so ToLocalTime returns it unchanged.
            DateTime localDateTime = dateTime.ToLocalTime();

            // The key holds the time to the tick, so separate calls nearly always create separate
            // entries, even for the same meal.
            var tup = Tuple.Create(localDateTime, (int)mealType);

            if (_foodDiaryItems.ContainsKey(tup))
            {
                foodItem = _foodDiaryItems[tup];
            }
            else
            {
                foodItem = new FoodDiaryItem()
                {
                    ChoiceType = choiceType,
                    DiaryDate = localDateTime,
                    ImageAsBase64 = imageAsBase64,
                    MealType = mealType,
                    UID = uid,
                };

                _foodDiaryItems.Add(tup, foodItem);
            }

            SaveFoodItems();
        }

        /// <summary>
        /// Queues raw bytes on the day's payload for dataType; device type 100 is dropped. While
        /// deferred only the earliest date is noted; otherwise the payload is saved, the position-0
        /// latest entry is refreshed unless its day is newer, the memory cache is re-merged and
        /// saved, both messages are sent and HealthKit is synced for that day.
        /// </summary>
        private void UpdateDataRawPayload(int dataType, int deviceType, byte[] value, DateTime logDate)
        {
            // ignore watch daily summaries, we create our won
            if (deviceType == 100)
            {
                return;
            }
            // Cut to midnight so every reading on the same day shares one payload.
            logDate = logDate.Date;

            var payload = FetchUploadPayload(logDate, dataType);

            payload.DeviceType = deviceType;
            // Bit 0 marks raw data; bits 1 to 6 mark Data1 to Data6.
            payload.DataPosMask |= (1 << 0);
            payload.RawData = Convert.ToBase64String(value);

            // are we updatting in deferred mode
            if (_deferredMode != DateTime.MinValue)
            {
                if (logDate < _deferredEarliest)
                {
                    _deferredEarliest = logDate;
                }
            }
            else
            {
                SavePayload();

                List<CustomTracker> ct_list = GetHealthTrackers();
                CustomTracker tracker = ct_list.
                    FirstOrDefault(x => x.DataType == dataType && x.DataPos == 0);
                // Empty when no tracker is defined at position 0 of this type; HealthKit then
                // receives an empty key.
                string key = tracker != null ? tracker.Key : string.Empty;

                /* update the lastValues cache */
                bool changed = false;

                LatestEntry otherEntry = null;
                var otherTup = Tuple.Create(dataType, 0);
                if (_lastValues.ContainsKey(otherTup))
                {
                    otherEntry = _lastValues[otherTup];
                    // The latest entry for raw data carries value 0 and the Base64 string in place
                    // of a number.
                    if (otherEntry.timestamp.CompareTo(logDate) <= 0)
                    {
                        otherEntry.timestamp = logDate.Date;
                        otherEntry.value = 0;
                        otherEntry.rawvalue = payload.RawData;
                        otherEntry.units = string.Empty;
                        otherEntry.deviceType = deviceType;
                        otherEntry.dataType = dataType;
                        otherEntry.dataPos = 0;
                        otherEntry.Key = key;
                        changed = true;
                    }
                }
                else
                {
                    otherEntry = new LatestEntry()
                    {
                        timestamp = logDate.Date,
                        units = string.Empty,
                        value = 0,
                        rawvalue = payload.RawData,
                        deviceType = deviceType,
                        dataType = dataType,
                        dataPos = 0,
                        Key = key
                    };
                    _lastValues[otherTup] = otherEntry;
                    changed = true;
                }

                if (changed)
                {
                    SaveLatestValueCache();
                    MessagingCenter.Send(this as IHealthDataService, Messages.HealthDataLastValuesChangedMessage);
                }

                // update our memory cache from the human view of the data
                MergeUpload(_memoryCache, DateTime.MinValue, DateTime.MaxValue);
                // MergeUpload ignores bit 0, so this save carries the numeric values already
                // pending, not the raw data.
                SaveDataCache();
                MessagingCenter.Send(this as IHealthDataService, Messages.HealthDataUpdatedMessage);

                //get it sent to healthkit
                if (_healthkit != null)
                {
                    _healthkit.SyncHealthKit(logDate, logDate, new List<string> { key });
                }
            }
        }

        /**
         * find the DataPayload matching the time and data type
         * if none found, create a new one
         */
        private DataPayload FetchUploadPayload(DateTime logDate, int dataType)
        {
            // Returns the pending payload for the day and type, creating one when none exists. A
            // new payload is pre-filled from the memory cache's values for that day at each
            // position that has a tracker, so an upload changing one position still sends the
            // others: for a type with trackers at positions 1 and 2 and a cached value only at
            // position 1, the new payload starts with mask 2 and Data1 from the cache, and setting
            // position 2 then makes the mask 6.
            logDate = logDate.Date;

            // create a datapaylod - either new or existing
            var tup = Tuple.Create(logDate, dataType);
            DataPayload payload;
            // An existing payload is returned as it is; its values are not refreshed from the
            // cache.
            if (_healthPayloads.ContainsKey(tup))
            {
                payload = _healthPayloads[tup];
                return payload;
            }

            // index the defined trackers by their data type and position so we can find their data
            Dictionary<Tuple<int, int>, CustomTracker> tracker_by_position = new Dictionary<Tuple<int, int>, CustomTracker>();
            List<CustomTracker> ct_list = GetHealthTrackers();
            foreach (CustomTracker t in ct_list)
            {
                // Each tracker needs a distinct (DataType, DataPos) pair, since Dictionary.Add
                // throws on a repeated key.
                tracker_by_position.Add(Tuple.Create(t.DataType, t.DataPos), t);
            }

            payload = new DataPayload();
            // No positions are marked until they are filled below.
            payload.DataPosMask = 0;        // mask all data as mising

            payload.DataType = dataType;
            payload.LogDate = logDate;
            payload.UID = uid;
            // Added before pre-filling, so the object returned is the one held in the queue and
            // later changes to it are uploaded.
            _healthPayloads.Add(tup, payload);

            // update the DataPayload from existing memory cached data
            // e.g. you may have steps level on a day - but only want to update only weight today
            // the cache is DayMetaData and the update item is DataPayload
            // find the day meta data we know about
            DayMetaData stored_data = _memoryCache.FirstOrDefault(x => x.Date.Date == logDate);
            // Cache days are matched on their Date part here, while MergeUpload compares full
            // DateTime values.
            if (stored_data != null)
            {
                // look for complette data sets or measures that were updated in that day
                // index is 1 based
                for (int index = 1; index <= 6; index++)
                {
                    Tuple<int, int> valkey = Tuple.Create(dataType, index);
                    if (tracker_by_position.ContainsKey(valkey))
                    {
                        // at this point - we have existing data
                        // so we look at the mask to see which data postions we have and set that in our upload packet which is DataPayload
                        string key = tracker_by_position[valkey].Key;
                        if (stored_data.MetaData.ContainsKey(key))
                        {
                            switch (index)
                            {
                                // The explicit double-to-decimal cast throws OverflowException for
                                // NaN, infinities or values beyond decimal's range.
                                case 1: payload.Data1 = (decimal)stored_data.MetaData[key]; payload.DataPosMask |= (1 << 1); break;
                                case 2: payload.Data2 = (decimal)stored_data.MetaData[key]; payload.DataPosMask |= (1 << 2); break;
                                case 3: payload.Data3 = (decimal)stored_data.MetaData[key]; payload.DataPosMask |= (1 << 3); break;
                                case 4: payload.Data4 = (decimal)stored_data.MetaData[key]; payload.DataPosMask |= (1 << 4); break;
                                case 5: payload.Data5 = (decimal)stored_data.MetaData[key]; payload.DataPosMask |= (1 << 5); break;
                                case 6: payload.Data6 = (decimal)stored_data.MetaData[key]; payload.DataPosMask |= (1 << 6); break;
                            }
                        }
                    }
                }
            }

            // ditto - but for partial tracker updated
            foreach (KeyValuePair<Tuple<DateTime, int>, DataPayload> kp in _healthPayloads)
            {
                // For each pending payload with the same type and day, every set bit, bit 0
                // included, is copied together with its value.
                DataPayload existingPayload = kp.Value;
                if (existingPayload.DataType == dataType && existingPayload.LogDate == logDate)
                {
                    if ((existingPayload.DataPosMask & (1 << 0)) != 0)
                    {
                        payload.RawData = existingPayload.RawData;
                        payload.DataPosMask |= (1 << 0);
                    }
                    if ((existingPayload.DataPosMask & (1 << 1)) != 0)
                    {
                        payload.Data1 = existingPayload.Data1;
                        payload.DataPosMask |= (1 << 1);
                    }
                    if ((existingPayload.DataPosMask & (1 << 2)) != 0)
                    {
                        payload.Data2 = existingPayload.Data2;
                        payload.DataPosMask |= (1 << 2);
                    }
                    if ((existingPayload.DataPosMask & (1 << 3)) != 0)
                    {
                        payload.Data3 = existingPayload.Data3;
                        payload.DataPosMask |= (1 << 3);
                    }
                    if ((existingPayload.DataPosMask & (1 << 4)) != 0)
                    {
                        payload.Data4 = existingPayload.Data4;
                        payload.DataPosMask |= (1 << 4);
                    }
                    if ((existingPayload.DataPosMask & (1 << 5)) != 0)
                    {
                        payload.Data5 = existingPayload.Data5;
                        payload.DataPosMask |= (1 << 5);
                    }
                    if ((existingPayload.DataPosMask & (1 << 6)) != 0)
                    {
                        payload.Data6 = existingPayload.Data6;
                        payload.DataPosMask |= (1 << 6);
                    }
                }
            }

            return payload;
        }

        /*
         * Add a new data point to our pending uploads
         */
        private void UpdateDataPayload(int dataType, int deviceType, int dataPos, decimal value, DateTime logDate, string units)
        {
            // sleep data is stored directly in the cache as cached sleep quality - it is not updatable by device
            if (deviceType == 100)
            {
                // Adds one numeric reading. Device type 100 takes the sleep path below; other
                // readings are set on the day's pending payload, and while deferred only the
                // earliest date is recorded, otherwise the payload is saved, the latest value
                // updated, the memory cache re-merged and saved, both messages sent and HealthKit
                // synced for the day and tracker key. The constructor call here drops the time of
                // day.
                DateTime date = new DateTime(logDate.Year, logDate.Month, logDate.Day, 0, 0, 0);

                // read the existing value
                DayMetaData ssq = null;
                _sleepQuality.TryGetValue(date, out ssq);
                if (ssq == null)
                {
                    ssq = new DayMetaData
                    {
                        Date = date,
                    };
                }
                // Missing keys leave the out value at 0. Position 1 sets sleep_deep, 2
                // sleep_disturbed, 3 sleep_awake and 4 sleep_span; any other position rewrites the
                // day with its existing values unchanged.
                double awake, disturbed, deep, span;
                ssq.MetaData.TryGetValue("sleep_awake", out awake);
                ssq.MetaData.TryGetValue("sleep_disturbed", out disturbed);
                ssq.MetaData.TryGetValue("sleep_deep", out deep);
                ssq.MetaData.TryGetValue("sleep_span", out span);

                // we only upload the data we calculate
                if (dataPos == 1)
                {
                    deep = (double)value;
                }
                if (dataPos == 2)
                {
                    disturbed = (double)value;
                }
                if (dataPos == 3)
                {
                    awake = (double)value;
                }
                if (dataPos == 4)
                {
                    span = (double)value;
                }
                var sq = new DayMetaData
                {
                    Date = date,
                    MetaData = new Dictionary<string, double>()
                    {
                        { "sleep_awake", awake },
                        { "sleep_disturbed", disturbed},
                        { "sleep_deep", deep},
                        { "sleep_span", span}
                    }
                };
                // The entry is replaced by a new object holding all four keys and only the sleep
                // quality cache is saved; nothing is queued for upload, announced or sent to
                // HealthKit, and a later UpdateSleepQuality for the same day overwrites these
                // values.
                _sleepQuality[date] = sq;
                CacheService.Set(SleepQualityCacheKey, _sleepQuality);
                return;
            }

            // dates arnt reliable
            logDate = logDate.Date;

            // The day cut above makes this share the (day, type) payload with every other reading
            // of the type that day.
            DataPayload payload = FetchUploadPayload(logDate, dataType);

            payload.DeviceType = deviceType;
            // Any dataPos sets its bit, but only positions 1 to 6 store a value.
            payload.DataPosMask |= (1 << dataPos);
            switch (dataPos)
            {
                case 1: payload.Data1 = value; break;
                case 2: payload.Data2 = value; break;
                case 3: payload.Data3 = value; break;
                case 4: payload.Data4 = value; break;
                case 5: payload.Data5 = value; break;
                case 6: payload.Data6 = value; break;
            }

            // are we updating - defer it until we are ready
            if (_deferredMode != DateTime.MinValue)
            {
                // Deferred readings stay only in the payload in memory until DeferredUpdate saves
                // and merges them.
                if (logDate < _deferredEarliest)
                {
                    _deferredEarliest = logDate;
                }
                return;
            }

            SavePayload();

            List<CustomTracker> ct_list = GetHealthTrackers();
            CustomTracker tracker = ct_list.
                FirstOrDefault(x => x.DataType == dataType && x.DataPos == dataPos);
            // Empty when no tracker matches this type and position; HealthKit then receives an
            // empty key.
            string key = tracker != null ? tracker.Key : string.Empty;

            /* update the lastValues cache */
            bool changed = false;
            decimal newval = Convert.ToDecimal(value);

            LatestEntry otherEntry = null;
            var otherTup = Tuple.Create(dataType, dataPos);
            if (_lastValues.ContainsKey(otherTup))
            {
                otherEntry = _lastValues[otherTup];
                // A reading for the same or a later day replaces the stored value; one for an
                // earlier day leaves it as is but is still queued and merged.
                if (otherEntry.timestamp.CompareTo(logDate) <= 0)
                {
                    otherEntry.timestamp = logDate;
                    otherEntry.value = newval;
                    otherEntry.units = units;
                    otherEntry.deviceType = deviceType;
                    otherEntry.dataType = dataType;
                    otherEntry.dataPos = dataPos;
                    otherEntry.Key = key;
                    changed = true;
                }
            }
            else
            {
                otherEntry = new LatestEntry()
                {
                    timestamp = logDate,
                    units = units,
                    value = newval,
                    deviceType = deviceType,
                    dataType = dataType,
                    dataPos = dataPos,
                    Key = key
                };
                _lastValues[otherTup] = otherEntry;
                changed = true;
            }

            if (changed)
            {
                SaveLatestValueCache();
                MessagingCenter.Send(this as IHealthDataService, Messages.HealthDataLastValuesChangedMessage);
            }

            // update our memory cache from the human view of the data
            MergeUpload(_memoryCache, DateTime.MinValue, DateTime.MaxValue);
            // The re-merge writes every pending payload into the cache, not only this one.
            SaveDataCache();
            MessagingCenter.Send(this as IHealthDataService, Messages.HealthDataUpdatedMessage);

            //get it sent to healthkit
            if (_healthkit != null)
            {
                _healthkit.SyncHealthKit(logDate, logDate, new List<string> { key });
            }
        }
        //----------------------------CACHE HELPERS---------------------------------/


        void SaveLatestValueCache()
        {
            // Stored as a flat list; LoadLatestValueCache rebuilds the keys from each entry's
            // fields.
            List<LatestEntry> cache = new List<LatestEntry>();
            foreach (var kp in _lastValues)
            {
                cache.Add(kp.Value);
            }
            CacheService.Set(LatestCacheKey, cache);
        }

        void LoadLatestValueCache()
        {
            List<LatestEntry> cache = CacheService.Get<List<LatestEntry>>(LatestCacheKey);

            _lastValues = new Dictionary<Tuple<int, int>, LatestEntry>();
            if (cache != null)
            {
                foreach (LatestEntry e in cache)
                {
                    // Keys come from the entries' own dataType and dataPos, which
                    // UpdateLatestValues, UpdateDataPayload and UpdateDataRawPayload set equal to
                    // the key they store the entry under.
                    _lastValues.Add(Tuple.Create(e.dataType, e.dataPos), e);
                }
            }
        }

        /// <summary>
        /// Stored as a flat list; LoadUploads rebuilds the (LogDate, DataType) keys.
        /// </summary>
        void SavePayload()
        {
            List<DataPayload> cache = new List<DataPayload>();
            foreach (KeyValuePair<Tuple<DateTime, int>, DataPayload> kp in _healthPayloads)
            {
                cache.Add(kp.Value);
            }
            CacheService.Set(UploadCacheKey, cache);
            // Every local change or successful upload therefore delays the next server download by
            // MemoryCacheMaxAge seconds.
            _memoryCacheRefreshed = DateTime.Now;
        }

        /// <summary>
        /// Stored as a flat list; LoadUploads rebuilds the keys from DiaryDate and MealType.
        /// </summary>
        void SaveFoodItems()
        {
            List<FoodDiaryItem> cache = new List<FoodDiaryItem>();
            foreach (KeyValuePair<Tuple<DateTime, int>, FoodDiaryItem> kp in _foodDiaryItems)
            {
                cache.Add(kp.Value);
            }
            CacheService.Set(FoodItemsCacheKey, cache);
        }


        /// <summary>
        /// Both queues are read here; each field becomes an empty dictionary when nothing is
        /// stored.
        /// </summary>
        void LoadUploads()
        {
            List<DataPayload> uploadCache = CacheService.Get<List<DataPayload>>(UploadCacheKey);
            List<FoodDiaryItem> foodDiaryItemsCache = CacheService.Get<List<FoodDiaryItem>>(FoodItemsCacheKey);

            _healthPayloads = new Dictionary<Tuple<DateTime, int>, DataPayload>();
            _foodDiaryItems = new Dictionary<Tuple<DateTime, int>, FoodDiaryItem>();

            // Keys are rebuilt as (LogDate, DataType), the same (day, type) pair
            // FetchUploadPayload looks up.
            if (uploadCache != null)
                foreach (DataPayload e in uploadCache)
                    _healthPayloads.Add(Tuple.Create(e.LogDate, e.DataType), e);

            // Keys are rebuilt as (DiaryDate, meal type), the pair UpdateFoodDiaryItems uses.
            if (foodDiaryItemsCache != null)
                foreach (FoodDiaryItem foodItem in foodDiaryItemsCache)
                    _foodDiaryItems.Add(Tuple.Create(foodItem.DiaryDate, (int)foodItem.MealType), foodItem);
        }

        /// <summary>
        /// A missing stored cache gives an empty list, which StoreCache treats as having no cut-off
        /// date.
        /// </summary>
        void LoadDataCache()
        {
            _memoryCache = CacheService.Get<List<DayMetaData>>(CacheKey);

            if (_memoryCache == null)
            {
                _memoryCache = new List<DayMetaData>();
            }
        }

        /// <summary>
        /// A missing stored cache gives an empty dictionary.
        /// </summary>
        void LoadSleepCache()
        {
            _sleepRecords = CacheService.Get<Dictionary<DateTime, SleepRecord>>(SleepCacheKey);

            if (_sleepRecords == null)
            {
                _sleepRecords = new Dictionary<DateTime, SleepRecord>();
            }
        }

        /// <summary>
        /// A missing stored cache gives an empty dictionary.
        /// </summary>
        void LoadSleepQualityCache()
        {
            _sleepQuality = CacheService.Get<Dictionary<DateTime, DayMetaData>>(SleepQualityCacheKey);
            if (_sleepQuality == null)
            {
                _sleepQuality = new Dictionary<DateTime, DayMetaData>();
            }
        }

        /// <summary>
        /// Saves the whole day list under CacheKey.
        /// </summary>
        void SaveDataCache()
        {
            CacheService.Set(CacheKey, _memoryCache);
        }

        /// <summary>
        /// Picks a colour in this order: the first zone from the graph configuration for the
        /// tracker's key that contains value, then the first of the tracker's own zones that
        /// contains it, then for weight at position 1 pink above the user's target and green
        /// otherwise, and finally transparent. Zones include their lower bound and exclude their
        /// upper one, so with zones [18.5, 25) and [25, 30) a value of 25 takes the second.
        /// </summary>
        public Color FindColorForValue(int dataType, int dataPos, float value)
        {
            List<CustomTracker> ct_list = GetHealthTrackers();

            // we get some tracker data from the graph config file rather than the soap server data
            GraphConfigLookupTable lookup = GraphConfigLookupTable.Instance;
            GraphConfiguration gc = null;

            // we must have user data to find a colour on it - wistbit breaks this rule as its partially not uploaded to the testing back end
            CustomTracker ct = null;
            // Without a matching tracker neither zone list is checked and only the weight rule can
            // still apply.
            ct = ct_list.FirstOrDefault(x => x.DataType == dataType && x.DataPos == dataPos);
            if (ct != null)
            {
                gc = lookup.GetGraphConfig(ct.Key);
            }

            if (gc != null)
            {
                if (gc.Zones != null)
                {
                    foreach (TrackerZone tz in gc.Zones)
                    {
                        if (value >= tz.LowerBound && value < tz.UpperBound)
                        {
                            return tz.GetUIColour();
                        }
                    }
                }
            }

            // apply zone from soap data 
            if (ct != null)
            {
                if (ct.Zones != null)
                {
                    foreach (TrackerZone tz in ct.Zones)
                    {
                        if (value >= tz.LowerBound && value < tz.UpperBound)
                        {
                            return tz.GetUIColour();
                        }
                    }
                }
            }

            // weight up/down
            if (dataType == BackendDataTypes.WEIGHT && dataPos == 1)
            {
                // Reads the current user's weight target; a value equal to the target gets green.
                if (value > AuthenticationService.CurrentUserSettings.weight_target)
                {
                    return UI.ColorGBPink;
                }
                else
                {
                    return UI.ColorGBGreen;
                }
            }

            // Alpha 0, so nothing is drawn in this colour.
            return Color.FromRgba(0, 0, 0, 0);
        }

        /// <summary>
        /// Logs a food item's fields before upload; the Base64 image is left out.
        /// </summary>
        void LogFoodItem(FoodDiaryItem foodItem)
        {
            _logger.Log("HealthData: Attempting to upload Food Diary item\n"
                + "ChoiceType: {0}\n"
                + "DiaryDate: {1}\n"
                + "MealType: {2}\n"
                + "UID: {3}\n",
                foodItem.ChoiceType,
                foodItem.DiaryDate,
                foodItem.MealType,
                foodItem.UID
                );
        }

        /// <summary>
        /// Logs every numeric field of a payload before upload; RawData is left out.
        /// </summary>
        void LogPayloadItem(DataPayload payload)
        {
            _logger.Log("HealthData: Attempting to upload Health Payload item\n"
                + "Data1: {0}\n"
                + "Data2: {1}\n"
                + "Data3: {2}\n"
                + "Data4: {3}\n"
                + "Data5: {4}\n"
                + "Data6: {5}\n"
                + "DataPosMask: {6}\n"
                + "DataType: {7}\n"
                + "DeviceType: {8}\n"
                + "LogDate: {9}\n"
                + "UID: {10}\n",
                payload.Data1,
                payload.Data2,
                payload.Data3,
                payload.Data4,
                payload.Data5,
                payload.Data6,
                payload.DataPosMask,
                payload.DataType,
                payload.DeviceType,
                payload.LogDate,
                payload.UID
                );

        }
    }
}
