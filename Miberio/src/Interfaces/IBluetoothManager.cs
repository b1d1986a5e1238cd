/*
 * Opens Bluetooth modules by name with a delegate, reports adapter availability, and raises
 * BluetoothStateChange.
 */
using System;

namespace Miberio.Interfaces
{
    public interface IBluetoothManager
    {
        event EventHandler<EventArgs> BluetoothStateChange;
        IBluetoothCore openBluetooth(string module_name, IBluetoothDelegate user);
        bool isBluetoothEnabled();
        bool isBluetoothOn();
    }

}
