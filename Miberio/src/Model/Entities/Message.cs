using System;

namespace Miberio.Model.Entities
{
    /// <summary>
    /// A post on the message board or in a group (GroupId 0 when it is not a group post); a comment
    /// names the post it answers in ParentID.
    /// </summary>
    public class Message
    {
        public int Id { get; set; }
        public int ParentID { get; set; }
        public int GroupId { get; set; }
        public string GroupName { get; set; }
        public string Nickname { get; set; }
        public string MessageText { get; set; }
        public string PhotoImageUrl { get; set; }
        public DateTime Timestamp { get; set; }
        public string TimestampText { get; set; }
    }
}
