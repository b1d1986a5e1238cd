using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using Miberio.Entities;
using Miberio.Interfaces;
using Miberio.Model.Entities;

namespace Miberio.Services
{
	public class GroupsService : ServiceBase, IGroupsService
	{
		IMessagesService _messagesService;
		const string GroupSummaryCacheKey = "$$GroupSummaryCacheKey$$";
		const string GroupCacheKey = "$$GroupCacheKey$$";
		const string AdventuresCacheKey = "$$AdventuresCacheKey$$";

		static object _lockCache = new object();

		/// <summary>
		/// In-memory cache fully replaced with latest data
		/// </summary>
		List<GroupSummary> _memoryGroupSummaryCache = new List<GroupSummary>();

		/// <summary>
		/// In-memory cache fully replaced with latest data
		/// </summary>
		List<Group> _memoryGroupCache = new List<Group>();

		/// <summary>
		/// In-memory cache fully replaced with latest data
		/// </summary>
		List<Adventure> _memoryAdventureCache = new List<Adventure>();

		public GroupsService(IRemoteRepository soapService,
							IAuthenticationService authenticationService,
							IMessagesService messagesService,
							ICacheService fileCacheService) : base(soapService, authenticationService, fileCacheService)
		{
			_messagesService = messagesService;

			// The file cache returns null when nothing has been stored yet, so each list falls
			// back to an empty one and offline reads never return null. The adventure cache is
			// restored too, so adventures fetched earlier remain available offline.
			_memoryGroupSummaryCache = fileCacheService.Get<List<GroupSummary>>(GroupSummaryCacheKey);
			if (_memoryGroupSummaryCache == null)
				_memoryGroupSummaryCache = new List<GroupSummary>();

			_memoryGroupCache = fileCacheService.Get<List<Group>>(GroupCacheKey);
			if (_memoryGroupCache == null)
				_memoryGroupCache = new List<Group>();

			_memoryAdventureCache = fileCacheService.Get<List<Adventure>>(AdventuresCacheKey);
			if (_memoryAdventureCache == null)
				_memoryAdventureCache = new List<Adventure>();

			// The subscription is never removed in this class, so the service stays registered for
			// as long as MessagingCenter holds it, and every user change wipes the persisted
			// group and adventure caches.
			MessagingCenter.Subscribe<IAuthenticationService> (this, Messages.UserContextChangedMessage, (sender) => 
				{
					ClearCache();
				});
		}

		public void ClearCache()
		{
			// Taking this lock serialises only ClearCache with itself; the other methods change
			// the same lists without it.
			lock (_lockCache) {
				CacheService.Remove (GroupSummaryCacheKey);
				CacheService.Remove (GroupCacheKey);
				_memoryGroupSummaryCache.Clear ();
				// A new list is assigned after clearing, so callers still holding the old
				// reference see it empty rather than keeping stale entries.
				_memoryGroupSummaryCache = new List<GroupSummary> ();
				CacheService.Set (GroupSummaryCacheKey, _memoryGroupSummaryCache);
				_memoryGroupCache.Clear ();
				_memoryGroupCache = new List<Group> ();
				CacheService.Set (GroupCacheKey, _memoryGroupCache);
				CacheService.Remove (AdventuresCacheKey);
				_memoryAdventureCache.Clear ();
				_memoryAdventureCache = new List<Adventure> ();
				CacheService.Set (AdventuresCacheKey, _memoryAdventureCache);
			}
		}


		public async Task<bool> CheckGroupsChanged()
		{
			var connAvailable = await IsConnectionAvailableAsync();
			bool groupChanged;
			if (connAvailable)
			{
				var previousCount = _memoryGroupCache.Count;
				var groups = await GetGroupsAsync();
				// Only the count is compared, so joining one group and leaving another between
				// calls reports no change. The count is taken before GetGroupsAsync replaces
				// _memoryGroupCache with the fetched list.
				groupChanged = ((groups.Count != previousCount));
			}
			else
			{
				groupChanged = false;
			}
			return groupChanged;
		}

		/// <summary>
		/// Returns the groups that the current user belongs to
		/// </summary>
		public async Task<List<Group>> GetGroupsAsync()
		{
			var connAvailable = await IsConnectionAvailableAsync();
			List<Group> groups; 
			if (connAvailable)
			{
				groups =
					await
					AuthenticationService.TryTwice<List<Group>>(
						bs => bs == null ? Task.FromResult(new List<Group>()) : SoapService.GetGroupsAsync2(bs.token));
				if (groups != null)
				{
					_memoryGroupCache = groups;
					CacheService.Set(GroupCacheKey, _memoryGroupCache);
				}
				}
			else
			{
				groups = _memoryGroupCache;
			}
			return groups;
		}

