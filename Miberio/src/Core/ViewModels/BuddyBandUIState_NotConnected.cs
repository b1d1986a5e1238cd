/*
 * Scan screen that needs both a discovered band and a Next click, in either order, before it moves
 * on to connecting. StateStarted clears LastDevice and the click flag and starts scanning. Each
 * acceptable discovery overwrites LastDevice, so the newest band wins, and whichever event comes
 * second triggers the move.
 */
using System;
using System.Linq;
using Xamarin;
using Xamarin.Forms;
using Miberio;

namespace Miberio.Core.ViewModels
{
	public class BuddyBandUIState_NotConnected : BuddyBandUIState_Base
	{
		private bool WasClicked;
		public BuddyBandUIState_NotConnected(BuddyBandUIViewModel model) :
			base(model, "Wait for Press")
		{
			TopText = "Identify your BuddyBand";
			BottomText = "Press the button on your BuddyBand, then click Next.";
			Image = "buddyband_identify.jpg";
			Button1Label = "Next";
			Button1Style = "Next";
		}
		public override void StateStarted()
		{
			base.StateStarted();
			Model.LastDevice = Guid.Empty;
			WasClicked = false;
			Model.Bluetooth.startScanning();
		}
		public override void OnButton1()
		{
			WasClicked = true;
			if (Model.LastDevice != Guid.Empty)
			{

				State = Model.State_WaitForConnect;
			}
		}
		public override void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services)
		{
			// Devices whose name lacks the expected text are ignored, as are rejected uuids.
			if (!name.Contains("Vidonn"))
				return;

			if (Model.RejectedDevices.Contains(uuid))
			{
				Logger.Log("Previously rejected {0}", uuid);
				return;
			}
			Model.LastDevice = uuid;
			if (WasClicked)
			{
				State = Model.State_WaitForConnect;
			}
		}

	}
}
