/*
 * Ways the network can be reached; the flags combine, and zero means unreachable.
 */
using System;

namespace Miberio.Core.Services
{
    [Flags]
    public enum NetworkStatus
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaWiFiNetwork = 2
    }
}
