/*
 * Declares remote calls for login, registration, user settings, diary and health uploads,
 * messages, groups, adventures and rewards. Most of them take a token string.
 * LoginAndValidateAsync, LoginAndValidateIDAsync, RegisterUserAsync and GetUserDetails all return
 * BasicSettings.
 */
using System;
using System.Collections.Generic;
using Miberio.Model;
using Miberio.Entities;
using System.Threading.Tasks;
using Miberio.Model.Entities;

namespace Miberio.Interfaces
{
    /// <summary>
    /// An interface providing Remote db access
    /// </summary>
    public interface IRemoteRepository
    {
        /// <summary>
        /// Meal type and meal status go as plain ints, and the image goes as a Base64 string.
        /// </summary>
        Task<Boolean> UpdateDiaryAsync(String token, DateTime dateConsumed, int mealType, int mealStatus, String imageAsBase64);
        /// <summary>
        /// Sends one log entry: six decimal values plus raw data as a string, tagged with a device
        /// type and a log date.
        /// </summary>
        Task<Boolean> UploadDataAsync2(String token,int deviceType,DateTime logDate, decimal data1, decimal data2, decimal data3, decimal data4, decimal data5, decimal data6, string rawData);
        Task<Boolean> MessageSubmitAsync(String token, Message message, string imageBase64);
        Task<Boolean> UpdateUserAsync(BasicSettings UserSettings);
        /// <summary>
        /// Logs in by username, while the next overload logs in by numeric user id; both return
        /// BasicSettings.
        /// </summary>
        Task<BasicSettings> LoginAndValidateAsync(String username, String password);
        Task<BasicSettings> LoginAndValidateIDAsync(int userid, String password);
        Task<Boolean> UserEmailExistsAsync(String email);
        Task<BasicSettings> GetUserDetails(String token);
        Task<BasicSettings> RegisterUserAsync(String firstname, String lastname, String nickname, int age, Boolean ismale, String email, String password);
        Task<Rewards> GetRewardPointsAsync2(String token);
        Task<bool> DonateRewardsAsync2(string token, int groupID, int donatedPoints);

        // Diary
        Task<DayDiaryEntry> GetFoodDiaryDataDailyAsync2(String token, DateTime dateConsumed);
       
        // Groups
        Task<List<Group>> GetGroupsAsync2(String token);
        Task<bool> CreateGroupAsync2(String Token, Group group);
        Task<bool> LeaveGroupAsync2(String token, int groupID);
        Task<bool> JoinGroupAsync2(String token, int groupID);
        Task<bool> InviteGroupAsync2(String token, int groupID, String email);
        /// <summary>
        /// There are two summary calls: this one takes a token, and the next takes only the group
        /// ID.
        /// </summary>
        Task<GroupSummary> GetGroupDataSummaryAsync2(string token, int groupID);
        Task<GroupSummary> GetGroupDataSummaryAsync(int groupID);
        Task<List<Group>> SearchGroupsAsync2(string token, string search);
        Task<List<Message>> GetGroupMessagesAsync2(string token, int groupID, DateTime sinceDate);

        // Adventures
        Task<List<Adventure>> GetAdventures2(String token);
        Task<Adventure> GetFullAdventure2(String token, int adventureId);

        //Messages
        Task<List<Message>> GetMessagesAsync2(String token, DateTime sinceDate);
        /// <summary>
        /// Unlike IMessagesService.GetMessageCommentsAsync, this call also takes a since date.
        /// </summary>
        Task<List<Message>> GetMessageCommentsAsync2(String token, int messageId, DateTime sinceDate);
 
        //HealthData
        Task<List<DayMetaData>> GetHealthDataAsync2(string token, DateTime fromDate, DateTime toDate);
    }
}
