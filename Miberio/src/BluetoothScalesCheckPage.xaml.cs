/*
 * Collects weight units, height units, gender and a height value before a scales check continues.
 * Each picker's change handler recomputes whether the next button is enabled, and the height
 * editor is shown only once height units are chosen. Clicking next reads the shared model's latest
 * height, then either alerts or hands control to the supplied state after a short delay.
 */
using System;
using SelviTro;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular;
using System.Threading.Tasks;

namespace Miberio {
    public partial class BluetoothScalesCheckPage : StackLayout {
        /// <summary>
        /// Shared data model; read on each next click to check the stored height.
        /// </summary>
        DataModel model_;

        public BluetoothScalesCheckPage (IBluetoothScalesCheckState state)
		{
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent ();

            model_ = CommonApp.CurrentCommonApp.getDataModel();
            height_input.SetDelegate(new CurrentTrackerValueDelegate(height_input, "Height"), true);

            // Reflect settings of initial values
            height_input.IsVisible = !(height_units_input.SelectedIndex == -1);
            no_height_input.IsVisible = height_units_input.SelectedIndex == -1;

            // wire up events
            height_units_input.SelectedIndexChanged += HeightUnitsSet;
            weight_units_input.SelectedIndexChanged += WeightUnitsSet;
            gender_input.SelectedIndexChanged += GenderSet;
            _next.IsEnabled = NextEnabled ();

            _next.Clicked += (object sender, EventArgs e) => {
                // A height below 1.0 counts as missing, including the 0.0 default returned when no
                // height is stored.
                if (model_.GetLatestNumericValueForType("Height", 0.0) < 1.0) {
                    CommonApp.CurrentCommonApp.DisplayAlert1(Catalog.GetString("Error: No height found"), Catalog.GetString("Body composition analysis requires an accurate height to be entered.\n\nPlease use the height editor on this page to enter your height."), Catalog.GetString("OK"));
                } else {
                    Unfocus(); // ensures all editors have saved their values

                    // Slight delay to let the UI values propagate to the model
                    Task.Delay(500).ContinueWith(t => {
                        // The delay continuation runs off the UI thread, so the state callback is
                        // marshalled back to the main thread.
                        Device.BeginInvokeOnMainThread(() => {

                            state.OnNextButton();
                        });
                    });
                }
            };

        }
	
        /// <summary>
        /// Pickers report -1 when nothing is chosen, so next is enabled only when all three pickers
        /// have a selection.
        /// </summary>
        public bool NextEnabled() {
            // Enable / disable next button
            if (weight_units_input.SelectedIndex < 0 || height_units_input.SelectedIndex < 0 || gender_input.SelectedIndex < 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps the editor and its placeholder mutually exclusive, matching the setup done in the
        /// constructor.
        /// </summary>
        void HeightUnitsSet (object sender, EventArgs e)
        {
            // Show / hide height input based on whether units have been set
            height_input.IsVisible = !(height_units_input.SelectedIndex == -1);
            no_height_input.IsVisible = height_units_input.SelectedIndex == -1;
            _next.IsEnabled = NextEnabled ();
        }

        void WeightUnitsSet (object sender, EventArgs e)
        {
            _next.IsEnabled = NextEnabled ();
        }

        void GenderSet (object sender, EventArgs e)
        {
            _next.IsEnabled = NextEnabled ();
        }
    }
}
