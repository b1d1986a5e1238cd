using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using SelviTro;
using ScanMode = Android.Bluetooth.LE.ScanMode;
using GattStatus = Android.Bluetooth.GattStatus;
using Java.Util;

namespace SelviTro.Droid
{
    /// <summary>
    /// This is the Android interface to a Bluetooth device
    /// </summary>
    public class BluetoothHandle : BluetoothGattCallback, IBluetoothCore
    {
        /// <summary>
        /// Handle around the BluetoothManager
        /// </summary>
        private BluetoothManager core_;

        /// <summary>
        /// Name of the module to be accessed by this handle
        /// </summary>
        private string module_;

        /// <summary>
        /// Handle state values
        /// </summary>
        private enum HandleState
        {
            HANDLE_IDLE = 0,                    // Handle is idle
            HANDLE_TURN_ON_PENDING_SCAN,        // Handle is ready to go from startScanning but not powered
            HANDLE_TURN_ON_PENDING_CONNECT,     // Handle is ready to go to connectDevice but not powered
            HANDLE_DEFERRED_CONNECT,            // Device is blacklisted, so connect needs to be deferred
            HANDLE_SCANNING,                    // Handle is performing scan
            HANDLE_CONNECTING_DIRECT,           // Handle is connecting to a known device
            HANDLE_CONNECTING_SCAN,             // Handle is connecting to an unknown device and will need to scan
            HANDLE_ANALYSING_WAIT,              // Handle is pausing briefly before starting analysis
            HANDLE_ANALYSING,                   // Handle is analysing an open connection
            HANDLE_CONNECTED                    // Handle is connected
        }

       /// <summary>
       /// Bluetooth is not connected to any device
       /// </summary>
       private bool IsConnectedState(HandleState state)
       {
            switch(state)
            {
                case HandleState.HANDLE_IDLE:
                case HandleState.HANDLE_TURN_ON_PENDING_SCAN:
                case HandleState.HANDLE_TURN_ON_PENDING_CONNECT:
                case HandleState.HANDLE_DEFERRED_CONNECT:
                case HandleState.HANDLE_SCANNING:
                case HandleState.HANDLE_CONNECTING_DIRECT:
                case HandleState.HANDLE_CONNECTING_SCAN:
                case HandleState.HANDLE_ANALYSING_WAIT:
                case HandleState.HANDLE_ANALYSING:
                case HandleState.HANDLE_CONNECTED:
                    return false;
                default:
                    return true;
            }
       }

        /// <summary>
        /// Current handle state
        /// </summary>
        private HandleState state_;

        /// <summary>
        /// Current peripheral
        /// </summary>
        BluetoothDevice peripheral_;

        /// <summary>
        /// Current gatt to device
        /// </summary>
        BluetoothProxy gatt_;

        /// <summary>
        /// User to call on completion of tasks
        /// </summary>
        private WeakReference<IBluetoothDelegate> user_;

        /// <summary>
        /// Devices we have discovered so far
        /// </summary>
        List<DiscoveryKey> discovered_ = new List<DiscoveryKey>();

        /// <summary>
        /// Key used to uniquely identify a discovery
        /// </summary>
        private class DiscoveryKey
        {
            public Guid Identifier { get; set; }

            public byte[] Mfg { get; set; }

            public String Name { get; set; }

            public override bool Equals(Object obj)
            {
                DiscoveryKey dk = obj as DiscoveryKey;
                if (dk == null) { return false; };
                if (!Identifier.Equals(dk.Identifier)) { return false; }
                if (!Name.Equals(dk.Name)) { return false; }
                return Mfg.SequenceEqual(dk.Mfg);
            }

            public override int GetHashCode()
            {
                // Keys that are equal share the same identifier, name and bytes, so they hash
                // alike. Example: Mfg {0x01, 0x02} adds its length 2 and then xors in 1 and 2.
                int ex = Identifier.GetHashCode() ^ Name.GetHashCode();
                ex ^= Mfg.Length;
                for(int i = 0; i<Mfg.Length; i++) { ex ^= Mfg[i]; }
                return ex;
            }
        }

        /// <summary>
        /// Service defn in use
        /// </summary>
        private ServiceDescriptor svc1_;
        private ServiceDescriptor svc2_;
        private ServiceDescriptor svc3_;

        /// <summary>
        /// List of services with UUID to Characteristic map
        /// </summary>
        private Dictionary<Guid, BluetoothGattCharacteristic> svc1map_;
        private Dictionary<Guid, BluetoothGattCharacteristic> svc2map_;
        private Dictionary<Guid, BluetoothGattCharacteristic> svc3map_;

        /// <summary>
        /// Device we are connecting to (if any)
        /// </summary>
        private Guid identifier_;

