/*
 * Uses the same 30-tick scan duty cycle as the API 18 variant, but scans through
 * BluetoothLeScanner with a ScanCallback subclass. Clients register with addScanner and
 * removeScanner. While any are registered, OnTimer starts a scan at step 0 and stops it at step 28
 * of each cycle. Matching results are forwarded to the base manager's OnLeScan with the raw
 * advertising bytes.
 */
using System;
using System.Text;
using Android.Annotation;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.Content;
using Android.OS;

namespace SelviTro.Droid {
    [TargetApi(Value=23)]
    public class BluetoothApi23 : BluetoothManager {

        const int SCAN_CYCLE = 30;
        const int SCAN_ON = 28;

        private int _scanners;
        private int _scancounter;
        private bool _scanning;

        private MyScanCallback _scancallback;
        private BluetoothLeScanner _scanner;

        public BluetoothApi23 (Context context, global::Android.Bluetooth.BluetoothManager   manager, IThread thread, ILogger logger, IBluetoothInterlock interlock): base(context, manager, thread, logger, interlock)
        {
            _scancallback = new MyScanCallback (this);
            // May be null here, for instance when Bluetooth is off; startScanning asks the adapter
            // again.
            _scanner = manager.Adapter.BluetoothLeScanner;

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
                    // Stops the running scan; with the counter at 29, the second following tick
                    // reaches step 0 and starts a new one.
                    _scancounter = 29;
                }
            } else {
                _scancounter = 0;
            }
            _scanners++; 
        }

        public override void removeScanner()
        {
            // The count is clamped at 0, and the scan is stopped when no client remains.
            if ( _scanners > 0) { 
                _scanners--;
            }

            if ( _scanners == 0 ) { 
                stopScanning ();
            }
        }

        private void startScanning()
        {
            if ( !_scanning ) {
                if (_scanner == null)
                {
                    _scanner = Adapter.BluetoothLeScanner;
					// With no scanner, _scanning stays false and the attempt is retried at the
					// start of the next 30-tick cycle.
					if ( _scanner == null )
                    {
                        Log("No Scanner");
                        return;
                    }
                }
                _scanning = true;
                Log ("Starting scan");
                _scanner.StartScan (_scancallback);
            }
        }

        private void stopScanning()
        {
            if ( _scanning ) {
                _scanning = false;
                Log ("stopping scan");
                // Reached only after a successful start, so _scanner is non-null here; failures
                // are logged and do not escape.
                try
                {
                    _scanner.StopScan (_scancallback);
                }
                catch (Exception e)
                {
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

                if ( (_scancounter % SCAN_CYCLE) == SCAN_ON) {
                    stopScanning ();
                }
                _scancounter++;
            }
        }

        class MyScanCallback : ScanCallback
        { 
            BluetoothManager _manager;

            public MyScanCallback(BluetoothManager manager) {
                _manager = manager;
            }

            public override void OnScanResult (ScanCallbackType callbackType, ScanResult result)
            {
                // Lost-match callbacks are dropped; only first-match and all-matches results reach
                // the manager.
                if (callbackType != ScanCallbackType.MatchLost)
                    _manager.OnLeScan (result.Device, result.Rssi, result.ScanRecord.GetBytes ());
            }

	    }
    }
}
