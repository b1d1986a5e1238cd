/*
 * Nine band connection states: connecting, four setup steps, connected, and two reconnect stages.
 */
namespace Miberio.Interfaces
{
    public enum BuddyBandStatus
    {
        NOT_CONNECTED,
        CONNECTING,
        SETUP_TIME,
        SETUP_USER,
        SETUP_LEDS,
        SETUP_ALARM,
        CONNECTED,
        RECONNECT1,
        RECONNECT2
    };
}
