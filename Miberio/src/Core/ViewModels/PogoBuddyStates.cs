/*
 * Setup states for the POGO buddy pedometer. Each state sets its own prompt text and image, and
 * overrides only the events it reacts to. Assigning State moves the owning view model to its next
 * state. Plug-pogo goes to downloading, and downloading goes to plug-device when the download
 * finishes. When a device-ready event arrives, the state starts the POGO script with an empty
 * buffer and hands off to the model's wait state.
 */
using Xamarin.Forms;
using Miberio.Core.Interfaces;
using Miberio.Interfaces;

using Miberio.Core;


namespace Miberio.Core.ViewModels
{
	public class PogoBuddyState_PlugPogo : PogoBuddyState {

		public PogoBuddyState_PlugPogo(PogoBuddyViewModel model) : base(model,"Plug Pogo") 
		{
			TopText = "Plug in the POGO"; 
			BottomText = "Plug the POGO into your headset port, and click the POGO's on button";
			Image = "usb_bstep_03.jpg";
		}

		public override void OnPogoReady () 
		{
			State = Model.State_Downloading;
		}
	}

	public class PogoBuddyState_Downloading : PogoBuddyState {

		public PogoBuddyState_Downloading(PogoBuddyViewModel model) : base(model,"Downloading") 
		{
			TopText = "Setting up the Pogo";
			BottomText = string.Empty;
			Image = "usb_bstep_03.jpg";
			IsBusy = true;
		}

		public override void OnDeviceReady () 
		{
			Model.Pogo.run(new byte[]{ },0);
			State = Model.State_Wait;
		}

		/// <summary>
		/// A finished download moves on to asking for the pedometer. It does not start the script.
		/// </summary>
		public override void OnDownloadComplete () {
			State = Model.State_PlugDevice;
		}

	
	
	}

	public class PogoBuddyState_PlugDevice : PogoBuddyState {

		public PogoBuddyState_PlugDevice(PogoBuddyViewModel model) : base(model, "Plug Device")
		{
			TopText = "Plug the Buddy Pedometer into the POGO";
			BottomText = "Plug in the Buddy Pedometer";
			Image = "usb_bstep_02.jpg";
		}
		
			
		public override void OnDeviceReady () 
		{
			Model.Pogo.run(new byte[]{ },0);
			State = Model.State_Wait;
		}

	}


}
