/*
 * Drives the smart scales measurement as a chain of state objects that share this model, starting
 * at State_Placement. Ping and Shutdown each build an 8-byte command, close it with an XOR
 * checksum and write it to the scale's write characteristic. The scan state calls Ping after
 * connecting, and the wait state calls Shutdown when it rejects a reply. svc1 lists the service
 * with both characteristics used when connecting.
 */
using System;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using Miberio.Core.Interfaces;

namespace Miberio.Core.ViewModels
{
    public class BluetoothSmartScalesViewModel : BluetoothForegroundViewModel
	{
		public ScalesState_Placement State_Placement;
		public ScalesState_Scan State_Scan;
		public ScalesState_Wait State_Wait;
		public ScalesState_Error State_Error;
		public ScalesState_Done State_Done;

		// Profile constraints to apply when setting the scales
        public const byte MAX_HEIGHT = 255;
        public const byte MIN_HEIGHT = 106;
		public const byte MAX_AGE = 100;
		public const byte MIN_AGE = 6;

		public BluetoothSmartScalesViewModel(IBluetoothManager bt, INavigator nav, IAuthenticationService auth, IHealthDataService upload) : base(bt, nav, auth, upload, "Smart Scales")
		{
			this.State_Placement = new ScalesState_Placement (this);
			this.State_Scan = new ScalesState_Scan (this);
			this.State_Wait = new ScalesState_Wait (this);
			this.State_Error = new ScalesState_Error (this);
			this.State_Done = new ScalesState_Done (this);

            this.CurrentState = this.State_Placement;

			this.HelpKey = "help_scales";
		}

		public void Ping()
		{
            // Setup packet to send to the scale
            byte[] data = new byte[8];

			// Ping sends the current user's profile; settings.weight_units must not be null, since
			// Equals is called on it below.
			BasicSettings settings = Authentication.CurrentUserSettings;
			int age = settings.age;
			int height = (int) settings.height;

			// Age is clamped to MIN_AGE..MAX_AGE and height to MIN_HEIGHT..MAX_HEIGHT, so both fit
			// in one byte; for example age 3 becomes 6 and height 300 becomes 255.
			if (age > MAX_AGE)
			{
				age = MAX_AGE;
			}

			if (age < MIN_AGE)
			{
				age = MIN_AGE;
			}

			if (height > MAX_HEIGHT)
			{
				height = MAX_HEIGHT;
			}

			if (height < MIN_HEIGHT)
			{
				height = MIN_HEIGHT;
			}

            byte units;
            
			if (settings.weight_units.Equals("kg"))
			{
				units = 1;
			}
			else if (settings.weight_units.Equals("lb"))
			{
				units = 2;
			}
			else if (settings.weight_units.Equals("stone"))
			{
				units = 4;
			}
			else
			{
				// Bad units value in the settings.  Use metric if ismetric is set
				if (settings.ismetric)
				{
					units = 1;
				}
				else
				{
					units = 2;
				}
			}

            data[0] = 0xFE;
            data[1] = 1; // Command
            data[2] = (byte) (settings.ismale ? 1 : 0); // gender
            data[3] = 0; // athletic
            data[4] = (byte) height; // height
            data[5] = (byte) age; // age
            data[6] = units; // units
            data[7] = 0; // checksum
            
            // The checksum XORs bytes 1 to 6 and leaves out the header in byte 0; for command 1,
            // male, athletic 0, height 170, age 30 and kg it is 1^1^0^170^30^1 = 181.
            for(int i = 1; i < 7; i++)
            {
                data[7] = (byte)(data[7] ^ data[i]);
            }
            
			this.Bluetooth.writeCharacteristic(ScalesConstants.write_char, data);
		}

		public void Shutdown()
		{
            // Send shutdown command
            byte[] data = new byte[8];

            data[0] = 0xFD;
            data[1] = 53; // Command
            data[2] = 0; // Command 2
            data[3] = (byte)0; // No clue
            data[4] = (byte)0; // No clue
            data[5] = (byte)0; // No clue
            data[6] = (byte)0; // No clue
            data[7] = 0; // Checksum
            
            // With the shutdown bytes 53, 0, 0, 0, 0, 0 the XOR checksum works out to 53.
            for(int i = 1; i < 7; i++)
            {
                data[7] = (byte)(data[7] ^ data[i]);
            }
            
			this.Bluetooth.writeCharacteristic(ScalesConstants.write_char, data);
		}

		public static ServiceDescriptor svc1 = new ServiceDescriptor() { Service = ScalesConstants.svc, Characteristics = new Guid[] { ScalesConstants.read_char, ScalesConstants.write_char } };
    }
}
