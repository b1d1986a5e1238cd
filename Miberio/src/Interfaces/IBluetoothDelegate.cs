/*
 * Callbacks from the Bluetooth layer: discovery with name, service Guids, manufacturer bytes and
 * signal strength, a discovery failure, connection lifecycle events, and data received or sent for
 * each characteristic.
 */
using System;

namespace Miberio.Interfaces
{
    public interface IBluetoothDelegate
    {
        void deviceDiscovered(Guid identifier, String name, Guid[] services, byte[] manufacturer, int rssi);
        void discoveryFailed();
        void deviceConnected();
        void deviceNotConnected();
        void deviceDisconnected();
        void dataReceived(Guid characteristic, byte[] data);
        void dataSent(Guid characteristic);
    }

}
