/*
 * Shows a pairing PIN with yes and no buttons, passing yes taps to the pair state's OnButton1 and
 * no taps to OnButton2.
 */
using Xamarin.Forms;
using SelviTro;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	public partial class PuffClickerVerifySlide : StackLayout
	{
		public PuffClickerVerifySlide(BuddyBand2UIState_Pair1 pair_state) {

			// Set before InitializeComponent, so resource lookups made while the XAML loads can
			// find the theme's entries.
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent ();

			_no.Clicked += delegate {
				pair_state.OnButton2 ();
			};

			_yes.Clicked += delegate {
				pair_state.OnButton1 ();
			};
				
		}

		public void SetPin(string pin) {
			_pin.Text = pin;
		}
	}
}
