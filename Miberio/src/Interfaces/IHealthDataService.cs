/*
 * Declares the health-data contract: registering HealthKit services, recording readings and sleep,
 * and fetching health, reward and food-diary data asynchronously. Readings are addressed by an
 * integer data type and position, and recording also takes a device type. Payload and food-diary
 * counts sit beside the upload calls for each kind.
 */
using System;
using System.Collections.Generic;
using Miberio.Model;
using System.Threading.Tasks;
using Miberio.Model.Entities;
using Miberio.Model.Enums;
using Xamarin.Forms;
namespace Miberio.Interfaces
{
    public interface IHealthDataService
    {
        void RegisterHealthKit(IHealthKitService hk);
        void UnregisterHealthKit(IHealthKitService hk);

        List<TrackerCategory> GetTrackerCategories();
        List<CustomTracker> GetHealthTrackers();

        /// <summary>
        /// DeferUpdates takes no arguments and returns nothing, and AreUploadsDeferred is the query
        /// that sits beside it.
        /// </summary>
        void DeferUpdates();
        bool AreUploadsDeferred();
       
        void RecordNewData(int dataType, int deviceType, int dataPos, double value, DateTime date, string units);
        void RecordNewRawData(int dataType, int deviceType, byte[] value, DateTime date);
        /// <summary>
        /// Looks up a reading by the same dataType and dataPos pair that RecordNewData takes,
        /// without a device type.
        /// </summary>
        LatestEntry RetrieveLastRecorded(int dataType, int dataPos);

        /// <summary>
        /// The extend_span flag is passed along with the date and count.
        /// </summary>
        void RecordSleep(DateTime date, int count, bool extend_span);
        Task<SleepRecord> GetSleepData(DateTime date);

        Task<List<DayMetaData>> GetHealthDataAsync(DateTime fromDate, DateTime toDate);

        Task<Rewards> GetRewardPointsAsync();
        Task<bool> DonateRewardsAsync(int groupID, int donatedPoints);

        Task<DayDiaryEntry> GetFoodDiaryDataDailyAsync(DateTime dateConsumed);
        Task<WeekDiaryEntry> GetFoodDiaryDataWeeklyAsync(DateTime startOfWeek);
        void UpdateFoodDiaryItems(ChoiceTypes choiceType, MealTypes mealType, String imageAsBase64);

        int GetPayloadCount();
        int GetFoodDiaryCount();
        Task<bool> UploadPayload();
        Task<bool> UploadFoodItems();

        /// <summary>
        /// Maps a reading, keyed like RetrieveLastRecorded, to a Xamarin.Forms Color.
        /// </summary>
        Color FindColorForValue(int dataType, int dataPos, float value);
    }
}
