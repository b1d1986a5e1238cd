/*
 * Connects to the chosen band, asking for both the alert service and the band's own service, and
 * on success writes 2 to the alert characteristic so the user can confirm which band is buzzing
 * before going to the Buzz screen.
 */
using Miberio.Interfaces;
using Xamarin.Forms;
using Miberio;

namespace Miberio.Core.ViewModels
{
	public class BuddyBandUIState_WaitForConnect : BuddyBandUIState_Base
	{
		private int _retries;

		public BuddyBandUIState_WaitForConnect(BuddyBandUIViewModel model) : base(model, "Wait for Connect")
		{
		}

		public override void StateStarted()
		{
			base.StateStarted();
			_retries = 0;
			Model.Bluetooth.connectDevice(Model.LastDevice, BuddyBandUUIDs.svc1, BuddyBandUUIDs.svc2);
			TopText = "Connecting";
			BottomText = "Looking for your BuddyBand";
			Image = "buddyband_connecting.jpg";
			IsBusy = true;
		}

		public override void OnBluetoothDeviceConnected()
		{
			TopText = "Connected";
			BottomText = "Buzzing the BuddyBand";
			Image = "buddyband_buzzing.jpg";
			// In the standard Alert Level characteristic that 2a06 names, 2 is the high alert
			// level.
			var buf = new byte[]{2}; 
			Model.Bluetooth.writeCharacteristic(BuddyBandUUIDs.alert_char, buf);
			State = Model.State_Buzz;
		}

		public override void OnBluetoothDeviceNotConnected()
		{
			Logger.Log("Retrying Buzz connect {0}",_retries);
			base.OnBluetoothDeviceNotConnected();

			_retries++;
			// Four connect attempts in all: failures one to three each retry, and the fourth
			// failure, with _retries reaching 4, goes to the error screen.
			if (_retries == 4)
			{
				State = Model.State_Error;
				return;
			}
			Model.Bluetooth.connectDevice(Model.LastDevice, BuddyBandUUIDs.svc1, BuddyBandUUIDs.svc2);

		}

	}
}
