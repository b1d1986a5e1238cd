using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Miberio
{
    /// <summary>
    /// These are the subscription periods our products provide.
    /// </summary>
    public enum SubscriptionType { ONE_MONTH, THREE_MONTH, SIX_MONTH, TWELVE_MONTH, TEST }

    /// <summary>
    /// These are the states your current user is considered to be in.
    /// </summary>
    public enum SubscriptionStatus { Active, Expiring, Expired, None, Unknown }
    /// <summary>
    /// AUTHERROR is kept apart from CANCEL so that the caller can send the user back through login
    /// instead of treating it as a refusal.
    /// </summary>
    public enum SubscriptionPageResult { SUBSCRIBED, CANCEL, AUTHERROR }

    /// <summary>
    /// This little park contains all the interactions we have with Apple and Google stores for actually doing the subscription and we insist that this be Server-side subscription checked. 
    /// </summary>
    public interface ISubscriptionManager
    {
        /// <summary>
        /// True when the server knows of a subscription newer than the one held now.
        /// </summary>
        Task<bool> CheckNewerSubscription();
        /// <summary>
        /// To get all the prices that our user could subscribe to. This returns a dictionary of subscription type to description.
        /// </summary>
        /// <returns>subscription data</returns>
        Task<Dictionary<SubscriptionType, SubscriptionDescription>> GetProductSkuData();

        /// <summary>
        /// Perform the actual purchase of a subscription for a particular type. This does the actual purchase popup on the device for you and is a call into device functionality.
        /// </summary>
        /// <param name="type">subscription type to purchase</param>
        /// <returns>true if user successfully purchases, false otherwise</returns>
        Task<bool> PurchaseProduct(SubscriptionType type);
        /// <summary>
        /// Called to check subscriptions. I think this asks both on-device subscription stuff (portal) and server side stuff (server) 
        /// </summary>
        /// <returns></returns>
        Task<bool> RecheckSubscriptionStatus();
        /// <summary>
        /// You may need to do this internally because you dont know its been called, because it might be the first time the portal in a particular session is activated.
        /// </summary>
        SubscriptionStatus GetSubscriptionStatus();
        /// <summary>
        /// This can be called when the App Resumes to do db ops as we are not reliably called on Create after timeout functionality.
        /// </summary>
        void OnResume();
        /// <summary>
        /// The names of server-side trackers, so page outcomes are recorded as tracker entries.
        /// </summary>
        String GetSubTracker(); // server side tracker representing premium pin code entered
        String GetCancelTracker(); // servrr side tracker representing subscription page cancel

    }
}
