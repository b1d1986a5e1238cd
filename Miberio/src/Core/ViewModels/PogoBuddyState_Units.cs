/*
 * Asks whether to change the pedometer's units to match the user's preference; both choices
 * continue to Setup.
 */
using Miberio.Core;
using Xamarin.Forms;
using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
	public class PogoBuddyState_Units : PogoBuddyState
	{
		public PogoBuddyState_Units(PogoBuddyViewModel model)
			:base(model, "Units")
		{
			TopText = "Changing Units";
			BottomText = "The units in your Buddy Pedometer are different from your preferences";
			Button1Label = "Change Units";
			Button1Style = "Back";
			Button2Label = "Leave Units";
			Button2Style = "Next";
			Image = "usb_bstep_01.jpg";
		}

		public override void OnButton1()
		{
			// Only bit 0 is rewritten, so 0x03 with a non-metric user becomes 0x02 and other bits
			// stay as the pedometer reported.
			var setup = (byte)(Model.State_Setup.setup_buffer[0]&0xfe);
			if (Model.Authentication.CurrentUserSettings.ismetric)
			{
				setup |= 1;
			}

			Model.State_Setup.setup_buffer[0] = setup;
			State = Model.State_Setup;
		}

		public override void OnButton2()
		{
			State = Model.State_Setup;
		}

	}
}
