/*
 * Gives each Bluetooth link event a virtual handler that does nothing, so a step overrides only
 * the events it needs.
 */
using System;

namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// A step that talks to a Bluetooth device: BluetoothForegroundViewModel hands it the link's events.
    /// </summary>
    public class BluetoothDeviceState : DeviceState
    {
        public BluetoothDeviceState(BluetoothForegroundViewModel model, string name) : base(model, name)
        {
        }

        /// <summary>
        /// The full discovery callback drops the manufacturer data and signal strength and calls
        /// the three-argument overload, so steps that need only the device's identity can override
        /// that simpler one.
        /// </summary>
        public virtual void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
        {
            OnBluetoothDiscovered(uuid, name, services);
        }

        public virtual void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services)
        {
        }

        public virtual void OnBluetoothDiscoveryFailed()
        {
        }

        public virtual void OnBluetoothDeviceConnected()
        {
        }

        public virtual void OnBluetoothDeviceNotConnected()
        {
        }

        public virtual void OnBluetoothDeviceDisconnected()
        {
        }

        public virtual void OnBluetoothDataReceived(Guid characteristic, byte[] data)
        {
        }

        public virtual void OnBluetoothDataSent(Guid characteristic)
        {
        }
    }
}
