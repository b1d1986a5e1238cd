using System;
using System.Collections.Generic;
using Miberio.Entities;
using System.Threading.Tasks;
using Miberio.Model.Entities;
namespace Miberio.Interfaces
{
    /// <summary>
    /// Group operations for the app; the uid argument names which member joins or leaves.
    /// </summary>
    public interface IGroupsService
    {
        Task<List<Group>> GetGroupsAsync();
        Task<List<Group>> SearchGroupsAsync(string search);
        /// <summary>
        /// All groups when showAll is set, otherwise the groups matching search.
        /// </summary>
        Task<List<Group>> GetGroupsAsync(int uid, string search, bool showAll);
        Task<List<Message>> GetGroupMessagesAsync(int groupID, DateTime sinceDate);
        Task<GroupSummary> GetGroupSummaryAsync(int groupID);
        Task<bool> CreateGroupAsync(Group group);
        /// <summary>
        /// Creates the group when its ID is 0, otherwise updates it.
        /// </summary>
        Task<bool> SaveGroupAsync(int uid, Group group);
        Task<bool> LeaveGroupAsync(int groupID, int uid);
        Task<bool> JoinGroupAsync(int groupID, int uid);
        Task<bool> InviteGroupAsync(int groupID, string email);

        /// <summary>
        /// Lets callers ask whether groups changed before fetching the full list again.
        /// </summary>
        Task<bool> CheckGroupsChanged();

        Task<List<Adventure>> GetAdventures(int uid);
        Task<List<Adventure>> GetAdventures();
        Task<Adventure> GetFullAdventure(int adventureId);
    }
}
