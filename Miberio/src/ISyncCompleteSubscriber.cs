namespace Miberio
{
    /// <summary>Called when someone finishes a sync attempt</summary>
    public interface ISyncCompleteSubscriber
    {
        /// <summary>
        /// Called whether the sync attempt succeeded or failed.
        /// </summary>
        void SyncComplete();
    }
}
