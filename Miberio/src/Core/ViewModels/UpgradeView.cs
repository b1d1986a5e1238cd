/*
 * Six upgrade states, which wait on connects and disconnects around an upload step, and two modes
 * that say where an upgrade starts from.
 */
using System.Runtime.CompilerServices;

using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
    public enum UpgradeState
    {
        RUNNING_BOOT,
        WAIT_FOR_APP_DISCONNECT,
        WAIT_FOR_BOOT_CONNECT,
        UPLOADING,
        WAIT_FOR_BOOT_DISCONNECT,
        WAIT_FOR_BOOT_RECONNECT
    };

    public enum UpgradeMode { UPGRADE_FROM_APP, UPGRADE_FROM_BOOT } 

}
