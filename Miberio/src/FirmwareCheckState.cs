/*
 * Seven states for a firmware check, its result and download progress.
 */
namespace Miberio
{
    public enum FirmwareCheckState
    {
        READY,
        CHECKING,
        FAILED,
        NOTCONNECTED,
        UPTODATE,
        DOWNLOADING,
        DOWNLOADED
    }
}