        /// <summary>
        /// Create a handle for a module
        /// </summary>
        public BluetoothHandle(BluetoothManager core, string module_name, IBluetoothDelegate user, bool lockout)
        {
            // The lockout flag is fixed when the handle is created.
            lockout_ = lockout;
            user_ = new WeakReference<IBluetoothDelegate>(user);
            core_ = core;
            module_ = module_name;
            state_ = HandleState.HANDLE_IDLE;
            // The dispatch queue is owned by this handle and is flushed when the handle closes.
            dispatch_queue_ = new JobQueue(core.GetThread(), core.GetLogger(), "Bluetooth Handle "+module_name, false);
        }

        /// <summary>
        /// Resolve a device by name to its guid
        /// </summary>
        /// <param name="name">Name to resolve</param>
        /// <returns>GUID of device</returns>
        public Guid getPairedDeviceByName(String name)
        {
            return core_.getPairedDeviceByName(name);
        }

        /// <summary>
        /// Tell if bluetooth is enabled
        /// </summary>
        public bool isBluetoothEnabled()
        {
            return true;
        }
        
        /// <summary>
        /// Tell if this is the lockout device
        /// </summary>
        /// <remarks>
        /// The lockout device is always connected whether the peripheral is present or not
        /// so that database authentication can occur.   For all other devices we wait until
        /// the peripheral is connected before presenting
        /// </remarks>
        public bool isLockoutHandle()
        {
            return lockout_;
        }
        private bool lockout_;    // Lockout device

        /// <summary>
        /// Tell if bluetooth is On
        /// </summary>
        public bool isBluetoothOn()
        {
            if (core_ == null) { return false; }
            return core_.isBluetoothOn();
        }

        /// <summary>
        /// We call the user's delegates on a seperate thread so that they can construct a AlertDialog safely from a background thread
        /// </summary>
        private void visitUser(Action<IBluetoothDelegate> action)
        {
            // Only a weak reference to the user is held. If the user has been collected, events
            // are dropped rather than keeping it alive.
            IBluetoothDelegate u;
            if (user_.TryGetTarget(out u))
            {
                // User callbacks run on the dispatch queue, not on the Bluetooth callback thread
                // and not under this lock.
                dispatch_queue_.Enqueue(() =>
                {
                    action(u);
                });
            }
        }
        private JobQueue dispatch_queue_;

        /// <summary>
        /// Times of events so we can calculate times between events
        /// </summary>
        private int event_timer_ = 0;

        /// <summary>
        /// Delays we allow
        /// </summary>
        public const int ANALYSIS_DELAY = 1000 / 1000;      // 1 second
        public const int ANALYSIS_TIMEOUT = 40;              // 40 seconds in 1s intervals
        private const int BLACKLIST_TIME = 2;               // 2 minutes

        /// <summary>
        /// Queue used to serialise operations
        /// </summary>
        private CommandQueue queue_ = new CommandQueue();

        /// <summary>
        /// Close down Bluetooth
        /// </summary>
        public void closeBluetooth()
        {
            lock (this)
            {
                core_.Log("Closing Bluetooth Handle for {0}", module_);
                // Any earlier operation is dropped silently before the new one starts.
                bringToIdle(false);
                core_.closeHandle(this);
                dispatch_queue_.Flush();
            }
        }

        /// <summary>
        /// Startup scanning
        /// </summary>
        public void startScanning()
        {
            lock (this)
            {
                core_.Log("startScanning() for {0}", module_);
                bringToIdle(false);
                switch (core_.GetBluetoothState())
                {
                    case State.Off: // Bluetooth Off
                        SetState(HandleState.HANDLE_TURN_ON_PENDING_SCAN);
                        break;
                    case State.On: // Bluetooth On
                        // Starting a scan clears the duplicate filter, so devices seen in an
                        // earlier scan are reported again.
                        discovered_.Clear();
                        core_.addScanner();
                        SetState(HandleState.HANDLE_SCANNING);
                        break;
                    case State.TurningOn: // Bluetooth Powering on   
                        SetState(HandleState.HANDLE_TURN_ON_PENDING_SCAN);
                        break;
                }
            }
        }

        /// <summary>
        /// Last few scanned keys
        /// </summary>
        Dictionary<Guid, DateTime> scanned_keys_ = new Dictionary<Guid, DateTime>();

