using System.Linq;

namespace Miberio
{
    /*
    * Implemented by classes that want to be notified when the phone needs to refresh its data from the backend
    */
    public interface IDownloadCompleteSubscriber
    {
        /// <summary>
        /// Called once a download from the backend has finished.
        /// </summary>
        void DownloadComplete();
    }
}
