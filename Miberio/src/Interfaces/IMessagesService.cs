/*
 * Declares fetching messages with or without a since date, reading them from a cache, clearing the
 * cache, and removing group messages from it. It also covers fetching comments for a message and
 * queueing posted messages for upload.
 */
using System;
using System.Collections.Generic;
using Miberio.Model.Entities;
using System.Threading.Tasks;

namespace Miberio.Interfaces
{
    public interface IMessagesService
    {
        Task<List<Message>> GetMessagesAsync(DateTime sinceDate);
        Task<List<Message>> GetMessagesAsync();

        Task<int> RefreshMessagesAsync(DateTime sinceDate);

        void ClearMessagesCache();

        Task<List<Message>> GetGroupMessagesAsync(int groupId, DateTime sinceDate);

        /// <summary>
        /// Both removal overloads return an int; one limits removal to messages since a date.
        /// </summary>
        int RemoveGroupMessagesFromCache(int groupId, DateTime sinceDate);
        int RemoveGroupMessagesFromCache(int groupId);

        Task<List<Message>> GetMessagesFromCacheAsync(DateTime sinceDate);
        Task<List<Message>> GetMessagesFromCacheAsync();

        Task<List<Message>> GetMessageCommentsAsync(int messageId);

        /// <summary>
        /// Takes the image as a Base64 string together with the message and user id, and
        /// GetUploadCount and UploadQueue sit beside it.
        /// </summary>
        void UpdatePostMessageItems(Message message, int uid, String imageAsBase64);

        int GetUploadCount();
        Task<bool> UploadQueue();
        List<Message> GetSavedMessages();
    }
}
