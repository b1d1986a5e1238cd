/*
 * Same names as SynchroniserState minus UPDATING_TRACKERS, so integer values differ from
 * UPLOADING_EVENTS onward.
 */
namespace Miberio
{
    public enum SequencerState
    {
        DISABLED,
        REGISTERING,
        IDLE,
        UPDATING_PARMS,
        UPDATING_AVATAR,
        UPDATING_EVENTS,
        UPLOADING_EVENTS,
        UPLOADING_PARMS,
        DOWNLOADING,
        NOT_AUTHED,
        NETWORK_ERROR,
        TANDC_INVALID
    }
}
