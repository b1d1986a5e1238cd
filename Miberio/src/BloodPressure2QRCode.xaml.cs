/*
 * Reads QR codes through a scanner view and checks whether the trimmed text begins with one of
 * three address prefixes. On a match it stops scanning, expands the identifier that follows the
 * prefix with ExpandTail, and passes it to found_bp2 on the main thread. Text that matches no
 * prefix is ignored and scanning carries on. The host starts and stops scanning through
 * AppearAction and DisappearAction. The escape button stops scanning and hands control back to the
 * state object through OnButton1.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
    public partial class BloodPressure2QRCode : RelativeLayout
    {
        /// <summary>
        /// Prefixes are compared against the scan text without regard to case, and everything after
        /// the matched prefix becomes the identifier.
        /// </summary>
        private static string web_bp2_1 = "http://www.bp-devices.example/devices/bloodpressure2?id=";
        private static string web_bp2_2 = "http://www.bp-devices.example/bp2?id=";
        private static string web_bp2_3 = "http://bit.ly/2qNXJcz?id=";


        public BloodPressure2QRCode(BluetoothBloodPressure2State_QR _state,
                                    Action<string> found_bp2)
		{
            InitializeComponent();

            // Each prefix is tested in its own if block rather than with else-if, and only a
            // matching block stops the scanner.
            _scanner.OnScanComplete += (type, data, text) =>
           {
               // Trimming first lets a scan with surrounding whitespace still match a prefix.
               text = text.Trim();

               if (text.StartsWith(web_bp2_1, StringComparison.OrdinalIgnoreCase))
               {
                    // Stop scanning - we have found our device
                    _scanner.IsScanning = false;

                    string tail = text.Substring(web_bp2_1.Length);

                    // For example, a prefix followed by "p42" yields "PINKCS80B42".
                    tail = ExpandTail(tail);

                    // Call back on the main thread
                    Device.BeginInvokeOnMainThread(() =>
                   {
                       found_bp2(tail);
                   });

               }

               if (text.StartsWith(web_bp2_2, StringComparison.OrdinalIgnoreCase))
               {
                    // Stop scanning - we have found our device
                    _scanner.IsScanning = false;

                   string tail = text.Substring(web_bp2_2.Length);
                   tail = ExpandTail(tail);

                    // Call back on the main thread
                    Device.BeginInvokeOnMainThread(() =>
                   {
                       found_bp2(tail);
                   });

               }

               if (text.StartsWith(web_bp2_3, StringComparison.OrdinalIgnoreCase))
               {
                    // Stop scanning - we have found our device
                    _scanner.IsScanning = false;

                   string tail = text.Substring(web_bp2_3.Length);
                   tail = ExpandTail(tail);

                   // Call back on the main thread
                   Device.BeginInvokeOnMainThread(() =>
                   {
                       found_bp2(tail);
                   });

               }
           };

            _esc_btn.Clicked += (sender, e) =>
           {
               // Scanning stops before the state object is told, so no scan result arrives during
               // the transition.
               _scanner.IsScanning = false;
               _state.OnButton1();
           };

        }

        /// <summary>
        /// Only a leading lowercase "p" or "b" is replaced, because the check is ordinal and
        /// case-sensitive, so "P42" comes back unchanged and an empty tail stays empty.
        /// </summary>
        private string ExpandTail(string tail)
        {
            tail = tail.Trim();
            if (tail.StartsWith("p", StringComparison.Ordinal))
            {
                return "PINKCS80B" + tail.Substring(1);
            }
            if (tail.StartsWith("b", StringComparison.Ordinal))
            {
                return "BLUECS80B" + tail.Substring(1);
            }
            return tail;
        }

        public Action AppearAction
        {
            get
            {
                // Each get returns a new delegate, and starting the scanner is posted to the main
                // thread only when that delegate runs.
                return () =>
               {
                    // Call back on the main thread
                    Device.BeginInvokeOnMainThread(() =>
                   {
                        _scanner.IsScanning = true;
                   });
               };
            }
        }

        public Action DisappearAction
        {
            get
            {
                return () =>
               {
                   // Unlike AppearAction, this stops scanning directly on whichever thread calls
                   // the delegate.
                   _scanner.IsScanning = false;
               };
            }
        }

        ~BloodPressure2QRCode()
        {
        }
	}
}
