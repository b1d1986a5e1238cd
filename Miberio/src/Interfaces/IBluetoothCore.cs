/*
 * A handle on an opened Bluetooth module: it scans, connects a device by Guid using two service
 * descriptors, subscribes to, reads and writes characteristics by Guid, and resets to idle.
 * takeOverHandle adopts another handle, with a notify flag, and two queries report adapter state.
 */
using System;

namespace Miberio.Interfaces
{
    public interface IBluetoothCore
    {
        void closeBluetooth();
        void startScanning();
        void connectDevice(Guid identifier, ServiceDescriptor svc1, ServiceDescriptor svc2);
        void resetToIdle();
        void startNotifying(Guid characteristic);
        void readCharacteristic(Guid characteristic);
        void writeCharacteristic(Guid characteristic, byte[] data);
        Guid getConnectedDevice();
        void takeOverHandle(IBluetoothCore handle, bool notify);
        bool isBluetoothEnabled();
        bool isBluetoothOn();
    }
}
