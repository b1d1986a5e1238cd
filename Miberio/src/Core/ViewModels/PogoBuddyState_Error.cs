/*
 * Error screen for the Pogo flow; Next restarts from the plug-in-the-Pogo state.
 */
using Miberio.Core;
using Xamarin.Forms;

namespace Miberio.Core.ViewModels
{
	public class PogoBuddyState_Error : DeviceState
	{
		public PogoBuddyState_Error(PogoBuddyViewModel model)
			: base(model, "Error")
		{
			TopText = "There was an error";
			BottomText = "Something went wrong.  Press next to try again";
			Button1Label = "Next";
			Button1Style = "Next";
			Image = "usb_bstep_01.jpg";
		}

		public override void OnButton1()
		{
			// The model is reached through RawModel with an as cast.
			State = (RawModel as PogoBuddyViewModel).State_PlugPogo;
		}
	}
}
