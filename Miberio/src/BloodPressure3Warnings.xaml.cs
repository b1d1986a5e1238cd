/*
 * Scrollable view of blood pressure warnings with three buttons: two open external guide documents
 * through the shared app object, and the done button pops this view off the navigation stack.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
    public partial class BloodPressure3Warnings : ScrollView
    {
        public BloodPressure3Warnings()
        {
            // Set before InitializeComponent so the markup can resolve theme resources while it
            // loads.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();
            // Handlers are attached after InitializeComponent, since the named controls exist only
            // once the markup has loaded.
            _done.Clicked += _done_Clicked;
            _full_button.OnClickEvent += _full_button_OnClickEvent;
            _quick_button.OnClickEvent += _quick_button_OnClickEvent;
        }
        private void _quick_button_OnClickEvent(object sender, EventArgs e)
        {
            CommonApp.CurrentCommonApp.OpenExternal("https://www.monitor-vendor.example/wp-content/uploads/bloodpressure3_quick_guide.pdf");
        }

        private void _full_button_OnClickEvent(object sender, EventArgs e)
        {
            CommonApp.CurrentCommonApp.OpenExternal("https://www.monitor-vendor.example/wp-content/uploads/bloodpressure3_manual.pdf");

        }

        private void _done_Clicked(object sender, EventArgs e)
        {
            // Returns to the previous page.
            CommonApp.CurrentCommonApp.PopDirect();
        }
    }
}
