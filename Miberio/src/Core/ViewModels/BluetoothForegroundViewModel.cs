/*
 * Ties the Bluetooth link's lifetime to the current step: entering a BluetoothDeviceState opens
 * the link, and entering any other step, or cleaning up, closes it. The view model passes itself
 * as the link's delegate. Each callback is posted to the main thread and given to whichever
 * BluetoothDeviceState is current when it runs.
 */
using System;
using Xamarin.Forms;
using Miberio.Core.Interfaces;
using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// Device screen for Bluetooth devices: the link is open while the current state is a
    /// BluetoothDeviceState, and its events go to that state on the main thread.
    /// </summary>
    public abstract class BluetoothForegroundViewModel : ForegroundDeviceViewModel, IBluetoothDelegate
    {
        IBluetoothManager _bluetooth_manager;

        public BluetoothForegroundViewModel(IBluetoothManager bt, INavigator nav, IAuthenticationService auth, IHealthDataService upload, string device_name) : base(nav, auth, upload, device_name)
        {
            _bluetooth_manager = bt;
            Bluetooth = null;
        }

        public IBluetoothCore Bluetooth { get; private set; }

        void startBluetooth()
        {
            // Opening is skipped while a link is open, so moving between two Bluetooth steps keeps
            // the same link.
            if (Bluetooth == null)
                Bluetooth = _bluetooth_manager.openBluetooth(DeviceName, this);
        }

        void stopBluetooth()
        {
            if (Bluetooth != null)
            {
                Bluetooth.closeBluetooth();
                // Clearing the property lets the next Bluetooth step open a new link.
                Bluetooth = null;
            }
        }

        public override void EnteredState(BaseDeviceState state)
        {
            if (state is BluetoothDeviceState)
                startBluetooth();
            else
                stopBluetooth();
            // The link is opened or closed before the base class handles the new state.
            base.EnteredState(state);
        }

        public override void Cleanup()
        {
            stopBluetooth();
            base.Cleanup();
        }

        void ToState(Action<BluetoothDeviceState> action)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The current state is read when the posted action runs, not when the event
                // arrived, so an event that lands after a move to a non-Bluetooth step is dropped.
                var state = CurrentState as BluetoothDeviceState;
                if (state != null)
                    action(state);
            });
        }

        public void deviceDiscovered(Guid identifier, String name, Guid[] services, byte[] manufacturer, int rssi)
        {
            ToState(s => s.OnBluetoothDiscovered(identifier, name, services, manufacturer, rssi));
        }

        public void discoveryFailed()
        {
            ToState(s => s.OnBluetoothDiscoveryFailed());
        }

        public void deviceConnected()
        {
            ToState(s => s.OnBluetoothDeviceConnected());
        }

        public void deviceNotConnected()
        {
            ToState(s => s.OnBluetoothDeviceNotConnected());
        }

        public void deviceDisconnected()
        {
            ToState(s => s.OnBluetoothDeviceDisconnected());
        }

        public void dataReceived(Guid characteristic, byte[] data)
        {
            ToState(s => s.OnBluetoothDataReceived(characteristic, data));
        }

        public void dataSent(Guid characteristic)
        {
            ToState(s => s.OnBluetoothDataSent(characteristic));
        }
    }
}
