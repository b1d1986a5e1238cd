using System;
using System.Threading.Tasks;

namespace Miberio.Core.Services
{
    /// <summary>
    /// Reachability of the network and of a host, given by the platform.
    /// </summary>
    public interface INetwork
    {
        event Action<NetworkStatus> ReachabilityChanged;
        Task<bool> IsReachable(string host, TimeSpan timeout);
        NetworkStatus InternetConnectionStatus();
        NetworkStatus InternetConnectionStatus(string host, TimeSpan timeout);
    }
}
