/*
 * Waits for the pedometer once the Pogo is attached. A device-ready event starts the script with
 * an empty buffer, and the script's 255 2 message also leads to Read. When the timer started with
 * 10 fires, only the text changes, asking for the Buddy to be unplugged; unplugging returns to the
 * plug-device screen.
 */
using Miberio.Core;
using Miberio.Interfaces;
using Xamarin.Forms;
namespace Miberio.Core.ViewModels
{
	public class PogoBuddyState_Wait : PogoBuddyState
	{
		public PogoBuddyState_Wait(PogoBuddyViewModel model)
			:base(model, "Wait")
		{
			TopText = "Waiting for the Buddy Pedometer to respond";
			BottomText = string.Empty;
			IsBusy = true;
			Image = "usb_bstep_01.jpg";
		}

		public override void StateStarted()
		{
			base.StateStarted();
			StartTimer(10);
		}

		public override void OnTimer()
		{
			TopText = "Buddy not responding";
			BottomText = "Please unplug your Buddy from the Pogo";
		}

		public override void OnDeviceReady()
		{
			Model.Pogo.run(new byte[0],0);
			State = Model.State_Read;
		}

		public override void OnPogoUSBDisconnected ()
		{
			DefaultUSBDisconnected();
			State = Model.State_PlugDevice;
		}


		public override void OnPogoDataReceived (byte[] data)
		{
			base.OnPogoDataReceived (data);
					
			var fella = data.decodePogoData();

			if (fella.HasDataKey(255, 2))
			{
				State = Model.State_Read;
			}
		}
	}
}