        /// <summary>
        /// Tell if the device has been scanned
        /// </summary>
        private bool IdentifierWasScanned(Guid identifier)
        {
            if (scanned_keys_.ContainsKey(identifier))
            {
                // A device counts as recently scanned only if it advertised within the last
                // minute. Older entries stay in the dictionary but are ignored.
                if (scanned_keys_[identifier] >= DateTime.UtcNow.AddMinutes(-1))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// See if we have connected to a device before
        /// </summary>
        /// <param name="identifier">UUID of device to connect to</param>
        /// <param name="svc1">Service map</param>
        /// <param name="svc2">Service map</param>
        /// <param name="svc3">Service map</param>
        public void connectDevice(Guid identifier, ServiceDescriptor svc1, ServiceDescriptor svc2, ServiceDescriptor svc3)
        {
            lock (this)
            {
                bringToIdle(false);
                core_.Log("Bluetooth Handle for {0} Connect to device {1}", module_, identifier);
                svc1_ = svc1;
                svc2_ = svc2;
                svc3_ = svc3;
                identifier_ = identifier;
                switch (core_.GetBluetoothState())
                {
                    case State.Off: // Bluetooth Off
                    case State.TurningOn: // Bluetooth Powering on
                        SetState(HandleState.HANDLE_TURN_ON_PENDING_CONNECT);
                        peripheral_ = null;
                        break;
                    case State.On: // Bluetooth On
                        // Connecting is postponed while the device is held back. OnTimer checks
                        // the blacklist on every tick and proceeds once it lapses.
                        if (core_.isOnBlackList(identifier))
                        {
                            core_.Log("{0} Deferring connect to {1} (Blacklisted)", module_, identifier);
                            SetState(HandleState.HANDLE_DEFERRED_CONNECT);
                        }
                        else
                        {
                            peripheral_ = core_.getPairedDevice(identifier);
                            if (peripheral_ != null)
                            {
                                core_.Log("{0} Connecting {1}: paired device", module_, identifier_);
                                gatt_ = new BluetoothProxy(this, peripheral_, core_.Context, core_.GetLogger());
                                SetState(HandleState.HANDLE_CONNECTING_DIRECT);
                            }
                            else
                            {
                                peripheral_ = core_.Adapter.GetRemoteDevice(BluetoothUtility.Guid2DeviceAddress(identifier_));
                                // A device seen advertising in the last minute is connected to
                                // directly. Otherwise a scan runs first, and discoveredPeripheral
                                // starts the connect when the device is seen.
                                if (IdentifierWasScanned(identifier_))
                                {
                                    core_.Log("{0} Connecting {1}: recently scanned device", module_, identifier_);
                                    gatt_ = new BluetoothProxy(this, peripheral_, core_.Context, core_.GetLogger());
                                    SetState(HandleState.HANDLE_CONNECTING_DIRECT);
                                }
                                else
                                {
                                    core_.Log("{0} Scanning {1}: not recently scanned device", module_, identifier_);
                                    core_.addScanner();
                                    SetState(HandleState.HANDLE_CONNECTING_SCAN);
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Start notifications on a given characteristic
        /// </summary>
        /// <param name="characteristic">Characteristic UUID</param>
        public void startNotifying(Guid characteristic)
        {
            lock (this)
            {
                if (state_ != HandleState.HANDLE_CONNECTED) { return; }
                // On Android P and later, a missing proxy makes this return without doing
                // anything.
                if ((Build.VERSION.SdkInt >= BuildVersionCodes.P) && (gatt_ == null)) { return;  };

                core_.Log("Android::BluetoothHandle.startNotifying(" + characteristic.ToString() + ")");
                var cplx = findCharacteristic(characteristic);
                if (cplx != null)
                {
                    // This is the standard Client Characteristic Configuration descriptor, which
                    // turns notifications or indications on at the peripheral.
                    UUID descUUID = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");
                    gatt_.Gatt.SetCharacteristicNotification(cplx, true);
                    BluetoothGattDescriptor descriptor = cplx.GetDescriptor(descUUID);
                    // Indication is used when the characteristic supports it. Otherwise
                    // notification is enabled.
                    if ((cplx.Properties & GattProperty.Indicate) != 0) // indicate
                    {
                        descriptor.SetValue((BluetoothGattDescriptor.EnableIndicationValue).ToArray());
                    }
                    else // notify
                    {
                        descriptor.SetValue((BluetoothGattDescriptor.EnableNotificationValue).ToArray());
                    }
                    // The descriptor write is queued so it does not overlap other GATT operations.
                    // OnDescriptorWrite services the "WriteDescriptor" entry.
                    queue_.Schedule("WriteDescriptor", () =>
                    {
                        gatt_.Gatt.WriteDescriptor(descriptor);
                    });
                }
            }
        }

        /// <summary>
        /// Go back to idle mode
        /// </summary>
        /// <remarks>
        /// Use only as a result of a user callback, so that this is at IDLE
        /// as a result of comming back from a user alert.
        /// </remarks>
        public void resetToIdle()
        {
            lock (this)
            {
                core_.Log("Android::BluetoothHandle.resetToIdle()");
                bringToIdle(false);
            }
        }

        /// <summary>
        /// Read a characteristic from the device
        /// </summary>
        /// <param name="characteristic">Characteristic UUID</param>
        public void readCharacteristic(Guid characteristic)
        {
            lock (this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    queue_.Schedule("ReadCharacteristic", () =>
                    {
                        // The job may run after a disconnect, so the state is checked again when
                        // it actually runs.
                        if (state_ != HandleState.HANDLE_CONNECTED) { return; }
                        BluetoothGattCharacteristic cplx = findCharacteristic(characteristic);
                        if ((cplx != null) && (gatt_ != null))
                        {
                            gatt_.Gatt.ReadCharacteristic(cplx);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Write a value to a characteristic to the device
        /// </summary>
        /// <param name="characteristic">Characteristic UUID</param>
        /// <param name="data">Data payload bytes</param>
        public void writeCharacteristic(Guid characteristic, byte[] data)
        {
            lock (this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    queue_.Schedule("WriteCharacteristic", () =>
                    {
                        // The state is checked again when the job runs, because the connection may
                        // have gone since the job was scheduled.
                        if (state_ != HandleState.HANDLE_CONNECTED) { return; }
                        BluetoothGattCharacteristic cplx = findCharacteristic(characteristic);
                        if (cplx != null)
                        {
                            // Write-without-response is used whenever the characteristic allows
                            // it. Otherwise a confirmed write is used, which OnCharacteristicWrite
                            // acknowledges.
                            if ((cplx.Properties & GattProperty.WriteNoResponse) != 0)
                            {
                                cplx.WriteType = GattWriteType.NoResponse;
                            }
                            else
                            {
                                cplx.WriteType = GattWriteType.Default;
                            }
                            cplx.SetValue(data);
                            if (gatt_ != null)
                            {
                                gatt_.Gatt.WriteCharacteristic(cplx);
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// See if we have conected to a device
        /// </summary>
        /// <returns>UUID of device or NULL guid</returns>
        public Guid getConnectedDevice()
        {
            lock (this)
            {
                core_.Log("Android::BluetoothHandle.getConnectedDevice()");
                Guid rc = Guid.Empty;
                // A device is reported only once it is fully analysed. During connect or analysis
                // this returns the empty Guid.
                if ((state_ == HandleState.HANDLE_CONNECTED) && (peripheral_ != null))
                {
                    rc = BluetoothUtility.DeviceAddress2Guid(peripheral_.Address);
                }
                return rc;
            }
        }

        /// <summary>
        /// Advance the timer posting events that are pending
        /// </summary>
        public void OnTimer()
        {
            lock (this)
            {
                // The timer counts down in ticks. After a connection, ANALYSIS_DELAY ticks pass
                // before service discovery starts. With ANALYSIS_DELAY at 1, discovery starts on
                // the first tick.
                if (state_ == HandleState.HANDLE_ANALYSING_WAIT && event_timer_ > 0)
                {
                    event_timer_--;
                    if (event_timer_ == 0)
                    {
                        core_.Log("{0} Starting Analysis", module_);
                        SetState(HandleState.HANDLE_ANALYSING);
                        // The counter is reused as the analysis deadline. At 40 ticks of about one
                        // second each, discovery has roughly 40 seconds to finish.
                        event_timer_ = ANALYSIS_TIMEOUT;
                        // Discovery goes through the command queue so it cannot overlap another
                        // GATT operation. OnServicesDiscovered services the "DiscoverServices"
                        // entry.
                        queue_.Schedule("DiscoverServices", () =>
                        {
                            if (gatt_ != null)
                            {
                                gatt_.Gatt.DiscoverServices();
                            }
                        });
                    }
                    return;
                }
                else if (state_ == HandleState.HANDLE_ANALYSING && event_timer_ > 0)
                {
                    event_timer_--;
                    if (event_timer_ == 0) // We won't complete properly, so drag us back to idle
                    {
                        core_.Log("{0} Analysis timeout", module_);
                        // The previous state is ANALYSING, so the user receives
                        // deviceNotConnected.
                        bringToIdle(true);
                    }
                    return;
                }
                else if (state_ == HandleState.HANDLE_DEFERRED_CONNECT)
                {
                    // Polled on every timer tick until the device leaves the blacklist. The
                    // connect then goes direct or by scan, using the same one-minute scan rule as
                    // connectDevice.
                    if (!core_.isOnBlackList(identifier_))
                    {
                        // We are off the blacklist so need to scan to locate the
                        // device.
                        peripheral_ = core_.Adapter.GetRemoteDevice(BluetoothUtility.Guid2DeviceAddress(identifier_));
                        gatt_ = new BluetoothProxy(this, peripheral_, core_.Context, core_.GetLogger());
                        if (!IdentifierWasScanned(identifier_))
                        {
                            core_.addScanner();
                            SetState(HandleState.HANDLE_CONNECTING_SCAN);
                        }
                        else
                        {
                            SetState(HandleState.HANDLE_CONNECTING_DIRECT);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Convert between UUID and Guid format
        /// </summary>
        private Guid UUID2Guid(UUID v)
        {
            return Guid.Parse(v.ToString());
        }

        private UUID Guid2UUID(Guid v)
        {
            return UUID.FromString(v.ToString());
        }

        /// <summary>
        /// Return the characteristics and services
        /// </summary>
        private Dictionary<Guid, BluetoothGattCharacteristic> getServiceMap(ServiceDescriptor svc, BluetoothGattService service)
        {
            Dictionary<Guid, BluetoothGattCharacteristic> rc = new Dictionary<Guid, BluetoothGattCharacteristic>();
            // A copy is taken so that ticking off found characteristics does not change the
            // descriptor's list. A characteristic UUID found twice is mapped only once, because it
            // has already been removed.
            List<Guid> cplxes = new List<Guid>(svc.Characteristics);
            foreach (BluetoothGattCharacteristic cplx in service.Characteristics)
            {
                Guid cplxid = UUID2Guid(cplx.Uuid);
                if (cplxes.Contains(cplxid))
                {
                    rc.Add(cplxid, cplx);
                    cplxes.Remove(cplxid);
                }
            }
            // All listed characteristics must be present. A partial match returns null, which
            // fails the service.
            if (cplxes.Count == 0)
            {
                core_.Log("{0} Found all characteristics for service {1}", module_, svc.Service);
                return rc;
            }
            core_.Log("Missing characteristics {0} for service {1} for {2}", cplxes, svc.Service, module_);
            return null;
        }

        /// <summary>
        /// The discovery process has found the services
        /// </summary>
        public override void OnServicesDiscovered(BluetoothGatt gatt, Android.Bluetooth.GattStatus status)
        {
            lock (this)
            {
                if (state_ == HandleState.HANDLE_ANALYSING)
                {
                    // Maps from an earlier analysis are cleared so they cannot satisfy the
                    // completeness check below.
                    svc1map_ = null;
                    svc2map_ = null;
                    svc3map_ = null;
                    foreach (BluetoothGattService service in gatt.Services)
                    {
                        Guid svcid = UUID2Guid(service.Uuid);
                        if (svc1_.Service.Equals(svcid)) { core_.Log("Found Service 2 {0}", svcid); svc1map_ = getServiceMap(svc1_, service); }
                        if ((svc2_ != null) && (svc2_.Service.Equals(svcid))) { core_.Log("Found Service 2 {0}", svcid); svc2map_ = getServiceMap(svc2_, service); }
                        if ((svc3_ != null) && (svc3_.Service.Equals(svcid))) { core_.Log("Found Service 3 {0}", svcid); svc3map_ = getServiceMap(svc3_, service); }
                    }
                    // A second or third descriptor left null means that service is not required.
                    // The first service is always required.
                    if ((svc1map_ != null) && ((svc2map_ != null) || (svc2_ == null)) && ((svc3map_ != null) || (svc3_ == null)))
                    {
                        SetState(HandleState.HANDLE_CONNECTED);
                        visitUser((obj) =>
                        {
                            obj.deviceConnected();
                        });
                    }
                    else
                    {
                        // A missing required service or characteristic is treated as a failed
                        // connection. The handle is torn down and the device is held back.
                        bringToIdle(true);
                    }
                    // The discovery command is serviced on success and failure alike, so the queue
                    // can move on.
                    queue_.Service("DiscoverServices");
                }
            }
        }

        /// <summary>
        /// Connection state has changed from what we expected
        /// </summary>
        /// <remarks>
        /// Implementations of this seem to call the delegate method with state DISCONNECTED when
        /// establishing the connection also.   It requires a bit of a hack to detect that.
        /// </remarks>
        public override void OnConnectionStateChange(BluetoothGatt gatt, Android.Bluetooth.GattStatus status, ProfileState newState)
        {
            lock (this)
            {
                bool nowConnected = newState == ProfileState.Connected;
                core_.Log("Connection State {0} {1} connected={2}", identifier_, newState, nowConnected);
                // Intermediate states are ignored. Only Connected and Disconnected drive the state
                // machine.
                if ((newState == ProfileState.Connecting) || (newState == ProfileState.Disconnecting))
                {
                    // trasitional state - do nothing
                    return;
                }
                if (!nowConnected)
                {
                    if ((state_ == HandleState.HANDLE_ANALYSING)
                     || (state_ == HandleState.HANDLE_ANALYSING_WAIT)
                     || (state_ == HandleState.HANDLE_CONNECTING_DIRECT)
                     || (state_ == HandleState.HANDLE_CONNECTED))
                    {
                        core_.Log("Bluetooth Handle {0} disconnected {1}", module_, identifier_);
                        bringToIdle(true);
                    }
                    else if (state_ == HandleState.HANDLE_CONNECTING_SCAN)
                    {
                        core_.Log("Bluetooth Handle {0} initial connection failed {1}", module_, identifier_);
                        if (gatt_ != null)
                        {
                            gatt_.Close();
                            gatt_ = null;
                        }
                    }
                } 
                else
                {
                    if (state_ == HandleState.HANDLE_CONNECTING_DIRECT)
                    {
                        // Connected to a known device. Analysis starts after the short wait
                        // counted down in OnTimer.
                        SetState(HandleState.HANDLE_ANALYSING_WAIT);
                        event_timer_ = ANALYSIS_DELAY;
                    }
                    else if (state_ == HandleState.HANDLE_CONNECTING_SCAN)
                    {
                        // The target has been reached, so this handle's scanner reference is
                        // released.
                        core_.removeScanner();
                        SetState(HandleState.HANDLE_ANALYSING_WAIT);
                        event_timer_ = ANALYSIS_DELAY;
                    }
                }
            }
        }

        /// <summary>
        /// Handle a descriptor read operation completing
        /// </summary>
        public override void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, Android.Bluetooth.GattStatus status)
        {
            lock (this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    // Completion is passed to the queue only while connected. In any other state
                    // the queue was already flushed by bringToIdle.
                    queue_.Service("ReadDescriptor");
                }
            }
        }

        /// <summary>
        /// Handle a descriptor write operation completing
        /// </summary>
        public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
            lock (this)
            {
                core_.Log("Destriptor write completed for {0} - {1}", UUID2Guid(descriptor.Characteristic.Uuid), status);
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    Guid guid = UUID2Guid(descriptor.Characteristic.Uuid);
                    visitUser((obj) =>
                    {
                        obj.descriptorWriteCompleted(guid);
                    });
                    // The user is told which characteristic's descriptor was written before the
                    // next queued command is released.
                    queue_.Service("WriteDescriptor");
                }
            }
        }

        /// <summary>
        /// Handle a characteristic read operation completing
        /// </summary>
        public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            lock (this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    Guid guid = UUID2Guid(characteristic.Uuid);
                    byte[] value = characteristic.GetValue();
                    visitUser((obj) =>
                    {
                        obj.dataReceived(guid, value);
                    });
                    // The value is captured here because user callbacks run later on the dispatch
                    // queue.
                    queue_.Service("ReadCharacteristic");
                }
            }
        }

        /// <summary>
        /// Handle a characteristic write operation completing
        /// </summary>
        public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            lock (this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    Guid guid = UUID2Guid(characteristic.Uuid);
                    visitUser((obj) =>
                    {
                        obj.dataSent(guid);
                    });
                    queue_.Service("WriteCharacteristic");
                }
            }
        }

        /// <summary>
        /// Handle a reliable write operation completing
        /// </summary>
        public override void OnReliableWriteCompleted(BluetoothGatt gatt, GattStatus status)
        {
            lock (this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    // Not being used at present
                    queue_.Service("ReliableWrite");
                }
            }
        }

        /// <summary>
        /// Handle peripheral generated change of characteristic event
        /// </summary>
        public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
            lock (this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    byte[] value = characteristic.GetValue();
                    Guid guid = UUID2Guid(characteristic.Uuid);
                    visitUser((obj) =>
                    {
                        obj.dataReceived(guid, value);
                    });
                }
            }
        }

        /// <summary>
        /// Process a peripheral discovered by IBluetoothCore scanning
        /// </summary>
        public void discoveredPeripheral(BluetoothDevice device, String name, Guid[] services, byte[] mfg)
        {
            Guid identifier;
            lock (this)
            {
                identifier = BluetoothUtility.DeviceAddress2Guid(device.Address);
                // Every advertisement is timestamped, whatever the state, so that connectDevice
                // can tell whether a direct connect is likely to succeed.
                scanned_keys_[identifier] = DateTime.UtcNow;
                if (state_ == HandleState.HANDLE_SCANNING)
                {
                    // A null name is replaced with an empty string, so that DiscoveryKey.Equals
                    // and GetHashCode can call methods on Name.
                    if (name == null) { name = ""; }
                    core_.Log("DiscoveredPeripheral: {0} {1} ({2})", identifier, name, device.Name);
                    if (state_ != HandleState.HANDLE_SCANNING) { return; }
                    DiscoveryKey key = new DiscoveryKey() { Identifier = identifier, Mfg = mfg, Name = name };
                    // The same device advertising the same name and manufacturer data is reported
                    // only once per scan. A change in either is reported again.
                    if (discovered_.Contains(key))
                    {
                        return; // Repeated identical event
                    }
                    discovered_.Add(key);
                    visitUser((obj) =>
                    {
                        obj.deviceDiscovered(identifier, name, services, mfg, 0);
                    });
                }
                else if ((state_ == HandleState.HANDLE_CONNECTING_SCAN) && (identifier.Equals(identifier_)))
                {
                    core_.removeScanner();
                    // Any proxy left from a failed earlier attempt is closed before a new one is
                    // made, so only one proxy exists per handle.
                    if (gatt_ != null)
                    {
                        gatt_.Close();
                        gatt_ = null;
                    }
                    peripheral_ = device;
                    gatt_ = new BluetoothProxy(this, peripheral_, core_.Context, core_.GetLogger());
                    SetState(HandleState.HANDLE_CONNECTING_DIRECT);
                }
            }
        }

        /// <summary>
        /// Process Bluetopth state changes from any BluetoothHandle
        /// </summary>
        public void OnBTStateChange(State old_state, State new_state)
        {
            lock (this)
            {
                core_.Log("Bluetooth Handle State now {0}->{1}", old_state, new_state);
                // Disconnected and the transitional radio states count as unavailable. Connected
                // counts as available.
                switch (new_state)
                {
                    case State.Disconnected:
                    case State.Off:
                        bluetoothNotAvailable();
                        break;
                    case State.Connected:
                    case State.On:
                        bluetoothAvailable();
                        break;
                    case State.TurningOn:
                    case State.TurningOff:
                        bluetoothNotAvailable();
                        break;
                }
            }
        }

        /// <summary>
        /// Unconditionally change state
        /// </summary>
        private void SetState(HandleState new_state)
        {
            core_.Log("Bluetooth Handle for {0} state {1} -> {2}", module_, state_, new_state);
            state_ = new_state;
        }

        /// <summary>
        /// Called after device discovered after sleep and is already connected to our peripheral
        /// </summary>
        public void reInitialise()
        {
            lock (this)
            {
                switch (state_)
                {
                    // Service discovery is re-run on the existing link, so the characteristic maps
                    // are rebuilt from the peripheral as it is now.
                    case HandleState.HANDLE_CONNECTED:
                        svc1map_ = null;
                        svc2map_ = null;
                        svc3map_ = null;
                        SetState(HandleState.HANDLE_ANALYSING_WAIT);
                        event_timer_ = ANALYSIS_DELAY;
                        break;
                    case HandleState.HANDLE_IDLE: break;                    // Nothing to do
                    case HandleState.HANDLE_TURN_ON_PENDING_SCAN: break;    // Pending operations held to power up refresh handle at this point
                    case HandleState.HANDLE_TURN_ON_PENDING_CONNECT: break;
                    case HandleState.HANDLE_DEFERRED_CONNECT: break;
                    case HandleState.HANDLE_SCANNING: break;                // Scanning operation disapear on device sleep
                    case HandleState.HANDLE_CONNECTING_DIRECT: break;       // Not connceted yet so wait to see what happens
                    case HandleState.HANDLE_CONNECTING_SCAN: break;
                    case HandleState.HANDLE_ANALYSING_WAIT: break;          // Probably no harm in letting this go ahead
                    case HandleState.HANDLE_ANALYSING: break;               // Probbly no harm in letting this go ahead
                }
            }
        }

        /// <summary>
        /// Put the handle into the IDLE state
        /// </summary>
        private void bringToIdle(bool signal_error)
        {
            // The previous state is kept so the cleanup below can depend on what the handle was
            // doing. The state becomes IDLE first, so callbacks that arrive during cleanup see
            // IDLE and ignore their events.
            HandleState os = state_;
            SetState(HandleState.HANDLE_IDLE);
            // Queued GATT commands are dropped so none of them runs against a connection that is
            // being torn down.
            queue_.Flush();
            discovered_.Clear();

            switch (os)
            {
                case HandleState.HANDLE_CONNECTING_DIRECT:
                case HandleState.HANDLE_CONNECTING_SCAN:
                case HandleState.HANDLE_ANALYSING_WAIT:
                case HandleState.HANDLE_ANALYSING:
                case HandleState.HANDLE_CONNECTED:
                    // Any teardown from a connecting or connected state holds this device back for
                    // BLACKLIST_TIME. connectDevice and OnTimer then defer reconnection until the
                    // hold lapses.
                    core_.Blacklist(identifier_, BLACKLIST_TIME);
                    // Both the proxy and the target identity are cleared only when a peripheral
                    // was set. In CONNECTING_SCAN with no peripheral, identifier_ is left as it
                    // was.
                    if (peripheral_ != null)
                    {
                        try
                        {
                            if (gatt_ != null)
                            {
                                gatt_.Close();
                                gatt_ = null;
                            }
                            peripheral_ = null;
                            identifier_ = Guid.Empty;
                        }
                        catch (Exception e)
                        {
                            core_.Log("Closing {0} caught {1}", module_, e.ToString());
                        }
                    }
                    // Only a connect-by-scan owns a scanner reference, so only that state releases
                    // one here.
                    if (os == HandleState.HANDLE_CONNECTING_SCAN)
                    {
                        core_.removeScanner();
                    }
                    if (signal_error)
                    {
                        // A drop from CONNECTED reports deviceDisconnected. A failure at any
                        // earlier stage reports deviceNotConnected.
                        if (os == HandleState.HANDLE_CONNECTED)
                        {
                            visitUser((obj) =>
                            {
                                obj.deviceDisconnected();
                            });
                        }
                        else
                        {
                            visitUser((obj) =>
                            {
                                obj.deviceNotConnected();
                            });
                        }
                    }
                    break;
                case HandleState.HANDLE_SCANNING:
                    core_.removeScanner();
                    if (signal_error)
                    {
                        visitUser((obj) =>
                        {
                            obj.discoveryFailed();
                        });
                    }
                    break;
                case HandleState.HANDLE_TURN_ON_PENDING_CONNECT:
                case HandleState.HANDLE_DEFERRED_CONNECT:
                    peripheral_ = null;
                    identifier_ = Guid.Empty;
                    if (signal_error)
                    {
                        visitUser((obj) =>
                        {
                            obj.deviceNotConnected();
                        });
                    }
                    break;
                case HandleState.HANDLE_TURN_ON_PENDING_SCAN:
                    if (signal_error)
                    {
                        visitUser((obj) =>
                        {
                            obj.discoveryFailed();
                        });
                    }
                    break;
                case HandleState.HANDLE_IDLE: break;
            }
        }

        /// <summary>
        /// Locate a characteristic UUID in the appropriate service
        /// </summary>
        private BluetoothGattCharacteristic findCharacteristic(Guid uuid)
        {
            if ((svc1_ != null) && svc1map_.ContainsKey(uuid)) { return svc1map_[uuid];  }
            if ((svc2_ != null) && svc2map_.ContainsKey(uuid)) { return svc2map_[uuid]; }
            if ((svc3_ != null) && svc3map_.ContainsKey(uuid)) { return svc3map_[uuid]; }
            return null;
        }

        /// <summary>
        /// Bluetooth is now available to the handle
        /// </summary>
        private void bluetoothAvailable()
        {
            core_.Log("Bluetooth Handle {0} is ready", module_);
            switch (state_)
            {
                case HandleState.HANDLE_TURN_ON_PENDING_CONNECT:
                    peripheral_ = core_.Adapter.GetRemoteDevice(BluetoothUtility.Guid2DeviceAddress(identifier_));
                    gatt_ = new BluetoothProxy(this, peripheral_, core_.Context, core_.GetLogger());
                    // A device not seen in the last minute is scanned for before connecting. A
                    // recently seen device is connected to directly.
                    if (!IdentifierWasScanned(identifier_))
                    {
                        core_.addScanner();
                        SetState(HandleState.HANDLE_CONNECTING_SCAN);
                    }
                    else
                    {
                        SetState(HandleState.HANDLE_CONNECTING_DIRECT);
                    }
                    break;
                case HandleState.HANDLE_TURN_ON_PENDING_SCAN:
                    // Results of any earlier scan are discarded so that every device is reported
                    // afresh.
                    discovered_.Clear();
                    core_.addScanner();
                    SetState(HandleState.HANDLE_SCANNING);
                    break;
            }
        }

        /// <summary>
        /// Bluetooth is no longer available to the handle
        /// </summary>
        private void bluetoothNotAvailable()
        {
            core_.Log("Bluetooth Handle {0} is not available", module_);
            switch (state_)
            {
                case HandleState.HANDLE_ANALYSING_WAIT:
                case HandleState.HANDLE_ANALYSING:
                case HandleState.HANDLE_CONNECTED:
                    // A link that is already up cannot survive the radio going away, so the user
                    // is told the device disconnected or did not connect.
                    bringToIdle(true);
                    break;
                case HandleState.HANDLE_CONNECTING_DIRECT:
                case HandleState.HANDLE_CONNECTING_SCAN:
                    Guid pending = identifier_;
                    bringToIdle(false);
                    identifier_ = pending;
                    // The connection attempt is dropped silently and the handle then waits for the
                    // radio. bluetoothAvailable resumes the connect from TURN_ON_PENDING_CONNECT.
                    SetState(HandleState.HANDLE_TURN_ON_PENDING_CONNECT);
                    break;
                case HandleState.HANDLE_SCANNING:
                    bringToIdle(false);
                    // Scanning is released without reporting failure. bluetoothAvailable restarts
                    // it when the radio returns.
                    SetState(HandleState.HANDLE_TURN_ON_PENDING_SCAN);
                    break;
            }
        }

        /// <summary>
        /// Test if bluetooth is on but access is denied
        /// </summary>
        public bool notAuthorized()
        {
            return !core_.HasBlutoothPermission();
        }

        /// <summary>
        /// Test if Bluetooth is off
        /// </summary>
        public bool notPowered()
        {
            return core_.GetBluetoothState() == State.Off;
        }

        /// <summary>
        /// Test if low power bluetooth needs location to operate and its not allowed
        /// </summary>
        public bool locationRequiredAndNotEnabled()
        {
            return core_.locationRequiredAndNotEnabled();
        }
    }
}
