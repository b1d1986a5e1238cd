/*
 * Pairs with the connected device in steps driven by its replies on the notify characteristic. On
 * start it asks for the version; a reply with bond code 0 means it is already bonded, otherwise a
 * random six-digit PIN is sent and shown for the user to compare. Pressing Yes sends the bond
 * request and starts a repeating timer that reinitialises Bluetooth. A 0x80 reply with 0x01
 * finishes by making the device active; any other 0x80 result, a No press or a disconnect returns
 * to the connection instructions.
 */
using System;

namespace Miberio
{
	public class BuddyBand2UIState_Pair1 : GenericBluetoothState<BuddyBand2UI>
	{
		public BuddyBand2UIState_Pair1(BuddyBand2UI model) : base(model, null)
		{
			TitleText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Pairing with your {0}", "Buddyband2, Puffclicker, etc"), StateMachine.UIDelegate.DeviceName());
			TopText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Connecting to the {0} that you have selected"), StateMachine.UIDelegate.DeviceName());
			Image = StateMachine.UIDelegate.IdentifyImage();

			Button1Label = null;
			Button2Label = null;
			Content = new PinSlide();
		}

		void InitiateBond()
		{
            // The user id is sent as four bytes, least significant first; for example, 0x01020304
            // becomes 04 03 02 01 after the 0x80 command byte and the bonding flag.
            uint user_id = (uint)StateMachine.DataModel.GetUserId(-1, true);
			byte[] payload = new byte[6];

			payload[0] = 0x80;
			payload[1] = (byte)(StateMachine.UIDelegate.UseBonding() ? 1 : 0);
			payload[2] = (byte)(user_id & 0xFF);
			payload[3] = (byte)((user_id >> 8) & 0xFF);
			payload[4] = (byte)((user_id >> 16) & 0xFF);
			payload[5] = (byte)((user_id >> 24) & 0xFF);

			StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, payload);
            Log("Initiated bond for user {0}", user_id);
		}

		public override void StateStarted()
		{
			base.StateStarted();
			BottomText = Vernacular.Catalog.GetString("Requesting version");
			RequestVersion();
		}

        public override void OnButton2()
        {
            // Content is cleared below, so a second press after bonding has started returns here
            // without resending the request.
            if(StateMachine.Bluetooth == null || Content == null)
            {
                return;
            }
           
            Image = StateMachine.UIDelegate.IdentifyImage();
            if(StateMachine.UIDelegate.UseBonding())
            {
                TopText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Bonding with your {0}. If you get a popup asking you if you wish to pair, please say Yes"), StateMachine.UIDelegate.DeviceName());	
            }
            else
            {
                TopText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Bonding with your {0}"), StateMachine.UIDelegate.DeviceName());	
            }
            Content = null;
            Button1Label = null;
            Button2Label = null;
            BottomText = "";

			InitiateBond();
            // OnTimer restarts the timer each time it fires, so reinitialising repeats at this
            // interval.
            StartTimer(3);	
        }

        public override void OnTimer()
        {
            Log("Reinitialising");
            StateMachine.Bluetooth.reInitialise();
            StartTimer(3);
        }

        private void RequestVersion()
        {
            byte[] payload = new byte[1];
            payload[0] = 0x40;
            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, payload);
            Log("Requested Version");
        }

		public override void OnButton1()
        {
			State = (SelviTro.DeviceState)StateMachine.State_ConnectInstructions;
        }
		private void SendPincode()
		{
			uint pin_code = (uint)new Random().Next();
			// Keeps the PIN in 0..999999 so it fits six shown digits; for example, 42 is shown as
			// "000042", and 123456 (0x0001E240) is sent as 85 40 E2 01 00.
			pin_code %= 1000000;

			BottomText = null;
			Image = null;
			(Content as PinSlide).SetPin(pin_code.ToString("000000"));

			TopText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Is your {0} displaying the following number?"), StateMachine.UIDelegate.DeviceName());
			Button1Label = Vernacular.Catalog.GetString("No");
			Button2Label = Vernacular.Catalog.GetString("Yes");

			byte[] payload = new byte[5];
			payload[0] = 0x85;	// Sending pin ID code
			payload[1] = (byte)(pin_code & 0xFF);
			payload[2] = (byte)((pin_code>>8) & 0xFF);
			payload[3] = (byte)((pin_code >> 16) & 0xFF);
			payload[4] = (byte)((pin_code >> 24) & 0xFF);

			StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, payload);
		}

		public override void OnBluetoothDeviceConnected()
		{
			// After a connection the exchange starts again from the version request.
			RequestVersion();
		}

        public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
        {
            base.OnBluetoothDataReceived(characteristic, data);

			// Debug messages are only logged: the text runs from index 2 and leaves out the final
			// byte, and byte 1 is logged as a number.
			if(data.Length >= 2 && data[0] == 0x42)
			{
				string tmp = System.Text.Encoding.UTF8.GetString(data, 2, data.Length - 3);
				Log("DEBUG {0} {1}", data[1], tmp);
				return;
			}

			string str = "";
			for(int i = 0; i < data.Length; i++)
			{
				str = string.Format("{0} {1:X2}", str, (int)(data[i]));
			}
			Log("Received data len={0} data={1}", data.Length, str);

			if(data.Length == 2 && data[0] == 0x80 && data[1] == 0x01)
			{
				BondMade();
			}
			else if(data.Length == 2 && data[0] == 0x80 && data[1] != 0x01)
			{
				State = (SelviTro.DeviceState)StateMachine.State_ConnectInstructions;
			}
			else if(data.Length == 4 && data[0] == 0x40)
			{
				Log("Version is {0} bond code {1}", data[3], data[2]);
				// Bond code 0 means no PIN exchange is needed; while the PIN slide is still
				// present, a non-zero code triggers SendPincode, and once Yes has removed the
				// slide, further version replies do nothing.
				if(data[2] == 0)
				{
					Log("Version indicates bond");
					BondMade();
				}
				else if(Content != null)
				{
					Log("Sending Pin Code");
					SendPincode();
				}
			}
		}

		void BondMade()
        {
			StateMachine.UIDelegate.SetActiveDevice(StateMachine.CurrentDevice);
            this.Done();
        }

        public override void OnBluetoothDeviceDisconnected()
        {
            base.OnBluetoothDeviceDisconnected();
            State = (SelviTro.DeviceState)StateMachine.State_ConnectInstructions;
        }
	}
}
