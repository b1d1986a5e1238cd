/*
 * Drives one Bluetooth LE peripheral connection for a named module, as a state machine kept in
 * state_ and guarded by lock(this). Public calls (startScanning, connectDevice, read/write/notify)
 * move the handle into a scanning or connecting state, and Android GATT callbacks, adapter state
 * changes and periodic OnTimer ticks advance it through analysis to HANDLE_CONNECTED or back to
 * idle. GATT operations are scheduled on queue_ under a name, and the matching completion callback
 * passes the same name to queue_.Service. Results reach the delegate only through visitUser, which
 * posts them to dispatch_queue_ instead of calling the delegate under the lock. bringToIdle is the
 * single teardown path and decides blacklisting, scanner release and which failure callback the
 * delegate gets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Java.Util;
using Android.Content;
using Android.Bluetooth.LE;


namespace SelviTro.Droid
{
    public class BluetoothHandle : BluetoothGattCallback, IBluetoothCore
    {
        /// <summary>
        /// Shared manager that supplies the adapter, logging, scanner registration, blacklist and
        /// Bluetooth state; every path assumes it is non-null except isBluetoothOn.
        /// </summary>
        private BluetoothManager core_;
        private string module_;
        /// <summary>
        /// Current state; read and written only while holding lock(this), including inside queued
        /// lambdas that recheck it before touching the GATT.
        /// </summary>
        private HandleState state_;
        private BluetoothDevice peripheral_;
        /// <summary>
        /// Proxy built with this handle as its callback target; replaced whenever a new connection
        /// attempt starts and closed and nulled on teardown.
        /// </summary>
        private BluetoothProxy gatt_;
        /// <summary>
        /// Held weakly so this handle does not keep the delegate alive; if it has been collected,
        /// visitUser silently drops the notification.
        /// </summary>
        private WeakReference<IBluetoothDelegate> user_;
        /// <summary>
        /// The first descriptor is treated as required; svc2_ and svc3_ may be null, meaning that
        /// service is not needed.
        /// </summary>
        private ServiceDescriptor svc1_;
        private ServiceDescriptor svc2_;
        private ServiceDescriptor svc3_;
        /// <summary>
        /// Characteristic lookup tables filled by OnServicesDiscovered; null until analysis
        /// succeeds, and reset to null when analysis restarts.
        /// </summary>
        private Dictionary<Guid, BluetoothGattCharacteristic> svc1map_;
        private Dictionary<Guid, BluetoothGattCharacteristic> svc2map_;
        private Dictionary<Guid, BluetoothGattCharacteristic> svc3map_;
        /// <summary>
        /// Target device of the current or pending connection; kept across deferred and
        /// turn-on-pending states so the attempt can resume later.
        /// </summary>
        private Guid identifier_;
        /// <summary>
        /// Tick counter decremented by OnTimer, meaningful only in the analysing states.
        /// </summary>
        private int event_timer_;
        private bool lockout_;
        /// <summary>
        /// Number of OnTimer ticks between a link coming up and service discovery starting.
        /// </summary>
        public const int ANALYSIS_DELAY = 1;
        /// <summary>
        /// Number of OnTimer ticks allowed for service discovery before the attempt is abandoned
        /// with an error.
        /// </summary>
        public const int ANALYSIS_TIMEOUT = 40;
        /// <summary>
        /// Passed to core_.Blacklist when a connection attempt or link ends, so that connectDevice
        /// and the deferred-connect retry hold off on that device.
        /// </summary>
        const int BLACKLIST_TIME = 2;

        /// <summary>
        /// TURN_ON_PENDING states wait for the adapter, DEFERRED_CONNECT waits for the blacklist
        /// entry to expire, CONNECTING_SCAN waits for the device to show up in a scan, and the
        /// ANALYSING states run service discovery before CONNECTED.
        /// </summary>
        private enum HandleState
        {
            HANDLE_IDLE,
            HANDLE_TURN_ON_PENDING_SCAN,
            HANDLE_TURN_ON_PENDING_CONNECT,
            HANDLE_DEFERRED_CONNECT,
            HANDLE_SCANNING,
            HANDLE_CONNECTING_DIRECT,
            HANDLE_CONNECTING_SCAN,
            HANDLE_ANALYSING_WAIT,
            HANDLE_ANALYSING,
            HANDLE_CONNECTED
        };

        /// <summary>
        /// Only a value outside the declared states reaches the default branch and returns true.
        /// </summary>
        private bool IsConnectedState(HandleState state)
        {
            switch(state)
            {
                case HandleState.HANDLE_IDLE:
                    return false;
                case HandleState.HANDLE_TURN_ON_PENDING_SCAN:
                    return false;
                case HandleState.HANDLE_TURN_ON_PENDING_CONNECT:
                    return false;
                case HandleState.HANDLE_DEFERRED_CONNECT:
                    return false;
                case HandleState.HANDLE_SCANNING:
                    return false;
                case HandleState.HANDLE_CONNECTING_DIRECT:
                    return false;
                case HandleState.HANDLE_CONNECTING_SCAN:
                    return false;
                case HandleState.HANDLE_ANALYSING_WAIT:
                    return false;
                case HandleState.HANDLE_ANALYSING:
                    return false;
                case HandleState.HANDLE_CONNECTED:
                    return false;
                default:
                    return true;

            }
        }

        /// <summary>
        /// Identifies one advertisement by device id plus manufacturer data, so the same device is
        /// reported again if its manufacturer data changes.
        /// </summary>
        private class DiscoveryKey
        {
            public Guid Name { get; set; }
            public byte[] Mfg { get; set; }

            /// <summary>
            /// Two keys match when both the id and every manufacturer byte are equal, in order and
            /// length.
            /// </summary>
            public override bool Equals(object obj)
            {
                DiscoveryKey other = obj as DiscoveryKey;
                if (other == null)
                {
                    return false;
                }
                if (!Name.Equals(other.Name))
                {
                    return false;
                }
                return Mfg.SequenceEqual(other.Mfg); 
            }

            /// <summary>
            /// XORs the id hash with the data length and each byte, so equal keys always hash
            /// alike; for example data {0x01, 0x02} gives idHash ^ 2 ^ 1 ^ 2, which is idHash ^ 1.
            /// </summary>
            public override int GetHashCode()
            {
                int result = Name.GetHashCode();
                result = result ^ Mfg.Length;
                for (int i=0;i<Mfg.Length;i++)
                {
                    result = result ^ Mfg[i];
                }
                return result;
            }
        }
        /// <summary>
        /// Advertisements already reported during the current scan; cleared on each new scan and on
        /// teardown so repeats are suppressed only within one scan.
        /// </summary>
        private List<DiscoveryKey> discovered_ = new List<DiscoveryKey>();
        /// <summary>
        /// Last time each device id was seen by any scan, recorded in every state;
        /// IdentifierWasScanned uses it to choose between a direct connect and a scan-first
        /// connect.
        /// </summary>
        private Dictionary<Guid, DateTime> scanned_keys_ = new Dictionary<Guid, DateTime>();
        /// <summary>
        /// Named GATT operations; flushed by bringToIdle so nothing queued for an old link runs
        /// against a new one.
        /// </summary>
        private CommandQueue queue_ = new CommandQueue();
        /// <summary>
        /// Carries delegate callbacks, labelled with the module name for the core's thread and
        /// logger.
        /// </summary>
        private JobQueue dispatch_queue_;


        /// <summary>
        /// Starts idle; nothing touches the adapter until startScanning or connectDevice is called.
        /// </summary>
        public BluetoothHandle(BluetoothManager core, string module_name, IBluetoothDelegate user, bool lockout)
        {
            this.lockout_ = lockout;
            user_ = new WeakReference<IBluetoothDelegate>(user);
            core_ = core;
            module_ = module_name;
            state_ = HandleState.HANDLE_IDLE;
            dispatch_queue_ = new JobQueue(core.GetThread(), core.GetLogger(), "Bluetooth Handle " + module_name);
        }

        public bool isBluetoothEnabled()
        {
            return true;
        }
        public bool isLockoutHandle()
        {
            return lockout_;
        }

        /// <summary>
        /// Reports false when there is no manager instead of throwing.
        /// </summary>
        public bool isBluetoothOn()
        {
            if (core_==null)
            {
                return false;
            }
            return core_.isBluetoothOn();
        }

        /// <summary>
        /// Captures the delegate once under the weak reference and enqueues the call, so the
        /// delegate runs as a queued job rather than inline.
        /// </summary>
        private void visitUser(Action<IBluetoothDelegate> action)
        {
            IBluetoothDelegate user;
            if (user_.TryGetTarget(out user))
            {
                dispatch_queue_.Enqueue(() => { action(user); }, null);
            }
        }

        /// <summary>
        /// Tears down without signalling an error, deregisters from the manager, then flushes
        /// dispatch_queue_.
        /// </summary>
        public void closeBluetooth()
        {
            lock (this)
            {
                core_.Log("Closing Bluetooth Handle for {0}", module_);
                bringToIdle(false);
                core_.closeHandle(this);
                dispatch_queue_.Flush();
            }

        }

        /// <summary>
        /// Any earlier activity is dropped silently first; for an adapter state other than Off, On
        /// or TurningOn the handle is left idle.
        /// </summary>
        public void startScanning()
        {
            lock (this)
            {
                core_.Log("startScanning() for {0}", module_);
                bringToIdle(false);
                switch (core_.GetBluetoothState())
                {
                    // bluetoothAvailable later turns this pending state into an actual scan.
                    case State.Off:
                        SetState(HandleState.HANDLE_TURN_ON_PENDING_SCAN);
                        return;
                    case State.On:
                        discovered_.Clear();
                        core_.addScanner();
                        SetState(HandleState.HANDLE_SCANNING);
                        return;
                    case State.TurningOn:  // Already starting
                        SetState(HandleState.HANDLE_TURN_ON_PENDING_SCAN);
                        return;
                }
            }
        }

        /// <summary>
        /// True only if discoveredPeripheral saw the id within the last minute; for example a
        /// device seen 45 seconds ago gives true, one seen 90 seconds ago gives false.
        /// </summary>
        private bool IdentifierWasScanned( Guid identifier)
        {
            if (scanned_keys_.ContainsKey(identifier))
            {
                if (scanned_keys_[identifier] >= DateTime.UtcNow.AddMinutes(-1))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resets the handle, records the services to require, then either waits for the adapter,
        /// defers while the device is blacklisted, or starts connecting; for an adapter state other
        /// than Off, TurningOn or On the handle stays idle.
        /// </summary>
        public void connectDevice(Guid identifier, ServiceDescriptor svc1, ServiceDescriptor svc2, ServiceDescriptor svc3)
        {
            lock (this)
            {
                // bringToIdle may clear identifier_, so the new target is assigned only after it.
                bringToIdle(false);
                core_.Log("Bluetooth Handle for {0} Connect to device {1}", module_, identifier);
                svc1_ = svc1;
                svc2_ = svc2;
                svc3_ = svc3;
                identifier_ = identifier;
                switch (core_.GetBluetoothState())
                {
                    case State.Off:
                    case State.TurningOn:
                        SetState(HandleState.HANDLE_TURN_ON_PENDING_CONNECT);
                        peripheral_ = null;
                        return;
                    case State.On:
                        // A blacklisted device is retried from OnTimer on each tick until the
                        // manager drops it from the list.
                        if (core_.isOnBlackList(identifier))
                        {
                            core_.Log("{0} Deferring connect to {1} (Blacklisted)", module_, identifier);
                            SetState(HandleState.HANDLE_DEFERRED_CONNECT);
                            return;
                        }
                        core_.Log("{0} Connecting {1} Auto={2}", module_, identifier_, false);
                        peripheral_ = core_.Adapter.GetRemoteDevice(BluetoothUtility.Guid2DeviceAddress(identifier_));
                        gatt_ = new BluetoothProxy(this, peripheral_, core_.Context, core_.GetLogger());
                        // A device not seen by a scan within the last minute is looked for by
                        // scanning first; discoveredPeripheral rebuilds the proxy from the scanned
                        // device once it appears.
                        if (!IdentifierWasScanned(identifier_))
                        {
                            core_.addScanner();
                            SetState(HandleState.HANDLE_CONNECTING_SCAN);
                            return;
                        }
                        else
                        {
                            SetState(HandleState.HANDLE_CONNECTING_DIRECT);
                        }

                        return;
                }
            }
        }

        /// <summary>
        /// Ignored unless fully connected; enables notification locally, then writes the
        /// configuration descriptor through queue_, and OnDescriptorWrite reports completion and
        /// releases the queue entry.
        /// </summary>
        public void startNotifying(Guid characteristic)
        {
            lock(this)
            {
                if (state_ != HandleState.HANDLE_CONNECTED)
                {
                    return;
                }
                core_.Log("Android::BluetoothHandle.startNotifying(" + characteristic + ")");
                BluetoothGattCharacteristic gatt_char = findCharacteristic(characteristic);
                if (gatt_char != null)
                {
                    // The standard Client Characteristic Configuration descriptor that a
                    // peripheral reads to decide whether to notify or indicate.
                    UUID uuid = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");
                    gatt_.Gatt.SetCharacteristicNotification(gatt_char, true);

                    BluetoothGattDescriptor gatt_desc = gatt_char.GetDescriptor(uuid);

                    IList<byte> descriptor_value;
                    // Indication is chosen whenever the characteristic supports it, otherwise
                    // plain notification.
                    if ((gatt_char.Properties & GattProperty.Indicate) != 0)
                    {
                        descriptor_value = BluetoothGattDescriptor.EnableIndicationValue;
                    }
                    else
                    {
                        descriptor_value = BluetoothGattDescriptor.EnableNotificationValue;
                    }
                    gatt_desc.SetValue(descriptor_value.ToArray());

                    queue_.Schedule("WriteDescriptor", () =>
                    {
                        gatt_.Gatt.WriteDescriptor(gatt_desc);
                    });
                }
            }
        }

        /// <summary>
        /// Drops any scan, pending or live connection without sending failure callbacks to the
        /// delegate.
        /// </summary>
        public void resetToIdle()
        {
            lock(this)
            {
                core_.Log("Android::BluetoothHandle.resetToIdle()");
                bringToIdle(false);
            }
        }

        /// <summary>
        /// Silently ignored unless connected; the result arrives through OnCharacteristicRead as
        /// dataReceived.
        /// </summary>
        public void readCharacteristic(Guid characteristic)
        {
            lock(this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    queue_.Schedule("ReadCharacteristic", () => {
                        // The operation may run after the link has dropped, so state is checked
                        // again when it runs.
                        if (state_ != HandleState.HANDLE_CONNECTED)
                        {
                            return;
                        }
                        BluetoothGattCharacteristic gatt_char = findCharacteristic(characteristic);
                        if (gatt_char != null)
                        {
                            gatt_.Gatt.ReadCharacteristic(gatt_char);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Silently ignored unless connected; the completion arrives through OnCharacteristicWrite
        /// as dataSent.
        /// </summary>
        public void writeCharacteristic(Guid characteristic, byte[] data)
        {
            lock(this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    queue_.Schedule("WriteCharacteristic", () =>
                    {
                        if (state_ != HandleState.HANDLE_CONNECTED)
                        {
                            return;
                        }
                        BluetoothGattCharacteristic gatt_char = findCharacteristic(characteristic);
                        if (gatt_char != null)
                        {
                            // Uses write-without-response whenever the characteristic supports it,
                            // otherwise an acknowledged write.
                            if ((gatt_char.Properties & GattProperty.WriteNoResponse) != 0)
                            {
                                gatt_char.WriteType = GattWriteType.NoResponse;
                            }
                            else
                            {
                                gatt_char.WriteType = GattWriteType.Default;
                            }
                            gatt_char.SetValue(data);
                            gatt_.Gatt.WriteCharacteristic(gatt_char);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Returns Guid.Empty in every state except connected, even while a connection is in
        /// progress.
        /// </summary>
        public Guid getConnectedDevice()
        {
            lock(this)
            {
                core_.Log("Android::BluetoothHandle.getConnectedDevice()");
                Guid result = Guid.Empty;
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    if (peripheral_ != null)
                    {
                        result = BluetoothUtility.DeviceAddress2Guid(peripheral_.Address);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Expected to be called periodically; drives the analysis delay, the analysis timeout and
        /// the retry of blacklist-deferred connects. For example, after a link comes up with
        /// event_timer_ = 1, the next tick starts discovery and sets the timer to 40, and 40 more
        /// ticks without OnServicesDiscovered end the attempt with deviceNotConnected.
        /// </summary>
        public void OnTimer()
        {
            lock (this)
            {
                if (state_ == HandleState.HANDLE_ANALYSING_WAIT)
                {
                    if (event_timer_ > 0)
                    {
                        event_timer_--;
                        if (event_timer_ == 0)
                        {
                            core_.Log("{0} Starting Analysis", module_);
                            SetState(HandleState.HANDLE_ANALYSING);
                            event_timer_ = ANALYSIS_TIMEOUT;
                            queue_.Schedule("DiscoverServices", () =>
                            {
                                if (gatt_ != null)
                                {
                                    gatt_.Gatt.DiscoverServices();
                                }
                            });
                        }
                    }
                    return;
                }

                if (state_ == HandleState.HANDLE_ANALYSING)
                {
                    if (event_timer_ > 0)
                    {
                        event_timer_--;
                        if (event_timer_ == 0)
                        {
                            core_.Log("{0} Analysis timeout", module_);
                            bringToIdle(true);
                        }
                    }
                    return;
                }
                // Retried on each tick; once the manager no longer lists the device, this follows
                // the same direct or scan-first choice as connectDevice.
                if (state_ == HandleState.HANDLE_DEFERRED_CONNECT)
                {
                    if (core_.isOnBlackList(identifier_)) return;
                    peripheral_ = core_.Adapter.GetRemoteDevice(BluetoothUtility.Guid2DeviceAddress(identifier_));
                    gatt_ = new BluetoothProxy(this, peripheral_, core_.Context, core_.GetLogger());
                    if (!IdentifierWasScanned(identifier_))
                    {
                        core_.addScanner();
                        SetState(HandleState.HANDLE_CONNECTING_SCAN);
                        return;
                    }
                    else
                    {
                        SetState(HandleState.HANDLE_CONNECTING_DIRECT);
                    }
                }
            }
        }

        /// <summary>
        /// Both conversions go through the canonical hyphenated text form that Java UUID and .NET
        /// Guid both print and parse.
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
        /// Returns a map only if the service offers every characteristic the descriptor lists; for
        /// example, if A and B are required and the service has A and C, B stays in needed and null
        /// is returned.
        /// </summary>
        private Dictionary<Guid, BluetoothGattCharacteristic> getServiceMap(ServiceDescriptor svc, BluetoothGattService service)
        {
            Dictionary<Guid, BluetoothGattCharacteristic> result = new Dictionary<Guid, BluetoothGattCharacteristic>();
            List<Guid> needed = new List<Guid>(svc.Characteristics);
            foreach (BluetoothGattCharacteristic gatt_char in service.Characteristics)
            {
                Guid char_id = UUID2Guid(gatt_char.Uuid);
                if (needed.Contains(char_id))
                {
                    result.Add(char_id, gatt_char);
                    // Removing the id after its first match means that, when the descriptor lists
                    // an id once, a later characteristic with the same UUID is skipped rather than
                    // added twice.
                    needed.Remove(char_id);
                }
            }
            if (needed.Count == 0)
            {
                core_.Log("{0} Found all characteristics for service {1}", module_, svc.Service);
                return result;
            }
            core_.Log("Missing characteristics {0} for service {1} for {2}", needed, svc.Service, module_);
            return null;
        }

        /// <summary>
        /// Acts only during analysis; it succeeds when the first service was found complete and
        /// each non-null optional service was found complete too, otherwise the attempt is torn
        /// down with an error.
        /// </summary>
        public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
        {
            lock(this)
            {
                if (state_ == HandleState.HANDLE_ANALYSING)
                {
                    // Cleared first so that a service absent from the result leaves its map null
                    // and fails the check below.
                    svc1map_ = null;
                    svc2map_ = null;
                    svc3map_ = null;
                    foreach (BluetoothGattService svc in gatt.Services)
                    {
                        Guid svcId = UUID2Guid(svc.Uuid);
                        if (svc1_.Service.Equals(svcId))
                        {
                            core_.Log("Found Service 2 {0}", svcId);
                            svc1map_ = getServiceMap(svc1_, svc);
                        }
                        if (svc2_ != null)
                        {
                            if (svc2_.Service.Equals(svcId))
                            {
                                core_.Log("Found Service 2 {0}", svcId);
                                svc2map_ = getServiceMap(svc2_, svc);
                            }
                        }

                        if (svc3_ != null)
                        {
                            if (svc3_.Service.Equals(svcId))
                            {
                                core_.Log("Found Service 3 {0}", svcId);
                                svc3map_ = getServiceMap(svc3_, svc);
                            }
                        }
                    }


                    if ((svc1map_ != null) && ((svc2map_ != null) || svc2_ == null) && ((svc3map_ != null) || svc3_ == null))
                    {
                        SetState(HandleState.HANDLE_CONNECTED);
                        visitUser((obj) => { obj.deviceConnected(); });
                    }
                    else
                    {
                        bringToIdle(true);
                    }
                    // Releases the DiscoverServices entry scheduled by OnTimer.
                    queue_.Service("DiscoverServices");
                }
            }
        }

        /// <summary>
        /// Connecting and Disconnecting are transient and ignored; only settled Connected or
        /// disconnected states move the handle.
        /// </summary>
        public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
        {
            lock(this)
            {
                bool isConnected = newState == ProfileState.Connected;

                core_.Log("Connection State {0} {1} connected={2}", identifier_, newState, isConnected);

                if ((newState == ProfileState.Connecting) || (newState == ProfileState.Disconnecting))
                {
                    return;
                }
                if (!isConnected)
                {
                    // A drop during analysis or once connected ends the attempt with a delegate
                    // callback and a blacklist entry via bringToIdle.
                    if (   (state_ == HandleState.HANDLE_ANALYSING)
                        || (state_ == HandleState.HANDLE_ANALYSING_WAIT)
                        || (state_ == HandleState.HANDLE_CONNECTING_DIRECT)
                        || state_ == HandleState.HANDLE_CONNECTED)
                    {
                        core_.Log("Bluetooth Handle {0} disconnected {1}", module_, identifier_);
                        bringToIdle(true);
                        return;
                    }

                    // In scan-first mode a failed initial attempt is not an error; the proxy is
                    // closed and the scan keeps running until discoveredPeripheral sees the
                    // device.
                    if (state_ == HandleState.HANDLE_CONNECTING_SCAN)
                    {
                        core_.Log("Bluetooth Handle {0} initial connection failed {1}", module_, identifier_);
                        gatt_.Close();
                        gatt_ = null;
                        return;
                    }
                }
                else
                {
                    // The link is up, but service discovery waits ANALYSIS_DELAY ticks of OnTimer.
                    if (state_ == HandleState.HANDLE_CONNECTING_DIRECT)
                    {
                        SetState(HandleState.HANDLE_ANALYSING_WAIT);
                        event_timer_ = ANALYSIS_DELAY;
                        return;
                    }
                    if (state_ == HandleState.HANDLE_CONNECTING_SCAN)
                    {
                        // The scan was only needed to find this device, so it is released once the
                        // link is up.
                        core_.removeScanner();
                        SetState(HandleState.HANDLE_ANALYSING_WAIT);
                        event_timer_ = ANALYSIS_DELAY;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Releases a ReadDescriptor queue entry; only while connected, since the queue was flushed
        /// on teardown.
        /// </summary>
        public override void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
            lock(this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    queue_.Service("ReadDescriptor");
                }
            }
        }

        /// <summary>
        /// Notifies the delegate that notifications for this characteristic are configured and
        /// releases the entry scheduled by startNotifying.
        /// </summary>
        public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
            lock (this)
            {
                core_.Log("Destriptor write completed for {0} - {1}", UUID2Guid(descriptor.Characteristic.Uuid), status);
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    Guid characteristic = UUID2Guid(descriptor.Characteristic.Uuid);
                    visitUser((obj) => { obj.descriptorWriteCompleted(characteristic); });
                    queue_.Service("WriteDescriptor");
                }
            }
        }

        /// <summary>
        /// The value is copied out under the lock and delivered to the delegate as dataReceived,
        /// then the next queued operation may proceed.
        /// </summary>
        public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            lock(this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    Guid characteristic_guid = UUID2Guid(characteristic.Uuid);
                    byte[] value = characteristic.GetValue();
                    visitUser((obj) => { obj.dataReceived(characteristic_guid, value); });
                    queue_.Service("ReadCharacteristic");
                }
            }
        }

        public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            lock(this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    Guid characteristic_guid = UUID2Guid(characteristic.Uuid);
                    visitUser((obj) => { obj.dataSent(characteristic_guid); });
                    queue_.Service("WriteCharacteristic");
                }
            }
        }

        /// <summary>
        /// Releases a ReliableWrite queue entry while connected.
        /// </summary>
        public override void OnReliableWriteCompleted(BluetoothGatt gatt, GattStatus status)
        {
            lock (this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    queue_.Service("ReliableWrite");
                }
            }
        }

        /// <summary>
        /// Notifications are not queued operations, so unlike the read path nothing is released on
        /// queue_.
        /// </summary>
        public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
            lock(this)
            {
                if (state_ == HandleState.HANDLE_CONNECTED)
                {
                    Guid characteristic_guid = UUID2Guid(characteristic.Uuid);
                    byte[] value = characteristic.GetValue();
                    visitUser((obj) => { obj.dataReceived(characteristic_guid, value); });
                    return;
                }
            }
        }

        /// <summary>
        /// Called with scan results; every result records a last-seen time, while only scanning and
        /// scan-first connecting use the result further.
        /// </summary>
        public void discoveredPeripheral(BluetoothDevice device, Guid[] services, byte[] mfg)
        {
            lock(this)
            {
                Guid identifier = BluetoothUtility.DeviceAddress2Guid(device.Address);
                scanned_keys_[identifier] = DateTime.UtcNow;
                if (state_ == HandleState.HANDLE_SCANNING)
                {
                    string name = device.Name ?? "";

                    core_.Log("DiscoveredPeripheral: {0} {1}", identifier, name);
                    if (state_ != HandleState.HANDLE_SCANNING)
                    {
                        return;
                    }

                    // Reported to the delegate once per id and manufacturer-data pair within a
                    // scan.
                    DiscoveryKey key = new DiscoveryKey() {Name = identifier, Mfg =  mfg };
                    if (discovered_.Contains(key))
                    {
                        return;
                    }
                    discovered_.Add(key);
                    visitUser((obj) => { obj.deviceDiscovered(identifier, name, services, mfg, 0); });
                    return;
                }
                // The target has appeared, so scanning stops and a fresh proxy built from the
                // scanned device replaces any earlier one before connecting directly.
                if (state_ == HandleState.HANDLE_CONNECTING_SCAN)
                {
                    if (identifier.Equals(identifier_))
                    {
                        core_.removeScanner();
                        if (gatt_ != null)
                        {
                            gatt_.Close();
                            gatt_ = null;
                        }

                        peripheral_ = core_.Adapter.GetRemoteDevice(device.Address);
                        gatt_ = new BluetoothProxy(this, peripheral_, core_.Context, core_.GetLogger());
                        SetState(HandleState.HANDLE_CONNECTING_DIRECT);
                    }
                }
            }
        }

        /// <summary>
        /// Disconnected, Off and both transitional states all count as unavailable, and Connected
        /// or On as available; other values are ignored.
        /// </summary>
        public void OnBTStateChange(Android.Bluetooth.State old_state, Android.Bluetooth.State new_state)
        {
            lock(this)
            {
                core_.Log("Bluetooth Handle State now {0}->{1}", old_state, new_state);

                switch (new_state)
                {
                    case Android.Bluetooth.State.Disconnected:
                    case Android.Bluetooth.State.Off:
                        bluetoothNotAvailable();
                        break;

                    case Android.Bluetooth.State.Connected:
                    case Android.Bluetooth.State.On:
                        bluetoothAvailable();
                        break;

                    case Android.Bluetooth.State.TurningOn:
                    case Android.Bluetooth.State.TurningOff:
                        bluetoothNotAvailable();
                        break;
                }
            }
        }

        /// <summary>
        /// Every transition goes through here so each one is logged with the module name.
        /// </summary>
        private void SetState(HandleState new_state)
        {
            core_.Log("Bluetooth Handle for {0} state {1} -> {2}", module_, state_, new_state);
            state_ = new_state;
        }

        /// <summary>
        /// Only a connected handle reacts: it keeps the link but drops the characteristic maps and
        /// reruns service discovery after ANALYSIS_DELAY ticks; any other state is left unchanged.
        /// </summary>
        public void reInitialise()
        {
            lock(this)
            {
                switch (state_)
                {
                    case HandleState.HANDLE_CONNECTED:
                        svc1map_ = null;
                        svc2map_ = null;
                        svc3map_ = null;
                        SetState(HandleState.HANDLE_ANALYSING_WAIT);
                        event_timer_ = ANALYSIS_DELAY;
                        break;
                    case HandleState.HANDLE_IDLE:
                        break;
                    case HandleState.HANDLE_TURN_ON_PENDING_SCAN:
                        break;
                    case HandleState.HANDLE_TURN_ON_PENDING_CONNECT:
                        break;
                    case HandleState.HANDLE_DEFERRED_CONNECT:
                        break;
                    case HandleState.HANDLE_SCANNING:
                        break;
                    case HandleState.HANDLE_CONNECTING_DIRECT:
                        break;
                    case HandleState.HANDLE_CONNECTING_SCAN:
                        break;
                    case HandleState.HANDLE_ANALYSING_WAIT:
                        break;
                    case HandleState.HANDLE_ANALYSING:
                        break;
                }
            }
        }

        /// <summary>
        /// Moves to idle before cleanup so queued lambdas and callbacks that run afterwards see
        /// idle. signal_error chooses whether the delegate hears deviceDisconnected (was
        /// connected), deviceNotConnected (was connecting or analysing), or discoveryFailed (was
        /// scanning).
        /// </summary>
        private void bringToIdle(bool signal_error)
        {
            HandleState old_state = state_;
            SetState(HandleState.HANDLE_IDLE);
            queue_.Flush();
            discovered_.Clear();
            switch (old_state)
            {
                case HandleState.HANDLE_CONNECTING_DIRECT:
                case HandleState.HANDLE_CONNECTING_SCAN:
                case HandleState.HANDLE_ANALYSING_WAIT:
                case HandleState.HANDLE_ANALYSING:
                case HandleState.HANDLE_CONNECTED:
                    // Every end of a connection attempt or link blacklists the device, so an
                    // immediate connectDevice to it is deferred.
                    core_.Blacklist(identifier_, BLACKLIST_TIME);
                    if (peripheral_ != null)
                    {
                        // If Close throws, the exception is logged and peripheral_ and identifier_
                        // keep their values.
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
                    // Balances the addScanner made when entering scan-first connecting.
                    if (old_state == HandleState.HANDLE_CONNECTING_SCAN)
                    {
                        core_.removeScanner();
                    }

                    if (signal_error)
                    {
                        if (old_state == HandleState.HANDLE_CONNECTED)
                        {
                            visitUser((obj) => { obj.deviceDisconnected(); });
                        }
                        else
                        {
                            visitUser((obj) => { obj.deviceNotConnected(); });
                        }
                    }
                    
                    break;
                // Balances the addScanner made when the scan started.
                case HandleState.HANDLE_SCANNING:
                    core_.removeScanner();
                    if (signal_error)
                    {
                        visitUser((obj) => { obj.discoveryFailed(); });
                    }
                    break;
                // Nothing was opened yet, so only the pending target is forgotten.
                case HandleState.HANDLE_TURN_ON_PENDING_CONNECT:
                case HandleState.HANDLE_DEFERRED_CONNECT:
                    peripheral_ = null;
                    identifier_ = Guid.Empty;
                    if (signal_error)
                    {
                        visitUser((obj) => { obj.deviceNotConnected(); });
                    }
                    break;
                case HandleState.HANDLE_TURN_ON_PENDING_SCAN:
                    if (signal_error)
                    {
                        visitUser((obj) => { obj.discoveryFailed(); });
                    }
                    break;
                case HandleState.HANDLE_IDLE:
                    break;
            }
        }

        /// <summary>
        /// Searches the first, second and third service maps in that order and returns the first
        /// match, or null if no map has the id.
        /// </summary>
        private BluetoothGattCharacteristic findCharacteristic(Guid uuid)
        {
            if (svc1_ != null)
            {
                if (svc1map_.ContainsKey(uuid))
                {
                    return svc1map_[uuid];
                }
            }
            if (svc2_ != null)
            {
                if (svc2map_.ContainsKey(uuid))
                {
                    return svc2map_[uuid];
                }
            }
            if (svc3_ != null)
            {
                if (svc3map_.ContainsKey(uuid))
                {
                    return svc3map_[uuid];
                }
            }
            return null;
        }

        /// <summary>
        /// Resumes only work that was waiting for the adapter; connecting here follows the same
        /// direct or scan-first choice as connectDevice, and all other states are left as they are.
        /// </summary>
        private void bluetoothAvailable()
        {
            core_.Log("Bluetooth Handle {0} is ready", module_);
            switch (state_)
            {
                case HandleState.HANDLE_IDLE:
                    break;
                case HandleState.HANDLE_TURN_ON_PENDING_SCAN:
                    discovered_.Clear();
                    core_.addScanner();
                    SetState(HandleState.HANDLE_SCANNING);
                    break;
                case HandleState.HANDLE_TURN_ON_PENDING_CONNECT:
                    peripheral_ = core_.Adapter.GetRemoteDevice(BluetoothUtility.Guid2DeviceAddress(identifier_));
                    gatt_ = new BluetoothProxy(this, peripheral_, core_.Context, core_.GetLogger());
                    if (!IdentifierWasScanned(identifier_))
                    {
                        core_.addScanner();
                        SetState(HandleState.HANDLE_CONNECTING_SCAN);
                        return;
                    }
                    else
                    {
                        SetState(HandleState.HANDLE_CONNECTING_DIRECT);
                    }

                    break;
                case HandleState.HANDLE_DEFERRED_CONNECT:
                    break;
                case HandleState.HANDLE_SCANNING:
                    break;
                case HandleState.HANDLE_CONNECTING_DIRECT:
                    break;
                case HandleState.HANDLE_CONNECTING_SCAN:
                    break;
                case HandleState.HANDLE_ANALYSING_WAIT:
                    break;
                case HandleState.HANDLE_ANALYSING:
                    break;
                case HandleState.HANDLE_CONNECTED:
                    break;
            }
        }

        /// <summary>
        /// Scans and connection attempts are parked to resume when the adapter comes back, while
        /// analysing or connected links are torn down with an error to the delegate.
        /// </summary>
        private void bluetoothNotAvailable()
        {
            core_.Log("Bluetooth Handle {0} is not available", module_);
            switch (state_)
            {
                case HandleState.HANDLE_IDLE:
                    break;
                case HandleState.HANDLE_TURN_ON_PENDING_SCAN:
                    break;
                case HandleState.HANDLE_TURN_ON_PENDING_CONNECT:
                    break;
                case HandleState.HANDLE_DEFERRED_CONNECT:
                    break;
                case HandleState.HANDLE_SCANNING:
                    bringToIdle(false);
                    SetState(HandleState.HANDLE_TURN_ON_PENDING_SCAN);
                    break;
                case HandleState.HANDLE_CONNECTING_DIRECT:
                case HandleState.HANDLE_CONNECTING_SCAN:
                    // bringToIdle may clear identifier_, so it is saved and restored to let
                    // bluetoothAvailable reconnect to the same device.
                    Guid pending_identifier = identifier_;
                    bringToIdle(false);
                    identifier_ = pending_identifier;
                    SetState(HandleState.HANDLE_TURN_ON_PENDING_CONNECT);
                    break;
                case HandleState.HANDLE_ANALYSING_WAIT:
                case HandleState.HANDLE_ANALYSING:
                case HandleState.HANDLE_CONNECTED:
                    bringToIdle(true);
                    break;
            }
        }

        public bool notAuthorized()
        {
            return !core_.HasBlutoothPermission();
        }

        /// <summary>
        /// Only Off counts; a turning-on or turning-off adapter reports false.
        /// </summary>
        public bool notPowered()
        {
            return core_.GetBluetoothState() == Android.Bluetooth.State.Off;
        }

        public bool locationRequiredAndNotEnabled()
        {
            return core_.locationRequiredAndNotEnabled();
        }
    }
}
