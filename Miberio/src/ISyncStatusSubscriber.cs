namespace Miberio
{
    /// <summary>Called when we receive new information about the download state.</summary>
    public interface ISyncStatusSubscriber
    {
        /// <summary>
        /// Called whenever new download state information arrives.
        /// </summary>
        void SyncStatusChanged();
    }
}
