/*
 * Presents a scrollable Xamarin.Forms view with two Bluetooth buttons and a manual button, and
 * forwards each button's click to the matching callback passed in by the caller.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Miberio
{
    public partial class PeakflowManualBluetoothChoice : ScrollView
    {
        public PeakflowManualBluetoothChoice(System.Action<IList<string>, string> done_action,                                        
                                             System.Action bluetooth1,
                                             System.Action bluetooth2,
                                             System.Action manual)
        {
            // Set the theme dictionary before InitializeComponent so resource references in the
            // markup can resolve when the controls are built.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            // The handlers ignore the sender and event arguments and call the callbacks with no
            // data.
            _bluetooth1.Clicked += (sender, e) =>
            {
                bluetooth1();
            };

            _bluetooth2.Clicked += (sender, e) =>
            {
                bluetooth2();
            };

            _manual.Clicked += (sender, e) =>
            {
                manual();
            };
        }
    }
}
