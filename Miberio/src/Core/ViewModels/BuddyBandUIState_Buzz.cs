/*
 * Screen shown after the connect step has written to the alert characteristic: Yes hands the band
 * to the BuddyBand service and shows its status, No rejects the device.
 */
using Miberio.Core.Interfaces;

using Xamarin.Forms;
using Miberio;

namespace Miberio.Core.ViewModels
{
	public class BuddyBandUIState_Buzz : BuddyBandUIState_Base
	{
		public BuddyBandUIState_Buzz(BuddyBandUIViewModel model)
			: base(model, "Buzz")
		{
			TopText = "Connecting...";
			BottomText = "Is your BuddyBand buzzing?";
			Image = "buddyband_buzzing.jpg";
			Button1Label = "Yes";
			Button1Style = "Next";
			Button2Label = "No";
			Button2Style = "Back";
		}

		public override void OnButton1()
		{
			Model.BuddyBandService.ConnectToBand(Model.Bluetooth);
			State = Model.State_Status;
		}

		public override void OnButton2()
		{
			// A uuid in RejectedDevices is skipped by both scanning screens until Start Over
			// clears the list.
			Model.RejectedDevices.Add (Model.LastDevice);
			State = Model.State_WrongBand;

		}
	}
}
