/*
 * Drives Android Bluetooth LE scanning and GATT connections for a set of client handles. A factory
 * picks BluetoothFake, BluetoothApi18 or BluetoothApi23 from the OS version and whether an adapter
 * exists. Both real subclasses run a scan duty cycle off a one-second Handler timer started by
 * Init, scanning while at least one scanner is registered. Scan results, adapter state broadcasts
 * and timer ticks fan out to every open BluetoothHandle through a JobQueue keyed by handle, under
 * a lock on the manager. The manager also keeps a timed blacklist of device Guids and counts down
 * a lockout before telling the interlock that Bluetooth is inactive; BluetoothProxy forwards GATT
 * callbacks to its handle until closed, then finishes closing the Gatt itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Bluetooth;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Locations;

namespace SelviTro.Droid
{
    /// <summary>
    /// Scanner for pre-M devices using the adapter's StartLeScan/StopLeScan, duty-cycled by
    /// OnTimer.
    /// </summary>
    public class BluetoothApi18 : BluetoothManager
    {
        /// <summary>
        /// Length of one scan cycle in timer ticks; with the base class's one-second timer, one
        /// cycle is about 30 seconds.
        /// </summary>
        const int SCAN_CYCLE = 30;
        /// <summary>
        /// Tick within the cycle at which scanning stops, so a scan runs from tick 0 to 27 and
        /// pauses for ticks 28 and 29 of every 30.
        /// </summary>
        const int SCAN_ON = 28;
        /// <summary>
        /// Number of registered scan users; OnTimer only drives scanning while this is above zero.
        /// </summary>
        int _scanners;
        /// <summary>
        /// Tick counter for the duty cycle, taken modulo SCAN_CYCLE; it only advances while there
        /// are scanners.
        /// </summary>
        int _scancounter;
        bool _scanning;
        ScanCallback _scancallback;

        public BluetoothApi18(Context context, BluetoothAdapter adapter,IThread thread, ILogger logger, IBluetoothInterlock interlock) : base(context, adapter,thread, logger, interlock)
        {
            // The callback keeps this manager and routes each advertisement into the shared
            // OnLeScan fan-out.
            _scancallback = new ScanCallback(this);
            _scanners = 0;
            _scancounter = 0;
            _scanning = false;
            // Init runs last so the first timer tick only fires after all fields are set.
            Init();
        }

        /// <summary>
        /// If a scan is running for other users, it is stopped and the counter set to 29: the next
        /// tick only increments it to 30, and the tick after that sees 30 % 30 == 0 and starts a
        /// fresh scan. For the first scanner the counter resets to 0, so the very next tick starts
        /// scanning. If scanners exist but the cycle is in its pause, the counter is left alone.
        /// </summary>
        public override void addScanner()
        {
            if (_scanners > 0) {
                if (_scanning) {
                    stopScanning();
                    _scancounter = SCAN_CYCLE-1;
                }
            }
            else
            {
                _scancounter = 0;
            }
            _scanners++;
        }
 
        /// <summary>
        /// Decrements without going below zero, so extra calls are harmless; scanning stops only
        /// when the last user leaves.
        /// </summary>
        public override void removeScanner()
        {
            if (_scanners > 0)
                _scanners--;
            if (_scanners == 0)
                stopScanning();
        }

        /// <summary>
        /// The _scanning guard makes repeated calls no-ops, so StartLeScan is never issued twice
        /// for one cycle.
        /// </summary>
        private void startScanning()
        {
            if (!_scanning)
            {
                _scanning = true;
                Log("Starting scan");
                Adapter.StartLeScan(_scancallback);
            }
        }

        private void stopScanning()
        {
            // The flag is cleared before calling StopLeScan, so even if that call throws, the
            // manager treats scanning as stopped and only logs the exception.
            if (_scanning)
            {
                _scanning = false;
                Log("stopping scan");
                try {
                    Adapter.StopLeScan(_scancallback);
                } catch(Exception ex)
                {
                    Log("Stopping scan: {0}", ex.Message);
                }

            }
        }

        /// <summary>
        /// Implements the legacy LE scan callback; it derives from Java.Lang.Object so the Android
        /// runtime can call into it.
        /// </summary>
        class ScanCallback : Java.Lang.Object, BluetoothAdapter.ILeScanCallback
        {
            BluetoothManager _manager;

            public ScanCallback(BluetoothManager manager)
            {
                _manager = manager;
            }

            public void OnLeScan(BluetoothDevice bleDevice, int rssi, byte[] scanRecord)
            {
                _manager.OnLeScan(bleDevice, rssi, scanRecord);
            }
        }

        /// <summary>
        /// Forces scanning off and forgets every scanner registration; closeHandle calls it when
        /// the last handle, a lockout one, is closed.
        /// </summary>
        protected override void killScanning()
        {
            stopScanning();
            _scanners = 0;
        }

        /// <summary>
        /// Base work (blacklist ageing, handle ticks, lockout countdown) runs first, then the duty
        /// cycle: counter 0 starts a scan, 28 stops it, 30 starts the next one.
        /// </summary>
        protected override void OnTimer()
        {
            base.OnTimer();
            if (_scanners > 0)
            {
                if (_scancounter % SCAN_CYCLE == 0)
                    startScanning();
                if (_scancounter % SCAN_CYCLE == SCAN_ON)
                    stopScanning();
                _scancounter++;
            }
        }
    }

    /// <summary>
    /// Same duty cycle and scanner counting as BluetoothApi18, but through BluetoothLeScanner; the
    /// factory uses it on Android M and later.
    /// </summary>
    public class BluetoothApi23 : BluetoothManager
    {
        const int SCAN_CYCLE = 30;
        const int SCAN_ON = 28;
        int _scanners;
        int _scancounter;
        bool _scanning;
        MyScanCallback _scancallback;
        Android.Bluetooth.LE.BluetoothLeScanner _scanner;

        public BluetoothApi23(Context context, BluetoothAdapter adapter,IThread thread, ILogger logger, IBluetoothInterlock interlock) : base(context, adapter, thread,logger, interlock)
        {
            // With no adapter the constructor returns before Init, so no timer ever runs and the
            // scan fields stay unset.
            if (Adapter == null)
                return;
            _scancallback = new MyScanCallback(this);
            // The scanner object may be null at this point; startScanning fetches it again before
            // each scan.
            _scanner = Adapter.BluetoothLeScanner;
            _scanners = 0;
            _scancounter = 0;
            _scanning = false ;
            Init();
        }

        public override void addScanner()
        {
            if (_scanners > 0)
            {
                if (_scanning)
                {
                    stopScanning();
                    _scancounter = SCAN_CYCLE - 1;
                }
            }
            else
            {
                _scancounter = 0;
            }
            _scanners++;
        }

        public override void removeScanner()
        {
            if (_scanners > 0)
                _scanners--;
            if (_scanners == 0)
                stopScanning();
        }

        private void startScanning()
        {
            if (!_scanning)
            {
                // If no scanner can be obtained, the method logs and returns with _scanning still
                // false, so the next cycle-start tick tries again.
                if (_scanner == null)
                {
                    _scanner = Adapter.BluetoothLeScanner;
                    if (_scanner == null)
                    {
                        Log("No Scanner");
                        return;
                    }
                }
                _scanning = true;
                Log("Starting scan");
                _scanner.StartScan(_scancallback);
            }
        }

        private void stopScanning()
        {
            if (_scanning)
            {
                // Cleared before StopScan so a throwing stop still leaves the manager in the
                // stopped state, with the error only logged.
                _scanning = false;
                Log("stopping scan");
                try
                {
                    _scanner.StopScan(_scancallback);
                }
                catch (Exception ex)
                {
                    Log("Stopping scan: {0}", ex.Message);
                }

            }
        }

        /// <summary>
        /// Adapts scan results from the LE scanner API to the byte-array shape that OnLeScan takes.
        /// </summary>
        class MyScanCallback : Android.Bluetooth.LE.ScanCallback
        {
            BluetoothManager _manager;

            public MyScanCallback(BluetoothManager manager)
            {
                _manager = manager;
            }

            public override void OnScanResult(Android.Bluetooth.LE.ScanCallbackType callbackType, Android.Bluetooth.LE.ScanResult result)
            {
                // MatchLost results are skipped; any other callback type goes on with the device,
                // RSSI and the raw advertisement bytes.
                if (callbackType != Android.Bluetooth.LE.ScanCallbackType.MatchLost)
                {                   
                    _manager.OnLeScan(result.Device, result.Rssi, result.ScanRecord.GetBytes());
                }
            }
        }

        protected override void killScanning()
        {
            stopScanning();
            _scanners = 0;
        }

        protected override void OnTimer()
        {
            base.OnTimer();
            if (_scanners > 0)
            {
                if (_scancounter % SCAN_CYCLE == 0)
                    startScanning();
                if (_scancounter % SCAN_CYCLE == SCAN_ON)
                    stopScanning();
                _scancounter++;
            }
        }
    }

    /// <summary>
    /// Receives adapter state broadcasts, registered by the BluetoothManager constructor, and
    /// passes the old and new states on.
    /// </summary>
    public class StatusReceiver : BroadcastReceiver
    {
        BluetoothManager base_;

        public StatusReceiver(BluetoothManager b)
        {
            base_ = b;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == BluetoothAdapter.ActionStateChanged)
            {              
                // A missing extra gives -1, which is still cast to State and passed on.
                var old_state = intent.GetIntExtra(BluetoothAdapter.ExtraPreviousState, -1);
                var new_state = intent.GetIntExtra(BluetoothAdapter.ExtraState, -1);
                base_.BluetoothStatus((State)old_state, (State)new_state);
            }
        }
    }

    /// <summary>
    /// Shared base for the scanner variants; a subclass must call Init from its constructor to
    /// start the timer that drives ticks, blacklist ageing and lockout.
    /// </summary>
    public abstract class BluetoothManager : IBluetoothManager
    {
        public Context Context { get; private set; }
        public BluetoothAdapter Adapter { get; private set; }
        /// <summary>
        /// Handler and the self-reposting action that together form the one-second tick.
        /// </summary>
        Handler timer_;
        Action timer_handler_;
        List<BluetoothHandle> handles_ = new List<BluetoothHandle>();
        /// <summary>
        /// Maps a device Guid to the time its blacklisting expires; AgeBlacklist replaces the whole
        /// dictionary on each tick.
        /// </summary>
        private Dictionary<Guid, DateTime> blacklist_ = new Dictionary<Guid, DateTime>();
        StatusReceiver status_;
        ILogger logger_;
        IThread thread_;
        IBluetoothInterlock interlock_;
        /// <summary>
        /// Ticks left before the interlock is told Bluetooth is no longer active; set to 10 when
        /// the first lockout handle opens or the last handle, a lockout one, closes.
        /// </summary>
        int lockout_count_;
        /// <summary>
        /// Coarse location is the runtime permission checked and requested for scanning.
        /// </summary>
        const string bluetooth_permission = global::Android.Manifest.Permission.AccessCoarseLocation;
        /// <summary>
        /// Jobs are queued per handle so closeHandle can flush the work pending for a closed
        /// handle.
        /// </summary>
        JobQueue dispatch_queue_;

        public abstract void addScanner();
        public abstract void removeScanner();
        protected abstract void killScanning();

        protected BluetoothManager(Context context, BluetoothAdapter adapter, IThread thread, ILogger logger, IBluetoothInterlock interlock)
        {
            status_ = new StatusReceiver(this);
            logger_ = logger;
            thread_ = thread;
            interlock_ = interlock;
            lockout_count_ = 0;
            Adapter = adapter;
            Context = context;
            dispatch_queue_ = new JobQueue(thread_, logger_, "Bluetooth Manager");
            // From here on every adapter state change reaches BluetoothStatus through the
            // receiver.
            Context.RegisterReceiver(status_, new IntentFilter(BluetoothAdapter.ActionStateChanged));
        }

        /// <summary>
        /// Requires API 18 (JellyBeanMr2) and an obtainable adapter; the same two checks gate the
        /// factory below.
        /// </summary>
        public static bool bluetoothSupported(Context context)
        {
            if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr2)
                return false;
            var adapter = GetAdapter(context);
            if (adapter == null)
                return false;
            return true;
        }

        public static IBluetoothManager CreateBluetooth(Context context,IThread thread, ILogger logger, IBluetoothInterlock interlock)
        {
            if(Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr2)
                return new BluetoothFake();
            var adapter = GetAdapter(context);
            if (adapter == null)
                return new BluetoothFake();
            // Android M and later take the BluetoothLeScanner path; API 18 to 22 use the legacy
            // adapter scan.
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                return new BluetoothApi23(context, adapter,thread, logger, interlock);
            }
            else
            {
                return new BluetoothApi18(context, adapter,thread, logger, interlock);
            }
        }

        public bool HasBlutoothPermission()
        {
            // Before Android M there are no runtime permissions, so the install-time grant counts
            // as held.
            if ((int)Android.OS.Build.VERSION.SdkInt < (int)BuildVersionCodes.M)
                return true;
            if (Context.CheckSelfPermission(bluetooth_permission) == Permission.Granted)
                return true;
            return false;
        }

        /// <summary>
        /// The request goes through the interlock and is not awaited, so the method returns before
        /// any answer.
        /// </summary>
        public void RequestBluetoothPermission()
        {
            if (HasBlutoothPermission())
                return;
            interlock_.requestBluetoothPermission(bluetooth_permission);
        }

        public ILogger GetLogger()
        {
            return logger_;
        }
        public IThread GetThread()
        {
            return thread_;
        }

        public bool isBluetoothSupported()
        {
            return bluetoothSupported(Context);
        }
        
        /// <summary>
        /// Any exception while looking up the system service is swallowed and treated like a
        /// missing adapter, returning null.
        /// </summary>
        private static BluetoothAdapter GetAdapter(Context context)
        {
            try
            {
                Android.Bluetooth.BluetoothManager mgr = (Android.Bluetooth.BluetoothManager)context.GetSystemService(Context.BluetoothService);
                if (mgr != null)
                {
                    var adapter = mgr.Adapter;
                    if (adapter != null)
                        return adapter;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public void Log(string msg, params object[] args)
        {
            logger_.Log(msg, args);
        }

        /// <summary>
        /// Uses new Handler(), which binds to the calling thread's looper, so Init must run on a
        /// looper thread. The action re-posts itself after each OnTimer, so ticks are one second
        /// apart measured from the end of the previous tick's work.
        /// </summary>
        protected void Init()
        {
            timer_ = new Handler();
            timer_handler_ = () =>
            {
                OnTimer();
                if (timer_handler_ != null && timer_ != null)
                    timer_.PostDelayed(timer_handler_, 1000);
            };
            timer_.PostDelayed(timer_handler_, 1000);
        }

        public Android.Bluetooth.State GetBluetoothState()
        {
            if(Adapter != null)
                return Adapter.State;
            return global::Android.Bluetooth.State.Off;
        }

        /// <summary>
        /// Queues one job per open handle; jobs run on the dispatch queue, not on the broadcast
        /// thread.
        /// </summary>
        public void BluetoothStatus(State old_state, State new_state)
        {
            lock (this)
            {
                foreach (var h in handles_)
                    dispatch_queue_.Enqueue(() => h.OnBTStateChange(old_state, new_state),h);
            }
        }

        /// <summary>
        /// The advertisement is decoded once, outside the lock, and the same arrays are shared by
        /// every handle's job.
        /// </summary>
        public void OnLeScan(BluetoothDevice bleDevice, int rssi, byte[] scanRecord)
        {
            Guid[] services = BluetoothUtility.DecodeAdvertisementGuids(scanRecord);
            byte[] mfg = BluetoothUtility.DecodeAdvertisementData(scanRecord);
            lock (this)
            {
                foreach (var h in handles_)
                    dispatch_queue_.Enqueue(() => h.discoveredPeripheral(bleDevice, services,mfg), h);
            }

        }

        /// <summary>
        /// The timeout is in seconds; a device already listed keeps its old expiry and is not
        /// extended.
        /// </summary>
        public void Blacklist(Guid device, int timeout)
        {
            lock (this)
            {
                if (blacklist_.ContainsKey(device) == false)
                    blacklist_.Add(device, DateTime.Now.AddSeconds(timeout));
            }
        }

        /// <summary>
        /// Expired entries still count until the next tick's AgeBlacklist removes them, so a device
        /// can stay listed up to about a second past its expiry.
        /// </summary>
        public bool isOnBlackList(Guid device)
        {
            lock (this)
            {
                return blacklist_.ContainsKey(device);
            }
        }

        /// <summary>
        /// Called only from OnTimer under the lock. Keeps entries whose expiry is now or later:
        /// listed at 10:00:00 with timeout 5, the entry expires at 10:00:05 and the tick at
        /// 10:00:06 drops and logs it.
        /// </summary>
        void AgeBlacklist()
        {
            if (blacklist_.Count == 0)
                return;
            var newlist = new Dictionary<Guid, DateTime>();
            var now = DateTime.Now;
            foreach (var kvp in blacklist_)
            {
                if (kvp.Value.CompareTo(now) >= 0)
                    newlist.Add(kvp.Key, kvp.Value);
                else
                    Log("Remove {0} from blacklist", kvp.Key);
            }
            blacklist_ = newlist;
        }

        /// <summary>
        /// Every handle gets a queued OnTimer job. The lockout countdown only runs on ticks where
        /// no open handle is a lockout handle: from 10 it reaches 0 after ten such ticks, and
        /// bluetoothNotActive is called once.
        /// </summary>
        protected virtual void OnTimer()
        {
            lock (this)
            {
                AgeBlacklist();
                bool lockout = false;
                foreach (BluetoothHandle h in handles_)
                {
                    dispatch_queue_.Enqueue(() => h.OnTimer(), h);
                    if (h.isLockoutHandle())
                        lockout = true;
                }
                if(lockout == false)
                {
                    if(lockout_count_ > 0)
                    {
                        lockout_count_--;
                        if(lockout_count_ == 0)
                        {
                            if (interlock_ != null)
                                interlock_.bluetoothNotActive();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only on Android M and later. Returns true only when both the GPS and network providers
        /// report disabled; the passive provider is logged but ignored. Each provider check has its
        /// own try, so a failing check counts as disabled, and any other exception yields false.
        /// </summary>
        public bool locationRequiredAndNotEnabled()
        {
            if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.M)
                return false;
            try
            {
                bool gpsEnabled = false;
                bool networkEnabled = false;
                bool passiveEnabled = false;
                var locationManager = (LocationManager)Context.GetSystemService(Context.LocationService);
                try { gpsEnabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider); Log("GPS location provider: {0}", gpsEnabled); } catch { }
                try { networkEnabled = locationManager.IsProviderEnabled(LocationManager.NetworkProvider); Log("Network location provider: {0}", networkEnabled); } catch { }
                try { passiveEnabled = locationManager.IsProviderEnabled(LocationManager.PassiveProvider); Log("Passive location provider: {0}", passiveEnabled); } catch { }
                if (networkEnabled || gpsEnabled)
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                Log("Determining location status: {0}", ex);
            }
            return false;
        }

        /// <summary>
        /// True whenever an adapter exists, whatever its power state; isBluetoothOn is the one that
        /// reads IsEnabled.
        /// </summary>
        public bool isBluetoothEnabled()
        {
            return Adapter != null;
        }

        public bool isBluetoothOn()
        {
            if (Adapter == null)
                return false;
            return Adapter.IsEnabled;
        }

        /// <summary>
        /// Returns null with no adapter. The permission request happens before the lock. The
        /// interlock is told Bluetooth is active only when the new handle is the first lockout
        /// handle, which also resets the countdown to 10.
        /// </summary>
        public IBluetoothCore openBluetooth(string module_name, IBluetoothDelegate user, bool lockout)
        {
            if (Adapter == null)
                return null;           
            Log("Opening Bluetooth Handle for {0}", module_name);
            RequestBluetoothPermission();
            lock (this)
            {
                bool lockout_handle_exists = false;
                foreach (BluetoothHandle h in handles_)
                {
                    if (h.isLockoutHandle())
                        lockout_handle_exists = true;
                }
                if (lockout && lockout_handle_exists == false)
                {                    
                    if(interlock_ != null)
                        interlock_.bluetoothActive();
                    lockout_count_ = 10;
                }
                var result = new BluetoothHandle(this, module_name, user,lockout);
                handles_.Add(result);
                return result;
            }
        }

        /// <summary>
        /// Scanning is killed only when the removed handle was the last one and was a lockout
        /// handle. The flush runs under the same lock that every Enqueue uses, so no new job for
        /// this handle can be queued between removal and flush.
        /// </summary>
        public void closeHandle(BluetoothHandle handle)
        {
            lock (this)
            {
                handles_.Remove(handle);
                if (handles_.Count == 0 && handle.isLockoutHandle())
                {
                    lockout_count_ = 10;
                    killScanning();
                }
                dispatch_queue_.Flush(handle);
            }
        }
    }

    /// <summary>
    /// GATT callback object for one connection; it forwards every event to its handle until Close
    /// clears the handle.
    /// </summary>
    public class BluetoothProxy : BluetoothGattCallback
    {
        public BluetoothGatt Gatt;
        BluetoothHandle handle_;
        ProfileState state_;
        /// <summary>
        /// Random id used only to tell proxies apart in log messages.
        /// </summary>
        Guid guid_;
        ILogger logger_;

        public BluetoothProxy(BluetoothHandle handle, BluetoothDevice peripheral,Context context,ILogger logger)
        {
            handle_ = handle;
            state_ = global::Android.Bluetooth.ProfileState.Disconnected;
            guid_ = Guid.NewGuid();
            logger_ = logger;
            // autoConnect is false in both branches; from Android M on, the LE transport is
            // requested explicitly.
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
                Gatt = peripheral.ConnectGatt(context, false, this, BluetoothTransports.Le);
            else
                Gatt = peripheral.ConnectGatt(context, false, this);
        }

        /// <summary>
        /// Clearing handle_ first makes repeated calls no-ops and stops further forwarding. A
        /// Connected or Connecting Gatt is only disconnected here; its Gatt.Close happens later in
        /// OnConnectionStateChange, once Disconnected arrives with no handle.
        /// </summary>
        public void Close()
        {
            if(handle_ != null)
            {
                handle_ = null;
                try
                {
                    if (state_ == ProfileState.Connected || state_ == ProfileState.Connecting)
                    {
                        logger_.Log("Disconnecting Gatt In Proxy (State {0} Id {1})", state_, guid_.ToString());
                        Gatt.Disconnect();
                    }
                    else if (state_ == ProfileState.Disconnecting)
                    {
                        // Android bug:  if the gatt is in the process of disconnecting, just leave it alone because you cannot close.
                        // The gatt will disconnect by itself, and call this function again (in the correct state) in its callback.
                    }
                    else
                    {
                        logger_.Log("Closing Gatt In Proxy (State {0} Id {1})", state_, guid_.ToString());
                        Gatt.Close();
                    }
                }
                catch (Exception ex)
                {
                    logger_.Log("Closing Gatt caught {0}", ex.ToString());
                }
            }
        }

        /// <summary>
        /// This and the other forwarding callbacks drop events once Close has cleared the handle.
        /// </summary>
        public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
            if (handle_ != null)
                handle_.OnCharacteristicChanged(gatt, characteristic);
        }
        public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
        {
            if (handle_ != null)
                handle_.OnCharacteristicRead(gatt, characteristic, status);
        }
        public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
        {
            if (handle_ != null)
                handle_.OnCharacteristicWrite(gatt, characteristic, status);
        }
        /// <summary>
        /// The local copy keeps one handle value for the whole call. state_ is updated before
        /// anything else so a later Close acts on the newest state; after Close, a Disconnected
        /// state closes the Gatt here.
        /// </summary>
        public override void OnConnectionStateChange(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState)
        {
            var handle = handle_;
            state_ = newState;
            if (handle == null)
            {
                if (state_ == ProfileState.Disconnected)
                {
                    logger_.Log("Closing Gatt in proxy on connection state change (new state {0}, id {1})", newState,guid_.ToString());
                    Gatt.Close();
                }
                return;
            }
            if (handle != null)
                handle.OnConnectionStateChange(gatt, status, newState);

        }
        public override void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status)
        {
            if (handle_ != null)
                handle_.OnDescriptorRead(gatt, descriptor, status);
        }
        public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status)
        {
            if (handle_ != null)
                handle_.OnDescriptorWrite(gatt, descriptor, status);
        }
        public override void OnMtuChanged(BluetoothGatt gatt, int mtu, [GeneratedEnum] GattStatus status)
        {
            if (handle_ != null)
                handle_.OnMtuChanged(gatt, mtu, status);
        }
        public override void OnReadRemoteRssi(BluetoothGatt gatt, int rssi, [GeneratedEnum] GattStatus status)
        {
            if (handle_ != null)
                handle_.OnReadRemoteRssi(gatt, rssi, status);
        }
        public override void OnReliableWriteCompleted(BluetoothGatt gatt, [GeneratedEnum] GattStatus status)
        {
            if (handle_ != null)
                handle_.OnReliableWriteCompleted(gatt, status);
        }
        public override void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status)
        {
            if (handle_ != null)
                handle_.OnServicesDiscovered(gatt, status);
        }
    }
}