		/// <summary>
		/// Returns a List of groups that match the provided search criteria
		/// </summary>
		public async Task<List<Group>> SearchGroupsAsync(string search) 
		{
			var groups = await AuthenticationService.TryTwice <List<Group>> (
				bs => bs == null ? Task.FromResult (new List<Group> ()) : SoapService.SearchGroupsAsync2 (bs.token, search));
			return groups;

		}

		public async Task<List<Message>> GetGroupMessagesAsync(int groupID, DateTime sinceDate)
		{
			var groupMessages = await _messagesService.GetGroupMessagesAsync(groupID, sinceDate);
			return groupMessages;
		}

		/// <summary>
		/// Returns the summary information about the group
		/// </summary>
		public async Task<List<Group>> GetGroupsAsync(int uid, string search, bool showAll)
		{
			return await SearchGroupsAsync(showAll ? string.Empty : search);
		}

		public async Task<GroupSummary> GetGroupSummaryAsync(int groupID)
		{
			var connAvailable = await IsConnectionAvailableAsync();

			GroupSummary groupSummary = null;

			if (connAvailable)
			{
				
				groupSummary = await AuthenticationService.TryTwice<GroupSummary> (async bs => 
					bs == null ? null : await SoapService.GetGroupDataSummaryAsync2 (bs.token, groupID));

				if (groupSummary != null)
				{
					// As well as returning the result we need to store it in the cache
					_memoryGroupSummaryCache.Clear();
					// The cache keeps only the most recently fetched summary, so offline lookups
					// can only find the last group viewed online.
					_memoryGroupSummaryCache.Add(groupSummary);
				}
				// The summary cache is persisted on every online call, even when the fetch
				// returned null; in that case the previous contents are written back unchanged.
				CacheService.Set(GroupSummaryCacheKey, _memoryGroupSummaryCache);
			}
			else
			{
				//Last cached known version
				groupSummary = _memoryGroupSummaryCache.FirstOrDefault(c => c.ID == groupID);	
			}

			return groupSummary;
		}

		public async Task<bool> CreateGroupAsync(Group group)
		{
			var id = await AuthenticationService.TryTwice <bool> (
				bs => bs == null ? Task.FromResult (false) : SoapService.CreateGroupAsync2 (bs.token, group));
			return id;
		}

		/// <summary>
		/// The server creates the group when its ID is 0 and updates it otherwise.
		/// </summary>
		public async Task<bool> SaveGroupAsync(int uid, Group group)
		{
			return await CreateGroupAsync(group);
		}

		/// <summary>
		/// Removes the current User from the specified group.
		/// </summary>
		public async Task<bool> LeaveGroupAsync(int groupID, int uid)
		{
			var result = await AuthenticationService.TryTwice <bool> (
				bs => bs == null ? Task.FromResult (false) : SoapService.LeaveGroupAsync2 (bs.token, groupID));

			if (result) {
				// Local copies are dropped only after the server confirms leaving, so a failed
				// call keeps the group visible offline.
				RemovedGroupAndGroupSummaryCache (groupID);
			}
			return result;
		}

		/// <summary>
		/// Adds the current User to the specified group.
		/// </summary>
		public async Task<bool> JoinGroupAsync(int groupID, int uid)
		{
			var result = await AuthenticationService.TryTwice <bool> (
				bs => bs == null ? Task.FromResult (false) : SoapService.JoinGroupAsync2 (bs.token, groupID));

			return result;
		}

		/// <summary>
		/// Invites the specified email addrss to the specified group.
		/// </summary>
		public async Task<bool> InviteGroupAsync(int groupID, string email)
		{
			var result = await AuthenticationService.TryTwice <bool> (
				bs => bs == null ? Task.FromResult (false) : SoapService.InviteGroupAsync2 (bs.token, groupID, email));

			return result;
		}

