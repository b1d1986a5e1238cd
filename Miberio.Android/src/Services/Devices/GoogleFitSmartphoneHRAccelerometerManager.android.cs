/*
 * Defines internal states for a device handler, from idle through scanning and connecting.
 */
namespace Miberio.Android.Services.Devices
{

    internal enum HandleState {HANDLE_IDLE, HANDLE_TURN_ON_PENDING_SCAN, HANDLE_TURN_ON_PENDING_CONNECT, HANDLE_DEFERRED_CONNECT, HANDLE_SCANNING, HANDLE_CONNECTING, HANDLE_ANALYSING_WAIT, HANDLE_ANALYSING, HANDLE_CONNECTED }

}
