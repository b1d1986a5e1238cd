/*
 * Shown after four failed connect attempts; both buttons go back to the scan screen, but Try
 * Another Band first rejects the current device.
 */
using Xamarin.Forms;
using Miberio;

namespace Miberio.Core.ViewModels
{
	public class BuddyBandUIState_Error : BuddyBandUIState_Base
	{
		public BuddyBandUIState_Error(BuddyBandUIViewModel model) :
			base(model, "Error")
		{
			TopText = "Can't connect to the BuddyBand.";
			BottomText = "Please make sure the batteries are charged and the BuddyBand isn't being used by any other device.";
			Button1Label = "Try Again";
			Button1Style = "Next";
			Button2Label = "Try Another Band";
			Button2Style = "Back";
		}
		public override void OnButton1()
		{
			// LastDevice is not cleared here because the scan screen resets it to Guid.Empty when
			// it starts.
			State = Model.State_NotConnected;
		}
		public override void OnButton2()
		{
			Model.RejectedDevices.Add(Model.LastDevice);
			State = Model.State_NotConnected;
		}
	}
}
