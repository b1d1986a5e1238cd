/*
 * Wraps the Android Bluetooth system service. CreateBluetooth returns a BluetoothFake,
 * BluetoothApi18 or BluetoothApi23 depending on OS level and whether an adapter exists. The
 * abstract base keeps the open handles, a time-limited device blacklist and a lockout countdown,
 * all guarded by lock(this). Adapter state broadcasts from StatusReceiver, scan results and a
 * one-second timer tick are passed to every open handle through a JobQueue keyed by handle. The
 * constructor registers the receiver, which Shutdown unregisters, and the timer runs only after a
 * subclass calls Init. BluetoothUtility parses advertisement records and maps MAC addresses to and
 * from Guids.
 */
using Android.OS;
using Android.Bluetooth;
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using System.Collections;
using System.Linq;
using Android.App;
using Android.Locations;

namespace SelviTro.Droid
{
    /// <summary>
    /// Callbacks out of the manager: bluetoothActive when the first lockout handle opens,
    /// bluetoothNotActive when the lockout countdown runs out, and requestBluetoothPermission with
    /// the location permission name the OS level needs.
    /// </summary>
    public interface IBluetoothInterlock
    {
        void bluetoothActive();
        void bluetoothNotActive();
        void requestBluetoothPermission(string permission);
    }

    /// <summary>
    /// Subclasses supply the scanner operations; timer ticks, handle bookkeeping and event fan-out
    /// live here, and subclasses must call Init to start the once-per-second OnTimer cycle.
    /// </summary>
    public abstract class BluetoothManager : IBluetoothManager
    {
        private Handler timer_ = null;
        private System.Action timer_handler_ = null;
        private StatusReceiver status_ = null;
        private ILogger logger_ = null;
        private IThread thread_ = null;
        private IBluetoothInterlock interlock_;
        /// <summary>
        /// Timer ticks, about one second each, left before bluetoothNotActive is sent. Set to 10
        /// when a lockout handle opens with none already open, or when the last handle closes and
        /// it was a lockout one; OnTimer only decrements it while no lockout handle is open.
        /// </summary>
        private int lockout_count_;
        private Android.Bluetooth.BluetoothManager manager_;

        public Context Context { get; private set; }
        public BluetoothAdapter Adapter { get; private set; }
        public ILogger GetLogger() { return logger_; }
        public IThread GetThread() { return thread_; }

