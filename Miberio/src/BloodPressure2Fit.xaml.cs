/*
 * Layout whose take-reading button forwards each click to the state object passed in;
 * SetButtonVisibility shows or hides that button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class BloodPressure2Fit : StackLayout
    {
        public BloodPressure2Fit (BluetoothBloodPressure2State_Fit _state) {
            // Must run before the handler is attached, because it creates _take_reading_btn from
            // the XAML.
            InitializeComponent ();

            // Button
            _take_reading_btn.Clicked += (sender, e) => {
                _state.OnButton1 (); };
        }

        public void SetButtonVisibility (bool vis) {
            _take_reading_btn.IsVisible = vis;
        }
    }
}
