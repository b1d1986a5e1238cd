/*
 * Thirteen states; UPDATING_TRACKERS is 6, so each later value sits one above its SequencerState
 * namesake.
 */
namespace Miberio
{
    public enum SynchroniserState
    {
        DISABLED,
        REGISTERING,
        IDLE,
        UPDATING_PARMS,
        UPDATING_AVATAR,
        UPDATING_EVENTS,
        UPDATING_TRACKERS,
        UPLOADING_EVENTS,
        UPLOADING_PARMS,
        DOWNLOADING,
        NOT_AUTHED,
        NETWORK_ERROR,
        TANDC_INVALID
    }
}