        //Assumes context is not still valid so we must reobtain it
        private static Android.Bluetooth.BluetoothManager GetManager(Context context)
        {
            // An exception from the lookup and a device without an adapter both yield null, so
            // callers treat them alike as no Bluetooth.
            try
            {
                var manager = (Android.Bluetooth.BluetoothManager)context.GetSystemService("bluetooth");
                if (manager != null && manager.Adapter != null)
                {
                    return manager;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        // Permission management
        private static String bluetooth_coarse_permission = Android.Manifest.Permission.AccessCoarseLocation;
        /// <summary>
        /// Location permissions gate BLE scanning on these OS levels, so they are the ones checked
        /// and requested.
        /// </summary>
        private static String bluetooth_fine_permission = Android.Manifest.Permission.AccessFineLocation;
        /// <summary>
        /// Android 10 and later (above P) need fine location, Android 6 to 9 need coarse location,
        /// and earlier levels have no runtime permissions so this reports true. For example a
        /// device on API 26 is checked only for AccessCoarseLocation.
        /// </summary>
        public bool HasBlutoothPermission()
        {
            // Android Q and up
            if (Build.VERSION.SdkInt > BuildVersionCodes.P)
            {
                return Context.CheckSelfPermission(bluetooth_fine_permission) == Permission.Granted;
            }
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                return Context.CheckSelfPermission(bluetooth_coarse_permission) == Permission.Granted;
            }
            // Any earlier versions assumed to be ok
            return true;
        }
        /// <summary>
        /// Returns false only when permission is missing and there is no interlock to ask;
        /// otherwise it hands the request to the interlock and returns true at once, so true does
        /// not mean the user has granted it.
        /// </summary>
        private bool RequestBluetoothPermission()
        {
            if (HasBlutoothPermission())
            {
                return true;
            }
            if (interlock_ == null)
            {
                return false;
            }
            if (Build.VERSION.SdkInt > BuildVersionCodes.P)
            {
                interlock_.requestBluetoothPermission(bluetooth_fine_permission);
            }
            else
            {
                interlock_.requestBluetoothPermission(bluetooth_coarse_permission);
            }
            return true;
        }

        /// <summary>
        /// Determine whether the bluetooth layer is acceptable
        /// </summary>
        /// <returns>True if we support this phone</returns>
        public bool isBluetoothSupported()
        {
            return BluetoothManager.bluetoothSupported(Context);
        }

        /// <summary>
        /// Searches devices currently connected over GATT, not the bonded list, converting each
        /// address with DeviceAddress2Guid and comparing it with the given Guid; returns null when
        /// none matches.
        /// </summary>
        public BluetoothDevice getPairedDevice(Guid device_address)
        {
            // Only one device can be connected to the single service we use...
            IList<BluetoothDevice> devices = manager_.GetConnectedDevices(ProfileType.Gatt);

            foreach (BluetoothDevice device in devices)
            {
                if (BluetoothUtility.DeviceAddress2Guid(device.Address) == device_address)
                {
                    return device;
                }
            }

            return null;
        }

        /// <summary>
        /// Look for a device paired via the bluetooth settings with the name specified
        /// </summary>
        /// <param name="name"></param>
        public Guid getPairedDeviceByName(string name)
        {
            // Major problem with Android and 16 bit ID's and Bluetooth not until API 18 (4.3) does this work
            if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr2)
            {
                // Guid.Empty stands both for an unsupported OS and for no connected device with
                // that name.
                return Guid.Empty;
            }

            // Only one device can be connected to the single service we use...
            IList<BluetoothDevice> devices = manager_.GetConnectedDevices(ProfileType.Gatt);

            foreach (BluetoothDevice device in devices)
            {
                if (name == device.Name)
                {
                    // An address such as AA:BB:CC:DD:EE:FF becomes
                    // 00000000-0000-0000-0000-aabbccddeeff; the six address bytes land in bytes 10
                    // to 15 of the Guid, the same layout DeviceAddress2Guid and Guid2DeviceAddress
                    // use.
                    String btname = device.Address.Replace(":", "").ToLower();
                    string result = string.Format("00000000-0000-0000-0000-{0}", btname);
                    return Guid.Parse(result);
                }
            }

            return Guid.Empty;
        }
        /// <summary>
        /// Static form usable before any manager exists: false below API 18 or when no adapter can
        /// be obtained.
        /// </summary>
        public static bool bluetoothSupported(Context context)
        {
            if (Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.JellyBeanMr2)
            {
                return false;
            }

            var manager = GetManager(context)?.Adapter;

            if (manager == null)
            {
                return false; // App's not going to support BTLE, and quite unlikely to find a phone with 4.3 that can't :-)
            }

            return true;
        }

        /// <summary>
        /// Return a bluetooth manager
        /// </summary>
        public static IBluetoothManager CreateBluetooth(Context context, IThread thread, ILogger logger, IBluetoothInterlock interlock)
        {
            // Choice by example: API 16 or a device without an adapter gets BluetoothFake, API 21
            // gets BluetoothApi18, and API 26 gets BluetoothApi23.
            if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr2)
            {
                return new BluetoothFake();
            }

            var manager = GetManager(context);

            if (manager == null)
            {
                return new BluetoothFake(); // App's not going to support BTLE, and quite unlikely to find a phone with 4.3 that can't :-)
            }

            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                return new BluetoothApi23(context, manager, thread, logger, interlock); // Marshmallow work around
            }

            return new BluetoothApi18(context, manager, thread, logger, interlock);
        }

        /// <summary>
        /// The receiver is registered last, once every field it can reach is set; each instance
        /// needs one matching Shutdown call to unregister it.
        /// </summary>
        protected BluetoothManager(Context context, Android.Bluetooth.BluetoothManager manager, IThread thread, ILogger logger, IBluetoothInterlock interlock)
        {
            // Create a receiver for bluetooth events
            manager_ = manager;
            status_ = new StatusReceiver(this);
            logger_ = logger;
            thread_ = thread;
            interlock_ = interlock;
            lockout_count_ = 0;
            Adapter = manager.Adapter;
            Context = context;
            // Every callback is enqueued with its handle as the key, which is what lets
            // closeHandle flush a closed handle's pending callbacks.
            dispatch_queue_ = new JobQueue(thread_, logger_, "Bluetooth Manager", false);

            // Register for notifications from the BluetoothAdapter.
            Context.RegisterReceiver(status_, new IntentFilter(BluetoothAdapter.ActionStateChanged));
        }

