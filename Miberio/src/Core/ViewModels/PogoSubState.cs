
/*
 * Five states: disconnected, or downloading or downloaded, each of the last two also with a
 * plugged variant.
 */
namespace Miberio.Core.ViewModels
{
    public enum PogoSubState { DISCONNECTED, DOWNLOADING, DOWNLOADED, DOWNLOADING_PLUGGED, DOWNLOADED_PLUGGED }

}
