using static SelviTro.BluetoothExtensions;
using Miberio.Core;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.OS;
using Java.Lang;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Miberio.Android.Services.Devices
{
    /// <summary>
    /// Manages BLE scanning for all open handles, a one-at-a-time task queue and a short-lived
    /// blacklist. If no adapter is found, only the dummy-handle path and the on/enabled checks are
    /// usable.
    /// </summary>
    public class Activ8BTManager : Java.Lang.Object, Miberio.Interfaces.IBluetoothManager
    {
        /// <summary>
        /// Android Device Bluetooth Manager
        /// </summary>


        //properties used to control access to bluetooth
        private int _scanners;
        private int _scancounter;
        private bool _scanning;

        //creates the timer instance for scanning tasks
        private Miberio.SimpleTimer _timer;

        //bluetooth manager if bluetooth is avaialable on this device
        public BluetoothManager Manager { get; private set; }

        //the adapter that represents the bluetooth handset
        public BluetoothAdapter Adapter { get; private set; }

        //logger for local class deploy and debug 0only
        Miberio.Core.Interfaces.ILogger _logger;

        /// <summary>
        /// With SCAN_CYCLE 9 and SCAN_ON 6, scanning starts at ticks 0, 9, 18... and stops at ticks
        /// 6, 15, 24..., so it runs 6 of every 9 one-second timer ticks.
        /// </summary>
        const int SCAN_CYCLE = 9; //default scan off period
        const int SCAN_ON = 6; //default scan in period
        /// <summary>
        /// Blacklisting lasts 5 seconds from the call, and ends at the first timer tick after
        /// expiry.
        /// </summary>
        const int BLACKLIST_TIME = 5; //secs to blacklist a device

        //handles we have open
        private List<Activ8BluetoothHandle> _handles = new List<Activ8BluetoothHandle>();

        //blackListed modules
        private System.Collections.Generic.Dictionary<System.Guid, System.DateTime> _blacklist = new Dictionary<System.Guid, System.DateTime>();

        //class instance of scancallback that passes discoveries back to us
        private ScanCallback _scancallback;

        //queue used to store and run management tasks
        private List<QueueEntry> _queue;

        //flag used if the state changes whilst the app is backgrounded
        private BTStateChangeEvent _lastStateChange;

        public Activ8BTManager() : base()
        {

            _logger = Xamarin.Forms.DependencyService.Get<Core.Interfaces.ILogger>(Xamarin.Forms.DependencyFetchTarget.GlobalInstance);

            _logger.Log("Creating bluetooth core");

            //start with no scanners and not scanning

            //assume no manager or adapter
            Manager = null;
            Adapter = null;
            _lastStateChange = null;

            // Any failure while getting the system service leaves both Manager and Adapter null,
            // and construction stops there.
            try
            {
                global::Android.Content.Context context = global::Android.App.Application.Context;
                Manager = (BluetoothManager)context.GetSystemService("bluetooth");
                if (Manager != null) Adapter = Manager.Adapter;

                //if it failes the adapter will be null dont bother anyuihg else
                if (Adapter == null)
                {
                    // Returning here leaves the queue, timer and subscriptions unset, so queue and
                    // scan members must not be used when Adapter is null.
                    return;
                }
            }
            catch
            {
                Adapter = null;
                Manager = null;
                return;
            }

            _queue = new List<QueueEntry>();
            //pass it the callback that will be used  to recieve events
            _scancallback = new ScanCallback(this);


            _scanners = 0;
            _scanning = false;

            _timer = new SimpleTimer();
            _timer.PeriodicTimer(TimeSpan.FromSeconds(1), () => OnTimer());

            BTStatusMonitor.Instance.BTStateChange += OnBTStateChanged;

            Xamarin.Forms.MessagingCenter.Subscribe<CommonApp>(this, Messages.AppWillEnterForeground, (sender) =>
            {
                OnEnterForeground();
            });

        }

        /// <summary>
        /// Occurs when there is a bluetooth change of state
        /// </summary>
        public event EventHandler<EventArgs> BluetoothStateChange;

        /// <summary>
        /// Schedule the specified action, label and identifier.
        /// Queuing a task that shares the same GUID as a already queued task, results in that original task being discarded, and this one executed instead
        /// </summary>
        /// <param name="action">Action.</param>
        /// <param name="label">Label.</param>
        /// <param name="identifier">Identifier.</param>
        public void Schedule(Action action, string label, Guid identifier)
        {
            //Queue the task
            _queue.Add(new QueueEntry(action, label, identifier));
            // A count of 1 means nothing else is in the queue. Otherwise the head entry's own
            // Service call, made when it finishes, reaches this entry.
            if (_queue.Count == 1) //if this is the only one we should run, otherwise it will be picked up automatically
                Task.Run(() => Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Service()));
            else
                _logger.Log("Deferring Queue {0} top is {1}", label, _queue.First().label);

        }

        /// <summary>
        /// runs the task queue and starts the first item
        /// </summary>
        public void Service()
        {
            // The head entry stays in the queue while it runs and is marked finished. The next
            // Service call removes it first and then starts the following entry.
            if (_queue.Count > 0)
            {
                QueueEntry entry = _queue.First();
                if (entry.finished)
                {
                    _logger.Log("Removing queue item {0}", entry.label);
                    _queue.Remove(entry);
                }
            }

            if (_queue.Count > 0)
            {
                QueueEntry entry = _queue.First();
                _logger.Log("Running queue item {0}", entry.label);

                // The flag is set before the action runs, so if the action calls Service again,
                // this entry is dropped instead of being run twice.
                entry.finished = true;
                entry.action();
            }
            else
            {
                _logger.Log("Queue is empty");
            }


        }

        /// <summary>
        /// Drops every queued entry for this device, including one that may be running, then starts
        /// whatever is now at the head.
        /// </summary>
        public void FlushDevice(Guid device)
        {
            List<QueueEntry> remaining = new List<QueueEntry>();

            foreach (QueueEntry qe in _queue)
            {
                if (!qe.device.Equals(device))
                {
                    remaining.Add(qe);
                }
            }

            _queue = remaining;
            Service();
            
        }

        //expose current bluetooth state
        public State BluetoothState { get { return Adapter.State; } }


        /// <summary>
        /// Decodes and returns the Service UUIDs from the advertisment record.
        /// </summary>
        /// <returns>The advertisement uui ds.</returns>
        /// <param name="scanRecord">Scan record.</param>
        public static Guid[] DecodeAdvertisementGuids(byte[] scanRecord)
        {


            var retval = new List<Guid>();

            int index = 0;

            // Each AD structure is one length byte, one type byte and length-1 data bytes. A zero
            // length marks the end of the padding.
            while (index < scanRecord.Length - 2)
            {
                int length = scanRecord[index++];
                //Done once we run out of records
                if (length == 0) break;

                int type = scanRecord[index++];

                //stop if the record claims more data than the advert holds
                if (index + (length - 1) > scanRecord.Length) break;

                switch (type)
                {
                    case 0x02: // Partial list of 16-bit UUIDs
                    case 0x03: // Complete list of 16-bit UUIDs
                        // The values are little-endian. For example, bytes 0x0F 0x18 give 0x180F,
                        // which is formatted as hex text before conversion.
                        while (length > 1 && index + 1 < scanRecord.Length)
                        {
                            int uuid16 = scanRecord[index++];
                            uuid16 += (scanRecord[index++] << 8);
                            length -= 2;
                            retval.Add(string.Format("{0:X}", uuid16).AsGuid());
                        }
                        break;
                    case 0x06:// Partial list of 128-bit UUIDs
                    case 0x07:// Complete list of 128-bit UUIDs
                        // Loop through the advertised 128-bit UUID's.
                        while (length >= 16)
                        {
                            try
                            {
                                // Convert the 128-bit UUID to a GUID.
                                long lsb = BitConverter.ToInt64(scanRecord, index);
                                // The second half starts 8 bytes on, and index += 16 below moves
                                // exactly 16 bytes for each UUID.
                                long msb = BitConverter.ToInt64(scanRecord, index + 8);
                                UUID espUUID = new UUID(msb, lsb);
                                retval.Add(espUUID.ToString().AsGuid());
                            }
                            catch (System.IndexOutOfRangeException)
                            {
                                // If we run into a "Index was outside the bounds of the array."
                                // don't crash, in the Android world it appears to not matter.
                            }
                            finally
                            {
                                // Move the data pointer on nonetheless.
                                index += 16;
                                length -= 16;
                            }
                        }
                        break;
                    default:
                        index += (length - 1);
                        break;
                }

            }

            return retval.ToArray();

        }

        /// <summary>
        /// Returns the data bytes of the first manufacturer-specific (0xFF) structure without its
        /// type byte, or an empty array if there is none.
        /// </summary>
        public static byte[] DecodeAdvertisementData(byte[] scanRecord)
        {
            var index = 0;

            while (index < scanRecord.Length - 2)
            {
                int length = scanRecord[index++];

                if (length == 0) { break; }


                int type = scanRecord[index++];

                //stop if the record claims more data than the advert holds
                if (index + (length - 1) > scanRecord.Length) { break; }

                switch (type)
                {
                    case 0xFF: //Manufacturer Specific - this tpply contains our MRWE and module ID
                        byte[] retval = new byte[length - 1];
                        Array.Copy(scanRecord, index, retval, 0, length - 1);
                        index += (length - 1);
                        return retval;

                    default:
                        index += (length - 1);
                        break;

                }
            }
            return new byte[0];
        }

        //handle the LEScan event back from the native class
        public void OnLeScan(BluetoothDevice bleDevice, int rssi, byte[] scanRecord)
        {
            Guid[] services = DecodeAdvertisementGuids(scanRecord);
            byte[] mfg = DecodeAdvertisementData(scanRecord);

            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                foreach (Activ8BluetoothHandle h in copyHandles())
                {
                    h.discoveredPeripheral(bleDevice, services, mfg);
                }
            });

        }

        //prevents acces error when collection changes
        List<Activ8BluetoothHandle> copyHandles()
        {
            // Taking a snapshot lets handles open or close during iteration without invalidating
            // the enumerator.
            return new List<Activ8BluetoothHandle>(_handles);
        }

        //start scanning for bluetooth LE
        void startScanning()
        {

            if (!_scanning)
            {
                _scanning = true;
                _logger.Log("Starting scan");
                Adapter.StartLeScan(_scancallback);
            }
        }

        //only stop scanning if we realy have to
        void stopScanning()
        {
            if (_scanning)
            {
                _scanning = false;
                _logger.Log("stopping scan");
                Adapter.StopLeScan(_scancallback);
            }
        }

        /// <summary>
        /// disable further scanning for a guid
        /// </summary>
        /// <param name="device">Device.</param>
        public void Blacklist(Guid device)
        {
            if (!_blacklist.ContainsKey(device))
            {
                _blacklist.Add(device, DateTime.Now.AddSeconds(BLACKLIST_TIME));
            }
        }

        /// <summary>
        /// Determines whether this instance is on black list the specified device.
        /// </summary>
        /// <returns><c>true</c> if this instance is on black list the specified device; otherwise, <c>false</c>.</returns>
        /// <param name="device">Device.</param>
        public bool isOnBlackList(Guid device)
        {
            return _blacklist.ContainsKey(device);
        }

        //age the blacklist
        void AgeBlacklist()
        {
            if (_blacklist.Count == 0) return;
            Dictionary<Guid, DateTime> temp = new Dictionary<Guid, DateTime>();

            DateTime now = DateTime.Now;
            foreach (KeyValuePair<Guid, DateTime> kvp in _blacklist)
            {
                if (kvp.Value.CompareTo(now) >= 0) //nmot yet expired
                    temp.Add(kvp.Key, kvp.Value);
                else _logger.Log("Remove {0} from blacklist", kvp.Key);
            }

            _blacklist = temp;


        }

        //perform periodic refresh on scanning on and off amopumt

        void OnTimer()
        {
            AgeBlacklist();
            

            // see if any handles should start or stop scanning
            // only every n seconds though
            foreach (Activ8BluetoothHandle h in copyHandles())
            {
                h.OnTimer();
            }


            //if we are scanning see if anythingis to be done
            if (_scanners > 0)
            {
                // _scancounter only advances while there are scanners, so the on/off phase is held
                // while nobody is listening.
                if (_scancounter % SCAN_CYCLE == 0)
                {
                    startScanning();
                }
                if (_scancounter % SCAN_CYCLE == SCAN_ON)
                {
                    stopScanning();
                }
                _scancounter++;
            }


        }


        //is bluetooth supported on this handset
        public bool isBluetoothEnabled()
        {
            if (Adapter == null) return false;
            return true;
        }

        // is bluetooth current available
        public bool isBluetoothOn()
        {
            if (Adapter == null) return false;
            return Adapter.IsEnabled;
        }

        /// <summary>
        /// create a bluetooth handle
        /// </summary>
        /// <param name="user">the target delegate for callbacks</param>
        public Miberio.Interfaces.IBluetoothCore openBluetooth(string module_name, Miberio.Interfaces.IBluetoothDelegate user)
        {
            if (Adapter == null)
            {
                _logger.Log("Returning dummy bluetooth handle");
                return new DummyBluetoothHandle(user);
            }
            _logger.Log("Opening Bluetooth Handle for {0}", module_name);

            //create the new handle
            Activ8BluetoothHandle handle = new Activ8BluetoothHandle(this, module_name, user);

            //add to our list
            _handles.Add(handle);



            return handle;
        }

        //close bluetooth in a controlled fashion
        void stopBluetooth()
        {
            stopScanning();
            // Because the count is forced to zero, a later removeScanner call cannot make it
            // negative.
            _scanners = 0; //force remove scanners
        }

        //a handle has been closed - remove it and close bluetooth if closing last connection
        public void closeHandle(Activ8BluetoothHandle handle)
        {
            _handles.Remove(handle);
            if (_handles.Count == 0) //none left so reset
            {
                stopBluetooth();
            }
        }

        //let know there is another listener
        public void addScanner()
        {
            // When a scanner joins mid-scan, scanning stops and the counter is set to 7. It then
            // counts up to 9, where scanning restarts and a fresh on-phase begins.
            if (_scanners > 0)
            {
                if (_scanning) //make sure scanner format is restructured
                {
                    stopScanning();
                    _scancounter = SCAN_ON + 1; //order: start, stop, start..
                }
            }
            else
            {
                // The first scanner starts at count 0, so scanning starts on the next tick.
                _scancounter = 0;
            }
            _scanners++;
        }

        //let know the sacnner has dropped off
        public void removeScanner()
        {
            if (_scanners > 0)
                _scanners--;

            if (_scanners == 0)
            {
                stopScanning();
            }
        }

        public void OnEnterForeground()
        {
            // A state change is recorded only while one is pending. After it is replayed to the
            // handles it is cleared, so entering the foreground replays each change at most once.
            if (_handles != null && _lastStateChange != null)
            {
                UpdateHandleState();
            }
        }

        void UpdateHandleState()
        {
            //dispatch onto UI thread as events my change UI objects
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Adapter != null)
                {
                    foreach (Activ8BluetoothHandle h in copyHandles())
                    {
                        h.OnBTStateChange(this, _lastStateChange);
                    }
                }
                _lastStateChange = null;
            });
        }

        public void OnBTStateChanged(object sender, BTStateChangeEvent e)
        {
            _lastStateChange = e;
            _logger.Log("Received OnBTStateChanged message. OldState: {0}, New State: {1}... updating handles", e.OldState, e.NewState);

			// Only settled On and Off states are raised to listeners. Transitional states are just
			// recorded.
			if (e.NewState == global::Android.Bluetooth.State.Off || e.NewState == global::Android.Bluetooth.State.On)
            {
                if (BluetoothStateChange != null)
                    BluetoothStateChange(this, new EventArgs());
            }
        }

    }


}