        /// <summary>
        /// Android throws when unregistering a receiver that is not registered, so a second call on
        /// the same instance fails.
        /// </summary>
        public void Shutdown()
        {
            // Unregister for notifications from the BluetoothAdapter.
            Context.UnregisterReceiver(status_);
        }

        public void Log(string msg, params object[] args)
        {
            logger_.Log(msg, args);
        }
        /// <summary>
        /// Handler() binds to the calling thread's Looper, so Init must run on a thread that has
        /// one; OnTimer then runs on that thread about every 1000 ms. OnTimer runs before the
        /// repost, so an exception from it ends the cycle.
        /// </summary>
        protected void Init()
        {
            timer_ = new Handler();
            timer_handler_ = () =>
            {
                OnTimer();
                if (timer_handler_ != null)
                {
                    if (timer_ != null)
                    {
                        timer_.PostDelayed(timer_handler_, 1000);
                    }
                }
            };
            timer_.PostDelayed(timer_handler_, 1000);
        }

        /// <summary>
        /// Retrive current state of bluetooth
        /// </summary>
        public State GetBluetoothState()
        {
            if (Adapter != null)
            {
                return Adapter.State;
            }
            return State.Off;
        }

        /// <summary>
        /// Here when the user changes the bluetooth on/off state
        /// </summary>
        public void BluetoothStatus(State old_state, State new_state)
        {
            // Called by StatusReceiver; callbacks are queued rather than invoked, so handle code
            // does not run while this lock is held. Each lambda captures its own h because foreach
            // variables are per-iteration.
            lock (this)
            {
                // Do callbacks
                foreach (var h in handles_)
                {
                    dispatch_queue_.Enqueue(new System.Action(() => { h.OnBTStateChange(old_state, new_state); }), h);
                }
            }
        }

        /// <summary>
        /// Open handles in the order opened; read and changed only under lock(this).
        /// </summary>
        private List<BluetoothHandle> handles_ = new List<BluetoothHandle>();

        /// <summary>
        /// Device Guid to expiry time on the local clock; filled only below API 28 and pruned by
        /// AgeBlacklist on each timer tick.
        /// </summary>
        private Dictionary<Guid, DateTime> blacklist_ = new Dictionary<Guid, DateTime>();

        /// <summary>
        /// The name comes from the complete local name record, then the shortened name record, then
        /// the name Android holds for the device. The decoded service and manufacturer arrays are
        /// shared by every handle's callback, not copied per handle.
        /// </summary>
        public void OnLeScan(BluetoothDevice bleDevice, int rssi, byte[] scanRecord)
        {
            var services = BluetoothUtility.DecodeAdvertisementGuids(scanRecord);
            var mfg = BluetoothUtility.DecodeAdvertisementData(scanRecord);
            var name = BluetoothUtility.DecodeAdvertisementLongName(scanRecord);
            if (string.IsNullOrEmpty(name))
            {
                name = BluetoothUtility.DecodeAdvertisementShortName(scanRecord);
                if (string.IsNullOrEmpty(name))
                {
                    name = bleDevice.Name;
                }
            }

            lock (this)
            {
                // Do callbacks
                foreach (var h in handles_)
                {
                    dispatch_queue_.Enqueue(new System.Action(() => { h.discoveredPeripheral(bleDevice, name, services, mfg); }), h);
                }
            }
        }

