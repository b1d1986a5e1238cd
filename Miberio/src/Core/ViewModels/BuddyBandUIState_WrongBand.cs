/*
 * Identify screen shown after the user said the found band was not buzzing. It scans again while
 * skipping rejected uuids, and waits for both a discovery and a Next click as the first scan
 * screen does. Start Over empties RejectedDevices before returning to that first screen.
 */
using System;
using System.Linq;
using Xamarin;
using Xamarin.Forms;
using Miberio;

namespace Miberio.Core.ViewModels
{
	public class BuddyBandUIState_WrongBand : BuddyBandUIState_Base
	{
		private bool WasClicked;
		public BuddyBandUIState_WrongBand(BuddyBandUIViewModel model) :
			base(model, "Wait for Press")
		{
			TopText = "Wrong Band";
			BottomText = "We found the wrong BuddyBand.  We'll ignore that one for now.\n\nPress the button on your BuddyBand again, then click Next.\n\nClick Start over to include this band in a new search";
			Image = "buddyband_identify.jpg";
			Button1Label = "Next";
			Button1Style = "Next";
			Button2Label = "Start Over";
			Button2Style = "Back";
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
		public override void OnButton2()
		{
			// After this every band the user turned down is eligible again.
			Model.RejectedDevices.Clear();
			State = Model.State_NotConnected;
		}
		public override void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services)
		{
			if (!name.Contains("Vidonn"))
				return;

			if (Model.RejectedDevices.Contains(uuid))
			{
				Logger.Log("Previously rejected {0}", uuid);
				return;
			}
			Model.LastDevice = uuid;
			// A discovery before Next only remembers the uuid; once Next has been pressed, the
			// first acceptable band found connects at once.
			if (WasClicked)
			{
				State = Model.State_WaitForConnect;
			}
		}

	}
}
