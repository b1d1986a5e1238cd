/*
 * A content view whose SetPin writes the given text into _pin's Text.
 */
using Xamarin.Forms;

namespace Miberio
{
	public partial class PinSlide : ContentView
	{
		public PinSlide ()
		{
			InitializeComponent ();
		}

		public void SetPin(string pin)
		{
			_pin.Text = pin;
		}
	}
}