        /// <summary>
        /// timeout is in seconds. A device already listed keeps its first expiry, so repeat calls
        /// do not extend it. Example: Blacklist(g, 30) at 12:00:00 lists g until 12:00:30, and the
        /// first tick after that removes it.
        /// </summary>
        public void Blacklist(Guid device, int timeout)
        {
            // If running under Pie then long scan filter is available and we should use it instead.
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.P)
            {
                return;		
            }
            lock (this)
            {
                if (!blacklist_.ContainsKey(device))
                {
                    blacklist_.Add(device, System.DateTime.Now.AddSeconds(timeout));
                }
            }
        }
        /// <summary>
        /// Checks membership only; expiry is enforced by AgeBlacklist, so an entry can outlive its
        /// time by up to one timer tick.
        /// </summary>
        public bool isOnBlackList(Guid device)
        {
            lock (this)
            {
                return blacklist_.ContainsKey(device);
            }
        }

        /// <summary>
        /// Takes no lock itself and relies on OnTimer holding lock(this). Entries expiring now or
        /// later are copied into a new dictionary, which avoids removing from the one being
        /// enumerated.
        /// </summary>
        void AgeBlacklist()
        {
            if (blacklist_.Count > 0)
            {
                Dictionary<Guid, DateTime> nl = new Dictionary<Guid, DateTime>();
                DateTime now = DateTime.Now;
                foreach (KeyValuePair<Guid, DateTime> kv in blacklist_)
                {
                    if (kv.Value.CompareTo(now) >= 0)
                    {
                        nl.Add(kv.Key, kv.Value);
                    }
                    else
                    {
                        Log("Remove {0} from blacklist", kv.Key);
                    }
                }
                blacklist_ = nl;
            }
        }
        private JobQueue dispatch_queue_ = null;

        /// <summary>
        /// Runs each second under lock(this): prunes the blacklist, queues every handle's OnTimer
        /// and advances the lockout countdown. An override that does not call this base version
        /// loses all three.
        /// </summary>
        protected virtual void OnTimer()
        {
            lock (this)
            {
                AgeBlacklist();

                bool has_lockout = false;

                // Do callbacks
                foreach (var h in handles_)
                {
                    dispatch_queue_.Enqueue(new System.Action(() => { h.OnTimer(); }), h);

                    if (h.isLockoutHandle())
                    {
                        has_lockout = true;
                    }
                }

                // Example: the last lockout handle closes and sets the count to 10; ten ticks
                // later bluetoothNotActive fires once. Opening another lockout handle meanwhile
                // resets the count and sends bluetoothActive again.
                if (!has_lockout)
                {
                    if (lockout_count_ > 0)
                    {
                        if (--lockout_count_ == 0)
                        {
                            if (interlock_ != null)
                            {
                                interlock_.bluetoothNotActive();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// From API 23 on, returns true only when neither the GPS nor the network provider is
        /// enabled; the passive provider is logged but does not count. Each probe has its own try
        /// so a failing provider counts as off, and any other failure is logged and yields false,
        /// as do earlier OS levels.
        /// </summary>
        public bool locationRequiredAndNotEnabled()
        {
            if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M)
            {
                try
                {
                    bool gps_enabled = false;
                    bool network_enabled = false;
                    bool passive_enabled = false;

                    LocationManager locationManager = (LocationManager)Context.GetSystemService(Context.LocationService);

                    try
                    {
                        gps_enabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
                        Log("GPS location provider: {0}", gps_enabled);
                    }
                    catch
                    {
                    }
                    try
                    {
                        network_enabled = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
                        Log("Network location provider: {0}", network_enabled);
                    }
                    catch
                    {
                    }
                    try
                    {
                        passive_enabled = locationManager.IsProviderEnabled(LocationManager.PassiveProvider);
                        Log("Passive location provider: {0}", passive_enabled);
                    }
                    catch
                    {
                    }

                    if (network_enabled || gps_enabled)
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception e)
                {
                    Log("Determining location status: {0}", e);
                }
            }
            return false;	
        }

        /// <summary>
        /// Only tells whether an adapter exists, not whether it is powered on; isBluetoothOn checks
        /// that.
        /// </summary>
        public bool isBluetoothEnabled()
        {
            return Adapter != null;
        }
        public bool isBluetoothOn()
        {
            if (Adapter == null)
            {
                return false;
            }
            return Adapter.IsEnabled;
        }

        /// <summary>
        /// Implemented by the OS-level subclasses; killScanning is called from closeHandle with
        /// lock(this) held.
        /// </summary>
        public abstract void addScanner();
        public abstract void removeScanner();
        protected abstract void killScanning();
        /// <summary>
        /// Returns null without an adapter. The permission request is fired but not awaited, so a
        /// handle is returned whatever the user decides. Only a lockout handle opened while no
        /// other lockout handle is open calls bluetoothActive and sets the 10-tick countdown.
        /// </summary>
        public IBluetoothCore openBluetooth(string module_name, IBluetoothDelegate user, bool lockout)
        {
            if (Adapter == null)
            {
                return null;
            }

            Log("Opening Bluetooth Handle for {0}", module_name);

            // Request permission if we don't have it
            RequestBluetoothPermission();

            lock (this)
            {
                bool has_lockout = false;
                foreach (var h in handles_)
                {
                    if (h.isLockoutHandle())
                    {
                        has_lockout = true;
                    }
                }
                if (lockout && !has_lockout)
                {
                    if (interlock_ != null)
                    {
                        interlock_.bluetoothActive();
                    }
                    lockout_count_ = 10; // 10 second timeout
                }

                var h_new = new BluetoothHandle(this, module_name, user, lockout);
                handles_.Add(h_new);
                return h_new;
            }
        }
        /// <summary>
        /// Removing a handle that is not listed leaves the list unchanged. Flushing comes after
        /// removal under the same lock that OnTimer, OnLeScan and BluetoothStatus hold while
        /// iterating handles_, so no new callback can be queued for this handle afterwards.
        /// </summary>
        public void closeHandle(BluetoothHandle handle)
        {
            lock(this)
            {
                handles_.Remove(handle);

                // If its the last handle close down
                if (handles_.Count == 0)
                {
                    // Scanning stops and the countdown is armed only when the last handle closed
                    // was a lockout one; a lockout handle closing while others stay open changes
                    // neither.
                    if (handle.isLockoutHandle())
                    {
                        lockout_count_ = 10; // Need to say we're not active
                        killScanning();
                    }
                }

                // Flush any pending events for this handle
                dispatch_queue_.Flush(handle);
            }
        }
    }

    /// <summary>
    /// Advertisement records are a series of structures: one length byte counting the type byte
    /// plus data, one type byte, then length-1 data bytes; a zero length marks the end.
    /// </summary>
    internal static class BluetoothUtility
    {
        /// <summary>
        /// Inverse of DeviceAddress2Guid: takes bytes 10 to 15 of the Guid, the last twelve hex
        /// digits of its text. Example: a Guid ending aabbccddeeff gives AA BB CC DD EE FF.
        /// </summary>
        public static byte[] Guid2DeviceAddress(Guid guid)
        {
            var bytes = guid.ToByteArray();
            byte[] result = new byte[6];
            for (int Ii = 0; Ii < 6; ++Ii)
            {
                result[Ii] = bytes[Ii + 10];
            }
            return result;
        }

        /// <summary>
        /// Example: AA:BB:CC:DD:EE:FF gives 00000000-0000-0000-0000-aabbccddeeff. An address not
        /// split into exactly six parts gives Guid.Empty, and a part that is not hex makes
        /// Convert.ToByte throw.
        /// </summary>
        public static Guid DeviceAddress2Guid(string address)
        {
            var temp = address.Split(':');
            int count = temp.Count();
            var bytes = new byte[16];
            if (count != 6) // internet standard mac address
            {
                return Guid.Empty;
            }
            for (int Ii = 0; Ii < 16; ++Ii)
            {
                bytes[Ii] = 0;
            }
            for (int Ii = 0; Ii < 6; ++Ii)
            {
                bytes[Ii + 10] = Convert.ToByte(temp[Ii], 16);
            }
            return new Guid(bytes);
        }

        /// <summary>
        /// Copied from https://stackoverflow.com/questions/18019161/startlescan-with-128-bit-uuids-doesnt-work-on-native-android-ble-implementation
        /// </summary>
        /// <param name="scanRecord"></param>
        /// <returns></returns>
        public static Guid[] DecodeAdvertisementGuids(byte[] scanRecord)
        {
            // Collects service UUIDs from 16-bit list structures (types 0x02, 0x03) and 128-bit
            // list structures (0x06, 0x07). Any other structure is skipped by length-1 bytes
            // because its type byte was already consumed. The loop stops when fewer than three
            // bytes remain.
            var result = new List<Guid>();
            var index = 0;
            while (index < scanRecord.Length - 2)
            {
                int length = scanRecord[index++];
                //Done once we run out of records
                if (length == 0)
                {
                    break;
                }

                var type = scanRecord[index++];
                //Done if our record isn't a valid type
                switch (type)
                {
                    case 0x02:
                    case 0x03:  //Partial list of 16 bit services
                    case 0x06:
                    case 0x07:  //Partial list of 128 bit services
                        break;
                    default:
                        index += length - 1;
                        continue;
                }
                //Go through the advertisment and build a list of advertised services
                if (type == 0x02 || type == 0x03)
                {
                    // length still counts the type byte, so data remains while length exceeds 1.
                    // Example: length 5 holds two UUIDs; bytes 0D 18 are little-endian and give
                    // 0x180D, formatted as 180D.
                    while (length > 1)
                    {
                        try
                        {
                            uint uuid16 = scanRecord[index + 1];
                            uuid16 <<= 8;
                            uuid16 |= scanRecord[index];

                            Guid b = ((string.Format("{0:X4}", uuid16)).AsGuid());
                            result.Add(b);
                        }
                        catch (Exception)
                        {
                            //Ignore any exceptions
                        }
                        finally
                        {
                            index += 2;
                            length -= 2; //advance one service 
                        }
                    }
                }
                else
                {
                    // The 16 bytes are stored least significant first, so the first Int64 is the
                    // low half and the next the high half passed to UUID(msb, lsb). The index++ in
                    // the second read plus the 15 added in finally advance 16 bytes per UUID; a
                    // record cut short throws on the read and the catch skips it.
                    while (length >= 16)
                    {
                        try
                        {
                            var uuidLsb = System.BitConverter.ToInt64(scanRecord, index);
                            var uuidMsb = System.BitConverter.ToInt64(scanRecord, (index++) + 8);
                            var uuid = new Java.Util.UUID(uuidMsb, uuidLsb); //Nasty Bug that took me way too long to find, looking at the data LSB is first - Or Exceptions are ignored by this callback
                            Guid b = uuid.ToString().AsGuid();
                            result.Add(b);
                        }
                        catch (Exception)
                        {
                            //Ignore any exceptions
                        }
                        finally
                        {
                            index += 15; // Plus 1 in this loop
                            length -= 16; //advance one service - sometimes we get the advertisement in parts, causing an outofbounds exception, hence the try/catch
                        }
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Copied from https://stackoverflow.com/questions/18019161/startlescan-with-128-bit-uuids-doesnt-work-on-native-android-ble-implementation
        /// </summary>
        /// <param name="scanRecord"></param>
        /// <returns></returns>
        public static byte[] DecodeAdvertisementData(byte[] scanRecord)
        {
            // Returns the data of the first 0xFF (manufacturer specific) structure, everything
            // after its type byte. The count is clamped to the bytes left, so a truncated record
            // gives a shorter array; an empty array means none is present.
            var index = 0;
            while (index < scanRecord.Length - 2)
            {
                int length = scanRecord[index++];
                //Done once we run out of records
                if (length == 0) break;

                var type = scanRecord[index++];
                if (type == 0xff)
                {
                    int count = Math.Min(length - 1, scanRecord.Length - index);
                    var r = new byte[count];
                    System.Array.Copy(scanRecord, index, r, 0, count);
                    return r;
                }
                //Advance
                index += length - 1;
            }
            return new byte[0];
        }

        /// <summary>
        /// Reads the complete local name structure (type 0x09). Each byte becomes one char, so
        /// ASCII names come through unchanged while multi-byte UTF-8 names split into several
        /// chars. Returns null when absent, which lets OnLeScan fall back.
        /// </summary>
        public static string DecodeAdvertisementLongName(byte[] scanRecord)
        {
            var index = 0;
            while (index < scanRecord.Length - 2)
            {
                int length = scanRecord[index++];
                //Done once we run out of records
                if (length == 0) break;

                var type = scanRecord[index++];
                if (type == 0x09)
                {
                    string r = "";
                    int count = Math.Min(length - 1, scanRecord.Length - index);

                    for (int n = 0; n < count; ++n)
                    {
                        r = r + ((char)scanRecord[n + index]).ToString();
                    }
                    return r;
                }
                //Advance
                index += length - 1;

            }
            return null;
        }

        /// <summary>
        /// Same as DecodeAdvertisementLongName, but for the shortened local name structure (type
        /// 0x08); also null when absent.
        /// </summary>
        public static string DecodeAdvertisementShortName(byte[] scanRecord)
        {
            var index = 0;
            while (index < scanRecord.Length - 2)
            {
                int length = scanRecord[index++];
                //Done once we run out of records
                if (length == 0) break;

                var type = scanRecord[index++];
                if (type == 0x08)
                {
                    string r = "";
                    int count = Math.Min(length - 1, scanRecord.Length - index);

                    for (int n = 0; n < count; ++n)
                    {
                        r = r + ((char)scanRecord[n + index]).ToString();
                    }
                    return r;
                }
                //Advance
                index += length - 1;

            }
            return null;
        }
    }
}
