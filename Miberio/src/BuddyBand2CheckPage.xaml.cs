/*
 * Collects height, weight and stride length, showing each value entry only once its unit picker
 * has a selection and the placeholder otherwise. The Next button stays disabled until all three
 * unit pickers are set. On click, Next reads the stored stride length from the data model and
 * shows an alert if it is below 1. Otherwise it drops focus, waits 500 ms and calls the state's
 * OnNextButton on the main thread.
 */
using SelviTro;
using System;
using System.Text;
using System.Threading.Tasks;
using Vernacular.Xaml;
using Xamarin.Forms;

namespace Miberio
{
    public partial class BuddyBand2CheckPage : StackLayout
    {
        public BuddyBand2CheckPage(IBuddyBand2CheckState state)
        {
            // Assigned before InitializeComponent so resource lookups made while the XAML loads
            // can find the theme entries.
            Resources = Theme.GetResourceDictionary();

            InitializeComponent();
            // The "Stride-length" type string must match the one read back in the Next handler.
            stride_input.SetDelegate(new CurrentTrackerValueDelegate(stride_input, "Stride-length"), true);
            weight_input.SetDelegate(new CurrentTrackerValueDelegate(weight_input, "Weight"), true);
            height_input.SetDelegate(new CurrentTrackerValueDelegate(height_input, "Height"), true);

            // A SelectedIndex of -1 means no unit is chosen, so the placeholder shows instead of
            // the entry; the handlers below repeat this on each change.
            height_input.IsVisible = height_units_input.SelectedIndex != -1;
            no_height_input.IsVisible = height_units_input.SelectedIndex == -1;
            weight_input.IsVisible = weight_units_input.SelectedIndex != -1;
            no_weight_input.IsVisible = weight_units_input.SelectedIndex == -1;
            stride_input.IsVisible = units_input.SelectedIndex != -1;
            no_stride_input.IsVisible = units_input.SelectedIndex == -1;
            
            height_units_input.SelectedIndexChanged += HeightUnitsSet;
            weight_units_input.SelectedIndexChanged += WeightUnitsSet;
            units_input.SelectedIndexChanged += UnitsSet;

            _next.IsEnabled = NextEnabled();
            
            _next.Clicked += (o, e) =>
            {
                // Reads from the data model rather than the entry's text, so the check depends on
                // the value the delegate has stored.
                double stride_length = CommonApp.CurrentCommonApp.getDataModel().GetLatestNumericValueForType("Stride-length");
                // Any stored value under 1 is rejected, for example 0 or 0.8.
                if (stride_length < 1)
                {
                    CommonApp.CurrentCommonApp.DisplayAlert1
                    (Catalog.GetString("Error: No Stride Length entered"),
                        Catalog.GetString("We ask for your stride length so that we can convert the number of steps you take into the distance you have walked\n\nPlease ensure that the correct value is entered"),
                        Catalog.GetString("OK"));
                    return;
                }

                Unfocus();
                // The continuation runs off the UI thread, so BeginInvokeOnMainThread brings
                // OnNextButton back to it.
                Task.Delay(500).ContinueWith(t =>
                {
                    Device.BeginInvokeOnMainThread(() => { state.OnNextButton(); });
                });
            };
        }

        public bool NextEnabled()
        {
            // Only unit selections are checked here; stride length is checked on click instead.
            if (weight_units_input.SelectedIndex < 0 || height_units_input.SelectedIndex < 0 || units_input.SelectedIndex < 0)
            {
                return false;
            }


            return true;
        }

        void HeightUnitsSet(object sender, EventArgs e)
        {
            height_input.IsVisible = height_units_input.SelectedIndex != -1;
            no_height_input.IsVisible = height_units_input.SelectedIndex == -1;
            _next.IsEnabled = NextEnabled();
        }

        void WeightUnitsSet(object sender, EventArgs e)
        {
            weight_input.IsVisible = weight_units_input.SelectedIndex != -1;
            no_weight_input.IsVisible = weight_units_input.SelectedIndex == -1;
            _next.IsEnabled = NextEnabled();
        }

        void UnitsSet(object sender, EventArgs e)
        {
            stride_input.IsVisible = units_input.SelectedIndex != -1;
            no_stride_input.IsVisible = units_input.SelectedIndex == -1;
            _next.IsEnabled = NextEnabled();
        }
    }
}
