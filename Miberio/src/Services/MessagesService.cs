/*
 * Keeps the user's message feed, the group messages and a queue of messages waiting to be posted,
 * each held in memory and mirrored in the cache service under its own key. Remote reads go through
 * AuthenticationService.TryTwice to the SOAP repository, and image markers in the text are then
 * turned into a photo URL. Results are merged into the in-memory lists by putting new items first,
 * keeping the first copy of each Id and sorting newest first, and the list is then written back to
 * the cache service. The constructor loads the queue and both caches, and clears the message
 * caches when the user context changes. UpdatePostMessageItems queues posts and UploadQueue sends
 * them; sent messages wait in a recent list until the next full fetch of standard messages puts
 * them at its front.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Miberio.Core.Exceptions;
using Miberio.Core.Interfaces;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Miberio.Services
{
    public class MessagesService : ServiceBase, IMessagesService
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Markers around an image reference inside message text; only the text before the first
        /// start marker is kept as the visible message.
        /// </summary>
        private const string ImageStartKey = "[IMAGE]";
        private const string ImageEndKey = "[/IMAGE]";
        private const string CacheKey = "$$Messages$$";
        private const string GroupMessageCacheKey = "$$GroupMessages_$$";
        private const string PostMessagesCacheKey = "$$PostMessages$$";

        /// <summary>
        /// Standard messages, newest first after each merge; replaced by a new list on merges and
        /// clears, so callers holding the old reference keep the old list.
        /// </summary>
        private List<Message> _standardMessageCache = new List<Message>();
        private List<Message> _groupMessageCache = new List<Message>();
        /// <summary>
        /// Messages sent by UploadQueue but not yet returned by a full fetch; GetMessagesAsync()
        /// puts them ahead of the fetched messages, then empties this list.
        /// </summary>
        private List<Message> _recentlyUploadedMessages = new List<Message>();
        /// <summary>
        /// Pending posts keyed by post time and UID, persisted under PostMessagesCacheKey as a flat
        /// list and rebuilt on load.
        /// </summary>
        private Dictionary<Tuple<DateTime, int>, PostMessageItem> _postMessageItems = new Dictionary<Tuple<DateTime, int>, PostMessageItem>();

        public MessagesService(IRemoteRepository soapService, IAuthenticationService authenticationService, ICacheService fileCacheService, ILogger logger) : base(soapService, authenticationService, fileCacheService)
        {
            _logger = logger;

            // Restores the queue and both message caches from the cache service before any method
            // can read them.
            LoadUploads();

            MessagingCenter.Subscribe<IAuthenticationService>(this, Messages.UserContextChangedMessage, sender =>
            {
                ClearMessagesCache();
            });
        }
        
        /// <summary>
        /// Gets the latest standard messages from the remote service and adds them to the cache
        /// </summary>
        /// <returns>The number of new messages added to the cache</returns>
        public async Task<int> RefreshMessagesAsync(DateTime sinceDate)
        {

            // Throws when offline instead of falling back to the cache, unlike GetMessagesAsync().
            var isNetwork = await IsConnectionAvailableAsync();
            if (!isNetwork)
            {
                throw new Activ8NoNetworkException(FriendlyExceptionIfNoNetwork);
            }
            
            var messages = await GetMessagesAsync(sinceDate);
            var startingCount = 0;
            var endingCount = 0;

            if (messages.Count > 0)
            {
                lock (_lockStandardMessagesCache)
                {
                    startingCount = _standardMessageCache.Count;
                    _standardMessageCache.InsertRange(0, messages);
                    // Because new messages were inserted at index 0, First() keeps the fresh copy
                    // of a repeated Id. Example: cache holds Id 5 and the server returns Ids 5 and
                    // 6; the new Id 5 replaces the old one, the count goes from 1 to 2 and the
                    // method returns 1.
                    _standardMessageCache = _standardMessageCache.GroupBy(x => x.Id).Select(x => x.First()).OrderByDescending(c => c.Timestamp).ToList();
                    CacheService.Set(CacheKey, _standardMessageCache);
                    endingCount = _standardMessageCache.Count;
                }
            }

            // Stays 0 when the server returns nothing, because the counts keep their initial
            // values.
            var result = endingCount - startingCount;
            return result;
         }

        public async Task<List<Message>> GetMessagesAsync(DateTime sinceDate)
        {
            var messages = await AuthenticationService.TryTwice(async bs =>
            {
                // When the delegate gets no session object, an empty list comes back instead of a
                // call.
                return bs == null ? new List<Message>() : await SoapService.GetMessagesAsync2(bs.token, sinceDate);
            });

            foreach (var message in messages)
            {
                // Example: "Hi[IMAGE]a.jpg[/IMAGE]" gets PhotoImageUrl set to
                // Globals.GlobalLiveImageUrl plus whatever Between returns for the two markers,
                // and its text cut to "Hi".
                if (!message.MessageText.Contains(ImageStartKey)) continue;
                message.PhotoImageUrl = Globals.GlobalLiveImageUrl +
                                        message.MessageText.Between(message.MessageText, ImageStartKey, ImageEndKey);
                message.MessageText = message.MessageText.Substring(0,
                    message.MessageText.IndexOf(ImageStartKey));
            }

            return messages;
        }

        public async Task<List<Message>> GetMessagesAsync()
        {
            var isNetwork = await IsConnectionAvailableAsync();
            // Offline, hands back the live cache list itself rather than a copy.
            if (!isNetwork) return _standardMessageCache;

            // A full fetch since 1970-01-01, so the cache is rebuilt from the server rather than
            // merged.
            var messages = await GetMessagesAsync(new DateTime(1970, 1, 1));

            //clear the _standardMessageCache so we don't have duplicates
            lock (_lockStandardMessagesCache)
            {
                _standardMessageCache.Clear();
                _standardMessageCache.InsertRange(0, messages);
                // Inserted after the fetched list, so recently uploaded messages end up ahead of
                // it and are not sorted by timestamp.
                _standardMessageCache.InsertRange(0, _recentlyUploadedMessages);
                CacheService.Set(CacheKey, _standardMessageCache);
            }

            _recentlyUploadedMessages.Clear();
            return _standardMessageCache;
        }

        public async Task<List<Message>> GetMessagesFromCacheAsync(DateTime sinceDate)
        {
            var jobs = await Task.Run<List<Message>>(() =>
            {
                return GetMessagesFromCache(sinceDate);
            });

            return jobs;
        }

        public async Task<List<Message>> GetMessagesFromCacheAsync()
        {
            // ToList copies the result, so inserting the queued posts below does not change the
            // cache list when the MinValue path returns it directly.
            var jobs = (await Task.Run<List<Message>>(() => { return GetMessagesFromCache(DateTime.MinValue); })).ToList();
            jobs.InsertRange(0, GetSavedMessages());
            return jobs;
        }

        public List<Message> GetSavedMessages()
        {
            var savedMessages = new List<Message>();
            foreach (var pmi in _postMessageItems)
            {
                // Inserting at index 0 reverses the dictionary's enumeration order.
                savedMessages.Insert(0, pmi.Value.Message);
            }
            return savedMessages;
        }

        private List<Message> GetMessagesFromCache(DateTime sinceDate)
        {
            // DateTime.MinValue means "everything" and returns the cache list itself; other dates
            // return a filtered copy.
            if (sinceDate == DateTime.MinValue)
            {
                return _standardMessageCache;
            }

            var messages = _standardMessageCache.Where(c => c.Timestamp >= sinceDate).ToList();
            return messages;
        }

        /// <summary>
        /// Static, so one lock object is shared by all instances even though the lists are per
        /// instance.
        /// </summary>
        private static object _lockStandardMessagesCache = new object();
        private static object _lockGroupMessagesCache = new object();

        public void ClearMessagesCache()
        {
            // Both caches are reset inside the standard-message lock; each is removed from the
            // cache service and replaced by a new empty list.
            lock (_lockStandardMessagesCache)
            {
                CacheService.Remove(CacheKey);
                _standardMessageCache.Clear();
                _standardMessageCache = new List<Message>();

                CacheService.Remove(GroupMessageCacheKey);
                _groupMessageCache.Clear();
                _groupMessageCache = new List<Message>();
            }
        }
        public async Task<List<Message>> GetMessageCommentsAsync(int messageId)
        {
            var messages = await AuthenticationService.TryTwice(async bs =>
            {
                // Comments are limited to the year before the current local time and are not
                // cached.
                return bs == null ? new List<Message>() : await SoapService.GetMessageCommentsAsync2(bs.token, messageId, DateTime.Now.AddYears(-1));
            });

            foreach (var message in messages)
            {
                if (!message.MessageText.Contains(ImageStartKey)) continue;
                message.PhotoImageUrl = Globals.GlobalLiveImageUrl +
                                        message.MessageText.Between(message.MessageText, ImageStartKey, ImageEndKey);
                message.MessageText = message.MessageText.Substring(0,
                    message.MessageText.IndexOf(ImageStartKey));
            }

            return messages;
        }

        public async Task<bool> MessageSubmitAsync(string token, PostMessageItem item)
        {
            // Sends the given token directly; UploadQueue supplies it from TryTwice.
            var result = await SoapService.MessageSubmitAsync(token, item.Message, item.ImageAsBase64);
            return result;
        }

        public int RemoveGroupMessagesFromCache(int groupId)
        {
            // Uses 1970-01-01 as the lower bound, so every message of the group dated on or after
            // it is removed.
            return RemoveGroupMessagesFromCache(groupId, new DateTime(1970, 1, 1));
        }

        public int RemoveGroupMessagesFromCache(int groupId, DateTime sinceDate)
        {
            var result = 0;

            lock (_lockGroupMessagesCache)
            {
                var cachedMessages = _groupMessageCache.Where(c => c.GroupId == groupId && c.Timestamp >= sinceDate).ToList();

                result = cachedMessages.Count;
                // The cache service is only written when something was removed; the return value
                // is the number removed.
                if (result > 0)
                {
                    _groupMessageCache.RemoveAll(c => c.GroupId == groupId && c.Timestamp >= sinceDate);
                    CacheService.Set(GroupMessageCacheKey, _groupMessageCache);
                }
            }

            return result;
        }
        public async Task<List<Message>> GetGroupMessagesAsync(int groupId, DateTime sinceDate)
        {
            List<Message> messages = null;

            var isNetwork = await IsConnectionAvailableAsync();

            // Offline, no fetch happens and the method returns whatever the cache already holds
            // for the group.
            if (isNetwork)
            {
                var cachedMessages = _groupMessageCache.Where(c => c.GroupId == groupId).ToList();

                // An empty group cache triggers a full fetch; otherwise only messages since the
                // newest cached one are requested.
                if (cachedMessages.Count == 0)
                {
                    messages = await GetGroupMessagesFromRemoteRepositoryAsync(groupId, new DateTime(1970, 1, 1));
                    lock (_lockGroupMessagesCache)
                    {
                        _groupMessageCache.InsertRange(0, messages);
                        _groupMessageCache = _groupMessageCache.GroupBy(x => x.Id).Select(x => x.First()).OrderByDescending(c => c.Timestamp).ToList();
                        CacheService.Set(GroupMessageCacheKey, _groupMessageCache);
                    }
                }
                else
                {
                    //use latest timestamp of the cached group messages to refresh messages
                    var earliestTimestamp = cachedMessages[0].Timestamp;
                    // The merges sort the group cache newest first, so element 0 of the filtered
                    // copy is the group's newest cached message.
                    await RefreshGroupMessagesAsync(groupId, earliestTimestamp);
                }
            }
            // Always read back from the cache, so the result reflects the merged, deduplicated
            // state.
            messages = _groupMessageCache.Where(c => c.GroupId == groupId).ToList();
            return messages;
        }

        public async Task<int> RefreshGroupMessagesAsync(int groupId, DateTime sinceDate)
        {
            var isNetwork = await IsConnectionAvailableAsync();
            if (!isNetwork)
            {
                throw new Activ8NoNetworkException(FriendlyExceptionIfNoNetwork);
            }
            
            var messages = await GetGroupMessagesFromRemoteRepositoryAsync(groupId, sinceDate);
            var startingCount = 0;
            var endingCount = 0;

            if (messages.Count > 0)
            {
                lock (_lockGroupMessagesCache)
                {
                    // Counts only this group's messages, so merges that change other groups do not
                    // affect the returned number of new messages.
                    startingCount = _groupMessageCache.Where(c => c.GroupId == groupId).ToList().Count;
                    _groupMessageCache.InsertRange(0, messages);
                    _groupMessageCache = _groupMessageCache.GroupBy(x => x.Id).Select(x => x.First()).OrderByDescending(c => c.Timestamp).ToList();
                    CacheService.Set(GroupMessageCacheKey, _groupMessageCache);
                    endingCount = _groupMessageCache.Where(c => c.GroupId == groupId).ToList().Count;
                }
            }

            var result = endingCount - startingCount;
            return result;
        }

        private async Task<List<Message>> GetGroupMessagesFromRemoteRepositoryAsync(int groupId, DateTime sinceDate)
        {
            var messages = await AuthenticationService.TryTwice(async bs =>
            {
                return bs == null ? new List<Message>() : await SoapService.GetGroupMessagesAsync2(bs.token, groupId, sinceDate);
            });

            //remove duplicate messages
            messages = messages.GroupBy(x => x.Id).Select(x => x.First()).OrderByDescending(c => c.Timestamp).ToList();

            //See if there's a URL on the message to an image
            foreach (var message in messages)
            {
                if (!message.MessageText.Contains(ImageStartKey)) continue;
                message.PhotoImageUrl = Globals.GlobalLiveImageUrl +
                                        message.MessageText.Between(message.MessageText, ImageStartKey, ImageEndKey);
                message.MessageText = message.MessageText.Substring(0,
                    message.MessageText.IndexOf(ImageStartKey));
            }

            return messages;
        }
        /// <summary>
        /// The key pairs the current local time with the uid; an existing entry with that key is
        /// kept unchanged and the new message and image are not stored.
        /// </summary>
        public void UpdatePostMessageItems(Message message, int uid, string imageAsBase64)
        {
            PostMessageItem postMessage = null;

            var postDateTime = DateTime.Now.ToLocalTime();
            var key = new Tuple<DateTime, int>(postDateTime, uid);

            if (_postMessageItems.ContainsKey(key))
            {
                postMessage = _postMessageItems[key];
            }
            else
            {
                postMessage = new PostMessageItem { ImageAsBase64 = imageAsBase64, Message = message, UID = uid, PostDate = postDateTime };
                _postMessageItems.Add(key, postMessage);
            }

            // Persists the whole queue after every call, including when nothing was added.
            SavePostMessages();
        }
        private void LoadUploads()
        {
            var postMessageItems = CacheService.Get<List<PostMessageItem>>(PostMessagesCacheKey);
            _postMessageItems = new Dictionary<Tuple<DateTime, int>, PostMessageItem>();

            if (postMessageItems != null)
            {
                foreach (var pmi in postMessageItems)
                {
                    // Two stored items with the same PostDate and UID would make Dictionary.Add
                    // throw.
                    _postMessageItems.Add(Tuple.Create(pmi.PostDate, pmi.UID), pmi);
                }
            }
            _standardMessageCache = CacheService.Get<List<Message>>(CacheKey) ?? new List<Message>();
            // A missing cache entry gives an empty list, so later code can use both caches without
            // null checks.
            _groupMessageCache = CacheService.Get<List<Message>>(GroupMessageCacheKey) ?? new List<Message>(); ;
        }

        private void SavePostMessages()
        {
            var postMessageItems = new List<PostMessageItem>();
            // Only the values are stored, because the key can be rebuilt from PostDate and UID in
            // LoadUploads.
            foreach (var pmi in _postMessageItems)
            {
                postMessageItems.Add(pmi.Value);
            }
            CacheService.Set(PostMessagesCacheKey, postMessageItems);
        }

        public int GetUploadCount()
        {
            return _postMessageItems.Count;
        }

        public async Task<bool> UploadQueue()
        {
            // Works on a snapshot so entries can be removed from the dictionary inside the loop.
            var postMessageItemsSnapshot = _postMessageItems.ToList();
            var countBeforeAny = postMessageItemsSnapshot.Count;
            // An empty queue returns true without saving.
            if (countBeforeAny == 0) return true;

            foreach (var item in postMessageItemsSnapshot)
            {
                var postMessage = item.Value;

                var response = await AuthenticationService.TryTwice(async bs =>
                {
                    if (bs == null)
                    {
                        return false;
                    }

                    // Logged inside the delegate, so each call of it writes one log entry.
                    LogMessageItem(postMessage);

                    return await MessageSubmitAsync(bs.token, postMessage);
                });

                // The item leaves the queue and is shown as recently uploaded only when the submit
                // succeeded.
                if (!response) continue;
                _recentlyUploadedMessages.Add(postMessage.Message);
                _postMessageItems.Remove(item.Key);
            }

            // Saved once after all items, so items that failed stay queued for the next run; the
            // method returns true even when some failed.
            SavePostMessages();

            return true;
        }
        private void LogMessageItem(PostMessageItem postMessage)
        {
            // The message object fills {0} through its own string form; PostDate and UID identify
            // the queue entry.
            _logger.Log("MessageService: Attempting to upload Post Message item\nMessage: {0}\nPostDate: {1}\nUID: {2}\n",
                postMessage.Message, postMessage.PostDate, postMessage.UID);
        }
    }
}
