/*
 * Pairs the band with the signed-in user through a short command exchange. On start it asks the
 * band for its version with 0x40. When the four-byte reply comes back, it writes a random
 * six-digit PIN with 0x85 and shows the same number on screen. If the user confirms, it writes
 * 0x80 with an OS flag and the user id. A reply of 0x80 0x01 hands the link to the band service
 * and opens the status screen. Any other 0x80 reply, or a disconnect, returns to not-connected.
 */
using System;
using System.Security.Cryptography;
using Xamarin.Forms;

namespace Miberio.Core.ViewModels
{
    public class BuddyBand2UIState_Pair1 : BuddyBand2UIState_Base
    {
        public BuddyBand2UIState_Pair1(BuddyBand2UIViewModel model) : base(model, "Pair1")
        {
            this.TopText = "Pairing with your BuddyBand2";
            this.BottomText = "Connecting to the BuddyBand2";
			Image = "buddyband2_identify_screen.png";
            this.Button1Label = "Yes";
            this.Button1Style = "Next";
            this.Button2Label = "No";
        }

        public override void StateStarted()
        {
            base.StateStarted();
            this.BottomText = "Requesting version";
            var command = new byte[]{0x40};

            //Ensure we can continue reading.
            this.Model.Bluetooth.startNotifying(BuddyBand2UUIDs.read_char);
            // Notifying is started before the request is written, so the band's reply to 0x40
            // reaches OnBluetoothDataReceived.
            this.Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, command);
        }

        public override void OnButton1()
        {
            if (this.Model.Bluetooth == null) return;
            this.BottomText = "Bonding with your BuddyBand2. If you get a popup asking you if you wish to pair, please say Yes";

            // The layout is 0x80, then 1 on iOS and 0 elsewhere, then the uid least significant
            // byte first. For example, uid 0x01020304 on iOS gives 80 01 04 03 02 01.
            byte[] bytes = new byte[6];
			uint uid = (uint)this.Model.Authentication.CurrentUserSettings.uid;
			bytes[0] = 0x80;
            var osType = (Xamarin.Forms.Device.OS == TargetPlatform.iOS) ? 1 : 0;
			bytes[1] = (byte)(osType);
		    bytes[2] = (byte)(uid >> 0 & 0xFF);
		    bytes[3] = (byte)(uid >> 8 & 0xFF);
		    bytes[4] = (byte)(uid >> 16 & 0xFF);
		    bytes[5] = (byte)(uid >> 24 & 0xFF);

            this.Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, bytes);

        }
        public override void OnButton2()
        {
            this.State = Model.State_NotConnected;
        }

        void SendPincode()
        {
            var uid = NextPinValue();
            // D6 pads the number to six digits, so 42 is shown as 000042.
            this.BottomText = $"Is your BuddyBand2 displaying the following number?\n\n{uid:D6}";
            byte[] bytes = new byte[5];
            // The PIN goes out least significant byte first after 0x85. For example, 123456
            // (0x0001E240) gives 85 40 E2 01 00.
            bytes[0] = 0x85;
            bytes[1] = (byte)(uid >> 0 & 0xFF);
            bytes[2] = (byte)(uid >> 8 & 0xFF);
            bytes[3] = (byte)(uid >> 16 & 0xFF);
            bytes[4] = (byte)(uid >> 24 & 0xFF);
            this.Model.Bluetooth.writeCharacteristic(BuddyBand2UUIDs.write_char, bytes);
        }

        private static uint NextPinValue()
        {
            var buffer = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                uint value;
                do
                {
                    rng.GetBytes(buffer);
                    value = BitConverter.ToUInt32(buffer, 0);
                } while (value >= 4294000000u);
                // The result is always in 0..999999 and fits the six-digit display.
                return value % 1000000;
            }
        }

        public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
        {
            base.OnBluetoothDataReceived(characteristic, data);
            // 0x80 0x01 means the band accepted the bond. Together with the next check, this
            // covers every 0x80 reply exactly once.
            if (data.Length == 2 && data[0] == 0x80 && data[1] == 0x01)
            {
                this.Model.BuddyBand2Service.ConnectToBand(this.Model.Bluetooth);
				this.State = Model.State_Status;
            }
            if (data.Length == 2 && data[0] == 0x80 && data[1] != 0x01)
            {
                this.State = Model.State_NotConnected;
            }
            //Version
            if (data.Length == 4 && data[0] == 0x40)
            {
                // Only byte 3 of the version reply is used. The PIN is sent only after this reply
                // arrives.
                Logger.Log("Version is {0}",data[3]);
                SendPincode();
            }
        }
        public override void OnBluetoothDeviceDisconnected()
        {
            base.OnBluetoothDeviceDisconnected();
            // A dropped link during pairing abandons it and returns to the not-connected screen.
            this.State = Model.State_NotConnected;
        }
    }
}
