/*
 * Receives the names of the changed subscription items as a set, without their data.
 */
using System.Collections.Generic;

namespace Miberio
{
    public interface ISubscriptionItemUpdateSubscriber
    {
        void SubscriptionItemUpdate(ISet<string> names);
    }
}
