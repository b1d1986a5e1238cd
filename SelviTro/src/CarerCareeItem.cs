/*
 * Base record shared by carer and caree items: user id, avatar as URL and as raw bytes, string
 * parameters and a subscription.
 */
using System.Collections.Generic;

namespace SelviTro
{
    public class CarerCareeItem
    {
        public long UserId { get; set; }
        public string AvatarUrl { get; set; }
        public byte[] AvatarData { get; set; }
        public IDictionary<string, string> UserParams { get; set; }
        public SubscriptionData Subscription { get; set; }
    }
}
