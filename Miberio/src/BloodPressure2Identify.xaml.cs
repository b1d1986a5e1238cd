/*
 * Builds a themed view whose two buttons forward clicks to the given scan-preparation state.
 */
using Xamarin.Forms;
using Vernacular.Xaml;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	public partial class BloodPressure2Identify: StackLayout
	{
		public BloodPressure2Identify (BluetoothBloodPressure2State_PrepForScan _state)
		{
			// Set before InitializeComponent so the XAML's resource lookups resolve against the
			// theme.
			Resources = Theme.GetResourceDictionary();
			InitializeComponent ();

			_identify_btn.Clicked += (sender, e) => { _state.OnButton1 (); };
			_change_btn.Clicked += (sender, e) => { _state.OnButton2 (); };
		}
	}
}
