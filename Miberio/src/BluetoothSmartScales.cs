/*
 * Runs the body-analyser scales as a Bluetooth state machine. The constructor creates one instance
 * of each scales state, and the states move between themselves through the public State_ fields.
 * The machine starts in the Bluetooth check. Ping sends the user's profile to the scales, and
 * ScalesShutdown sends a fixed command; both build an 8-byte packet ending in an XOR checksum.
 * ShouldUploadAnalysis decides by age whether body-composition values are stored. TempWeight
 * carries a weight-only reading from the Wait state to the NoAnalysis state.
 */
using System;

using SelviTro;

using Xamarin.Forms;

namespace Miberio
{
    public class BluetoothSmartScales : BluetoothStateMachine
    {

        /// <summary>
        /// Each state is built once in the constructor and reused, so any data a state keeps in its
        /// fields lasts across visits to that state.
        /// </summary>
        public ScalesState_Placement State_Placement;
        public ScalesState_Scan State_Scan;
        public ScalesState_Wait State_Wait;
        public ScalesState_Error State_Error;
        public ScalesState_NoAnalysis State_NoAnalysis;
        public ScalesState_Check State_Check;
        public ScalesState_BluetoothCheck State_BluetoothCheck;

        public DataModel DataModel { get; private set; }

	    /// <summary>
	    /// The limits are kept within one byte because Ping writes height and age into single
	    /// packet bytes.
	    /// </summary>
	    public const Byte MAX_HEIGHT = 255;
        public const Byte MIN_HEIGHT = 50;
        public const Byte MAX_AGE = 120;
        public const Byte MIN_AGE = 10;
        public const Byte ANALYSIS_AGE = 16;

        public double TempWeight { get; set; }

        /// <summary>
        /// When no date of birth is stored, the current time is passed as the fallback date.
        /// </summary>
        public int CurrentAge() {
            return DataModel.GetDateParameter("user-dateofbirth", System.DateTime.Now).AsAge();
        }

        public BluetoothSmartScales(IStateMachineDelegate d) : base(
            CommonApp.CurrentCommonApp.getThreadService(),
            CommonApp.CurrentCommonApp.getLogger(),
            CommonApp.CurrentCommonApp.getBluetoothManager(),
            "Smart Scales",
            d, true)
        {
            DataModel = CommonApp.CurrentCommonApp.getDataModel();
            State_Placement = new ScalesState_Placement(this);
            State_Scan = new ScalesState_Scan(this);
            State_Wait = new ScalesState_Wait(this);
            State_Error = new ScalesState_Error(this);
            State_Check = new ScalesState_Check(this);
            State_NoAnalysis = new ScalesState_NoAnalysis(this);
            State_BluetoothCheck = new ScalesState_BluetoothCheck(this);
			// The machine starts in the Bluetooth check, which chooses between the Check and Scan
			// states.
			State = State_BluetoothCheck;
		}


		public override void RunInForeground(Action a)
		{
            // Posts the action to the UI thread and returns without waiting for it to run.
            Device.BeginInvokeOnMainThread(a);
		}

		public void Ping()
		{
			Byte[] data = new Byte[8];
			int user_height = (int) DataModel.GetLatestNumericValueForType ("Height", 0);
			ExtendedUnits u = DataModel.WeightUnits ();
			bool male = DataModel.GetParameter ("user-gender", "M") == "M";
			int user_age = this.CurrentAge ();
			// Age and height are clamped to fit their byte slots. For example, with no stored
			// height the value 0 becomes 50, and a height of 300 becomes 255.
			if (user_age > MAX_AGE)
				user_age = (int) MAX_AGE;
			if (user_age < MIN_AGE)
				user_age = (int) MIN_AGE;
			if (user_height > MAX_HEIGHT)
				user_height = (int) MAX_HEIGHT;
			if (user_height < MIN_HEIGHT)
				user_height = (int) MIN_HEIGHT;

			// The units byte is 1 by default, 2 for imperial units and 4 for antique units.
			Byte he = 0x01;
			if (u == ExtendedUnits.IMPERIAL)
				he = 0x02;
			if (u == ExtendedUnits.ANTIQUE)
				he = 0x04;

			data [0] = 0xFE;
			data [1] = 0x01;
			data [2] = (Byte)(male ? 0x01 : 0);
			data [3] = 0x00;
			data [4] = (Byte)user_height;
			data [5] = (Byte)user_age;
			data [6] = he;
			data [7] = 0x00;
			// The checksum XORs bytes 1 through 6. For example, 01,01,00,AF,1E,01 gives 01^01=00,
			// ^00=00, ^AF=AF, ^1E=B1 and ^01=B0.
			for (int i = 1; i < 7; i++)
				data [7] ^= data [i];
			Log ("Util", "Sent Ping, p={0} g={1} h={2} a={3} u={4}", data [1], data [2], data [4], data [5], data [6]);
			Bluetooth.writeCharacteristic (ScalesConstants.write_char, data);
		}

        public Boolean ShouldUploadAnalysis()
        {
            if (!CommonApp.CurrentCommonApp.AllowBodyAnalysisforU16())
            {
                // This returns false only when the app setting forbids analysis for under-16s and
                // the user is younger than 16. Otherwise analysis is uploaded.
                if (CurrentAge() < ANALYSIS_AGE || CurrentAge() < MIN_AGE)
                {
                    return false;
                }
            }
            return true;
        }

        public void ScalesShutdown(){
			Byte[] data = new Byte[8];
			data [0] = 0xFD;
            data [1] = 0x35;
            data [2] = 0x00;
            data [3] = 0x00;
            data [4] = 0x00;
            data [5] = 0x00;
            data [6] = 0x00;
            data [7] = 0x00;
            // Uses the same checksum rule as Ping. With bytes 1 to 6 of 35,00,00,00,00,00, byte 7
            // becomes 35.
            for (int i = 1; i < 7; i++)
                data[7] ^= data[i];
            Bluetooth.writeCharacteristic(ScalesConstants.write_char, data);
        }

		/// <summary>
		/// This descriptor is passed to connectDevice by the Scan state. It lists the scales
		/// service with its notify (read) and write characteristics.
		/// </summary>
		public static ServiceDescriptor svc1 = new ServiceDescriptor() {
			Service = ScalesConstants.svc,
			Characteristics = new Guid[] {
				ScalesConstants.read_char,
				ScalesConstants.write_char
			}
		};
	}
}
