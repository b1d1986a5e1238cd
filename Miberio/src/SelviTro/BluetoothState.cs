/*
 * Connects the generic state machine to a Bluetooth core. BluetoothStateMachine receives the
 * core's callbacks and queues each one through RunInForeground. When the action runs, it forwards
 * the callback to the current state, but only if that state is a BluetoothDeviceState. The core is
 * opened when a Bluetooth state is about to start, kept open across consecutive Bluetooth states,
 * and closed once a non-Bluetooth state has started or the machine shuts down. Concrete states
 * override only the callbacks they care about.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using SQLite;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.IO.Compression;

namespace SelviTro
{
    /// <summary>
    /// Non-generic base, so the machine can test the current state with a plain "as
    /// BluetoothDeviceState" without knowing its own concrete type. Every hook is empty by default,
    /// so unhandled events are silently ignored.
    /// </summary>
    public abstract class BluetoothDeviceState : DeviceState
    {
        public BluetoothDeviceState(BluetoothStateMachine model, string name = null) : base(model, name)
        {
        }

        /// <summary>
        /// Receives the advertised identifier, name, service list, manufacturer bytes and signal
        /// strength exactly as deviceDiscovered passed them.
        /// </summary>
        public virtual void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi) { }
        public virtual void OnBluetoothDiscoveryFailed() { }
        public virtual void OnBluetoothDeviceConnected() { }
        public virtual void OnBluetoothDeviceNotConnected() { }
        public virtual void OnBluetoothDeviceDisconnected() { }
        public virtual void OnBluetoothDataReceived(Guid characteristic, byte[] data) { }
        public virtual void OnBluetoothDataSent(Guid characteristic) { }
        public virtual void OnBluetoothDescriptorWrite(Guid characteristic) { }
    }

    /// <summary>
    /// Adds typed access to the concrete machine and a hex logging helper.
    /// </summary>
    public abstract class BluetoothDeviceState<M> : BluetoothDeviceState where M : BluetoothStateMachine
    {
        public BluetoothDeviceState(M machine, string name = null) : base(machine, name)
        { }

        /// <summary>
        /// Writes each byte as a space-prefixed two-digit uppercase hex pair, then logs it after
        /// msg. For example, {0x0A, 0xFF} with msg "rx" logs "rx  0A FF". An empty array logs only
        /// msg and the separator.
        /// </summary>
        public void dumpMessage(byte[] data, string msg = "")
        {
            StringBuilder sb = new StringBuilder();
            for( int i = 0 ; i < data.Length ; i++)
            {
                sb.AppendFormat(" {0:X2}", (int)data[i]);
            }
            Log("{0} {1}", msg, sb.ToString());

        }
        /// <summary>
        /// The "as" cast yields null if the machine is not an M.
        /// </summary>
        public M StateMachine { get { return BaseStateMachine as M; } }

    }

    public abstract class BluetoothStateMachine : StateMachine, IBluetoothDelegate
    {
        /// <summary>
        /// Non-null only between startBluetooth and stopBluetooth.
        /// </summary>
        public IBluetoothCore Bluetooth { get; private set; }
        private IBluetoothManager bt_manager_;
        /// <summary>
        /// Passed to openBluetooth every time the core is opened.
        /// </summary>
        protected bool lockout_;

        public bool isBluetoothSupported { get; private set; }

        /// <summary>
        /// Support is queried once here; the core itself is not opened until a Bluetooth state
        /// starts.
        /// </summary>
        public BluetoothStateMachine(IThread thread, ILogger logger, IBluetoothManager app, string name, IStateMachineDelegate d, bool lockout) : base(thread, logger, name, d)
        {
            lockout_ = lockout;
            bt_manager_ = app;
            isBluetoothSupported = bt_manager_.isBluetoothSupported();
        }

        /// <summary>
        /// Does nothing if a core is already open, so consecutive Bluetooth states share one core.
        /// </summary>
        private void startBluetooth()
        {
            if( Bluetooth == null)
            {
                Bluetooth = bt_manager_.openBluetooth(Name, this,lockout_);
            }
        }

        /// <summary>
        /// Clearing the reference lets the next startBluetooth open a fresh core.
        /// </summary>
        private void stopBluetooth()
        {
            if( Bluetooth != null)
            {
                Bluetooth.closeBluetooth();
                Bluetooth = null;
            }
        }

        /// <summary>
        /// The base cancels the timer and clears the state first, so no state is current when the
        /// core is closed.
        /// </summary>
        public override void Shutdown()
        {
            base.Shutdown();
            stopBluetooth();
        }

        /// <summary>
        /// base.StateWillStart runs the new state's own StateWillStart hook before this opens the
        /// core. Such a hook therefore still sees Bluetooth as null on a first Bluetooth state.
        /// </summary>
        protected override void StateWillStart(DeviceState state)
        {
            base.StateWillStart(state);
            if ( state is BluetoothDeviceState)
            {
                startBluetooth();
            }
        }

        /// <summary>
        /// Closing happens after the base has run the new state's StateStarted hook and notified
        /// the delegate. A non-Bluetooth state therefore starts with the core still open.
        /// </summary>
        protected override void StateStarted(DeviceState state)
        {
            base.StateStarted(state);
            if (!(state is BluetoothDeviceState))
            {
                stopBluetooth();
            }
        }


        /// <summary>
        /// The state is looked up when the queued action runs, not when the callback arrived. A
        /// discovery that lands after a switch to a non-Bluetooth state is therefore dropped.
        /// </summary>
        public void deviceDiscovered(Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
        {
            RunInForeground(() =>
            {
                BluetoothDeviceState s = State as BluetoothDeviceState;
                if (s != null)
                    s.OnBluetoothDiscovered(uuid, name, services, manufacturer, rssi);
            });
        }

        public void discoveryFailed()
        {

            RunInForeground(() =>
            {
                BluetoothDeviceState s = State as BluetoothDeviceState;
                if (s != null)
                    s.OnBluetoothDiscoveryFailed();
            });
        }

        public void deviceConnected()
        {

            RunInForeground(() =>
            {
                BluetoothDeviceState s = State as BluetoothDeviceState;
                if (s != null)
                    s.OnBluetoothDeviceConnected();
            });
        }

        public void deviceNotConnected()
        {
            RunInForeground(() =>
            {
                BluetoothDeviceState s = State as BluetoothDeviceState;
                if (s != null)
                    s.OnBluetoothDeviceNotConnected();
            });
        }

        /// <summary>
        /// Routes through the virtual deviceDisconnectedForeground so subclasses can act on
        /// disconnection before, or instead of, the state.
        /// </summary>
        public void deviceDisconnected()
        {

            RunInForeground(() =>
            {
                deviceDisconnectedForeground();
            });
        }

        public virtual void deviceDisconnectedForeground()
        {
            BluetoothDeviceState s = State as BluetoothDeviceState;
            if (s != null)
                s.OnBluetoothDeviceDisconnected();
        }

        /// <summary>
        /// Virtual so subclasses can inspect or redirect incoming data. It already runs on the
        /// foreground when reached through dataReceived.
        /// </summary>
        public virtual void dataReceivedForeground(Guid characteristic, byte[] data)
        {
            BluetoothDeviceState s = State as BluetoothDeviceState;
            if (s != null)
                s.OnBluetoothDataReceived(characteristic, data);
        }

        public void dataReceived(Guid characteristic, byte[] data)
        {
            RunInForeground(() =>
            {
                dataReceivedForeground(characteristic, data); 
            });
        }

        public void dataSent(Guid characteristic)
        {
            RunInForeground(() =>
            {
                BluetoothDeviceState s = State as BluetoothDeviceState;
                if (s != null)
                    s.OnBluetoothDataSent(characteristic);
            });
        }

        public void descriptorWriteCompleted(Guid characteristic)
        {
            RunInForeground(() =>
            {
                BluetoothDeviceState s = State as BluetoothDeviceState;
                if (s != null)
                    s.OnBluetoothDescriptorWrite(characteristic);
            });
        }
    }

}
