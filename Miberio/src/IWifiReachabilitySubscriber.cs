/*
 * Wi-Fi reachability callback; IMiberio.isWifiConnected gives the current value.
 */
namespace Miberio
{
    public interface IWifiReachabilitySubscriber
    {
        void WifiReachabilityChanged();
    }
}
