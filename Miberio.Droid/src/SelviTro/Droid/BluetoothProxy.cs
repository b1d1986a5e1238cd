/*
 * Receives Android GATT callbacks for one peripheral connection and relays them to a
 * BluetoothHandle until Close detaches it. The constructor opens the connection directly, with
 * autoConnect false. Close then either disconnects and lets the Disconnected state change finish
 * the teardown, or closes the Gatt at once. Each relayed callback reads handle_ once into a local,
 * so a Close that runs between the null check and the call cannot cause a null dereference.
 */
using System;
using Android.Bluetooth;
using Android.Content;
using Android.OS;

namespace SelviTro.Droid {
    public class BluetoothProxy : BluetoothGattCallback {

        public BluetoothGatt Gatt;
        private BluetoothHandle handle_;
        /// <summary>
        /// Last connection state reported by OnConnectionStateChange; Close uses it to choose
        /// between Disconnect and Close.
        /// </summary>
        private ProfileState state_;

        /// <summary>
        /// Random id used only to tell proxies apart in log lines.
        /// </summary>
        private Guid guid_;
        private ILogger logger_;

        /// <summary>
        /// handle receives the callbacks until Close; logger records the Gatt lifecycle messages.
        /// </summary>
        public BluetoothProxy(BluetoothHandle handle, BluetoothDevice peripheral, Context context, ILogger logger)
        {
            handle_ = handle;
            state_ = ProfileState.Disconnected;
            guid_ = Guid.NewGuid ();
            logger_ = logger;

            // On API 23 and later the low-energy transport is requested explicitly.
            if ((int)Build.VERSION.SdkInt >= 23) {
                Gatt = peripheral.ConnectGatt (context, false, this, BluetoothTransports.Le);
            } else {
                Gatt = peripheral.ConnectGatt (context, false, this);
            }
        }

        public void Close()
        {
            // Clearing handle_ first makes the teardown run at most once and stops further
            // callbacks from reaching the handle.
            if ( handle_ != null ) {

                handle_ = null;

                try {
                    // A live or pending connection is disconnected instead of closed; Gatt.Close
                    // is deferred to OnConnectionStateChange, which runs it when the Disconnected
                    // state arrives.
                    if (state_ == ProfileState.Connected || state_ == ProfileState.Connecting) {
                        logger_.Log ("Disconnecting Gatt In Proxy (State {0} Id {1})", state_, guid_.ToString ());
                        Gatt.Disconnect ();
                        return;
                    }

                    // A disconnect is already under way, so its state change will close the Gatt.
                    if (state_ == ProfileState.Disconnecting) {
                        return;
                    }

                    logger_.Log ("Closing Gatt In Proxy (State {0} Id {1})", state_, guid_.ToString ());
                    Gatt.Close ();
                } 
                catch (Exception e)
                {
                    logger_.Log ("Closing Gatt caught {0}", e.ToString());
                }
            }
        }

        public override void OnCharacteristicChanged (BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
            var h = handle_;
            if ( h != null ) { 
                
                h.OnCharacteristicChanged ( gatt, characteristic );
            }           
        }
        public override void OnCharacteristicRead (BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            var h = handle_;
            if ( h != null ) { 
                h.OnCharacteristicRead ( gatt, characteristic, status );
            }
        }
        public override void OnCharacteristicWrite (BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            var h = handle_;
            if ( h != null ) { 
                h.OnCharacteristicWrite ( gatt, characteristic, status );
            }
        }
        public override void OnConnectionStateChange (BluetoothGatt gatt, GattStatus status, ProfileState newState)
        {
            var h = handle_;

            // The state is recorded before the handle check, so a later Close sees the current
            // state.
            state_ = newState;

            // After Close has detached the handle, a Disconnected report finishes the teardown by
            // closing the Gatt; other states are ignored.
            if ( h == null) {
                if (state_ == ProfileState.Disconnected) {
                    logger_.Log ("Closing Gatt in proxy on connection state change (new state {0}, id {1})", newState, guid_.ToString ());
                    Gatt.Close ();
                }
                return;
            }

            if ( h != null) { 
                h.OnConnectionStateChange(gatt, status, newState);
            }
        }

        public override void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
            var h = handle_;
            if ( h != null) { 
                h.OnDescriptorRead(gatt, descriptor, status);
            }
        }

        public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
            var h = handle_;
            if ( h != null) { 
                h.OnDescriptorWrite (gatt, descriptor, status);
            }
        }

        public override void OnMtuChanged (BluetoothGatt gatt, int mtu, GattStatus status)
        {
            var h = handle_;
            if ( h != null) { 
                h.OnMtuChanged (gatt, mtu, status);
            }
        }

        public override void OnReadRemoteRssi (BluetoothGatt gatt, int rssi, GattStatus status)
        {
            var h = handle_;
            if ( h != null) { 
                h.OnReadRemoteRssi (gatt, rssi, status);
            }
        }

        public override void OnReliableWriteCompleted (BluetoothGatt gatt, GattStatus status)
        {
            var h = handle_;
            if ( h != null) { 
                h.OnReliableWriteCompleted (gatt, status);
            }
        }

        public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
        {
            var h = handle_;
            if ( h != null) { 
                h.OnServicesDiscovered (gatt, status);
            }
        }

    }

}
