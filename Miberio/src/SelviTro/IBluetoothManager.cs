/*
 * Opens a Bluetooth core wired to a delegate, reports support, and shuts down.
 */
using System;

namespace SelviTro
{
    public interface IBluetoothManager
    {
        IBluetoothCore openBluetooth(String module_name, IBluetoothDelegate user, bool lockout);
        bool isBluetoothSupported();

        void Shutdown();
    }
}
