/*
 * Runs low-energy scans through the adapter's StartLeScan/StopLeScan interface, with a duty cycle
 * driven by the base class timer. addScanner and removeScanner count interested clients. While the
 * count is positive, OnTimer starts a scan at step 0 of every 30-tick cycle and stops it at step
 * 28, so scanning is on for 28 ticks and off for 2. Results arrive through the nested callback and
 * are passed to the base manager's OnLeScan.
 */
using System;
using Android.Annotation;
using Android.Bluetooth;
using Android.Content;


namespace SelviTro.Droid {
    [TargetApi(Value=18)]
    public class BluetoothApi18: BluetoothManager {

        const int SCAN_CYCLE = 30;
        const int SCAN_ON = 28;

        private int _scanners;
        private int _scancounter;
        private bool _scanning;

        private ScanCallback _scancallback;

        public BluetoothApi18(Context context, global::Android.Bluetooth.BluetoothManager manager, IThread thread, ILogger logger, IBluetoothInterlock interlock): base(context, manager, thread, logger, interlock)
        {
            _scancallback = new ScanCallback (this);

            _scanners = 0;
            _scancounter = 0;
            _scanning = false;

            Init ();
        }

        public override void addScanner()
        {
            if ( _scanners > 0 ) {
                if ( _scanning ) {
                    stopScanning ();
                    // Restarts the cycle for the new client: the next tick moves the counter from
                    // 29 to 30, and the tick after that hits step 0 and starts a fresh scan.
                    _scancounter = 29;
                }
            } else {
                // First client: with the counter at 0, the next tick starts scanning at once.
                _scancounter = 0;
            }
            _scanners++; 
        }

        public override void removeScanner()
        {
            // The count never goes below 0, and the scan stops when the last client leaves.
            if (_scanners > 0) { 
                _scanners--;
            }

            if (_scanners == 0) { 
                stopScanning ();
            }
        }

        private void startScanning()
        {
            if ( !_scanning ) {
                _scanning = true;
                Log ("Starting scan");
                Adapter.StartLeScan (_scancallback);
            }
        }

        private void stopScanning()
        {
            if ( _scanning ) {
                _scanning = false;
                Log ("stopping scan");
                // A failed stop is only logged; _scanning is already false, so the next cycle can
                // start a scan again.
                try {
                    Adapter.StopLeScan (_scancallback);
                }
                catch ( Exception e ) {
                    Log ("Stopping scan: {0}", e.Message);
                }
            }

        }

        protected override void killScanning()
        {
            stopScanning();
            _scanners = 0;
        }

        protected override void OnTimer() {
            base.OnTimer ();

            if (_scanners > 0) { 
                if ((_scancounter % SCAN_CYCLE) == 0) {
                    startScanning ();
                }
                if ( (_scancounter % SCAN_CYCLE) == SCAN_ON)
                {
                    stopScanning ();
                }

                _scancounter++;
            }
		}

        class ScanCallback: Java.Lang.Object, BluetoothAdapter.ILeScanCallback {

            BluetoothManager _manager;

            public ScanCallback(BluetoothManager manager) {
                _manager = manager;
            }

            public void OnLeScan(BluetoothDevice bleDevice, int rssi, byte[] scanRecord) {
                _manager.OnLeScan (bleDevice, rssi, scanRecord);
            }
        }
    }

}