		public async Task<List<Adventure>> GetAdventures(int uid)
		{
			var connAvailable = await IsConnectionAvailableAsync();

			//(IsEnabled) Check Internet Access. Drop out if not
			if (!connAvailable)
				return _memoryAdventureCache;

			var adventures = await AuthenticationService.TryTwice <List<Adventure>> (
				bs => bs == null ? Task.FromResult (new List<Adventure> ()) : SoapService.GetAdventures2 (bs.token));

			// We now have information on groups too
			var groups = await GetGroupsAsync();
			var groupIds = groups.Select(x => x.ID).ToList();
			// An adventure is kept when at least one of its teams belongs to a group the user is
			// in. For example, with groups 3 and 7, an adventure whose teams have GroupIDs 5 and 7
			// is kept, and one with only 5 is dropped.
			var filteredList = adventures.Where(t => t.Teams.Any(x => groupIds.Contains(x.GroupID) == true)).ToList();

			if (filteredList != null)
			{
				_memoryAdventureCache.Clear();
				// The filtered list replaces the cache whole, so adventures from groups the user
				// has left disappear on the next online fetch.
				_memoryAdventureCache = filteredList;
				CacheService.Set(AdventuresCacheKey, _memoryAdventureCache);
			}
			return filteredList;
		}

		public async Task<List<Adventure>> GetAdventures()
		{
			return await GetAdventures(AuthenticationService.CurrentUserSettings.uid);
		}

		public async Task<Adventure> GetFullAdventure(int adventureId)
		{
			var connAvailable = await IsConnectionAvailableAsync();

			// Drop out if not because we don't have a full cached version yet
			if (!connAvailable)
				return null;

			// get the full data
			var fullAdventure = await AuthenticationService.TryTwice<Adventure>(bs =>
				{
					if (bs == null)
						return Task.FromResult((Adventure)null);
					else
						return SoapService.GetFullAdventure2(bs.token, adventureId);
				});

			if (fullAdventure != null) 
			{
				var adventure = _memoryAdventureCache.SingleOrDefault(x => x.ID == fullAdventure.ID);

				// A route's progress is measured as the number of waypoints with a PathToNext. For
				// example, a cached route with 2 such waypoints is replaced by a fetched one with
				// 4.
				int movesCount = adventure != null ? adventure.Route.Waypoints.Count(x => x.PathToNext != null ) : 0;
				int newmovesCount = fullAdventure.Route.Waypoints.Count(x => x.PathToNext != null );

				// A full adventure only replaces an existing cache entry; one not already cached
				// is returned but not stored.
				if (adventure != null && movesCount < newmovesCount)	//update if the newly downloaded is better
				{
					_memoryAdventureCache.Remove(adventure);
					_memoryAdventureCache.Add(fullAdventure);
					CacheService.Set(AdventuresCacheKey, _memoryAdventureCache);
				}
			}

			return fullAdventure;
		}

		private void RemovedGroupAndGroupSummaryCache(int groupID)
		{
			var groupToRemove = _memoryGroupCache.FirstOrDefault (c => c.ID == groupID);
			if (groupToRemove != null) {
				_memoryGroupCache.Remove (groupToRemove);
				CacheService.Set(GroupCacheKey, _memoryGroupCache);
			}

			var groupSummaryToRemove = _memoryGroupSummaryCache.FirstOrDefault (c => c.ID == groupID);
			if (groupSummaryToRemove != null) {
				_memoryGroupSummaryCache.Remove (groupSummaryToRemove);
				CacheService.Set(GroupSummaryCacheKey, _memoryGroupSummaryCache);
			}

			// Messages for the group are removed too, so they are not shown after leaving.
			_messagesService.RemoveGroupMessagesFromCache (groupID);
		}

		/// <summary>
		/// Fetched summaries are inserted at the front, so FirstOrDefault in GetGroupSummaryAsync
		/// prefers the newest copy when IDs repeat. The return value is the number of groups passed
		/// in, not how many summaries succeeded.
		/// </summary>
		async Task<int> UpdateGroupAndGroupSummaryCache(List<Group> groups)
		{
			foreach (var g in groups)
			{
				GroupSummary gs = null;

				try
				{
					gs = await SoapService.GetGroupDataSummaryAsync(g.ID);
				}
				catch (Exception ex)
				{
					// One failing group is logged and skipped so the rest still get summaries.
					Debug.WriteLine("======GetGroupDataSummaryAsync failed: groupid: " + g.ID + ", error message: " + ex.Message );
					gs = null;
				}

					if (gs != null)
						_memoryGroupSummaryCache.Insert(0, gs);
			}

			//save the summary cache
			CacheService.Set(GroupSummaryCacheKey, _memoryGroupSummaryCache);
			//save the new group cache
			CacheService.Set(GroupCacheKey, _memoryGroupCache);

			//return number of new groups
			return groups.Count;

		}
	}
}
