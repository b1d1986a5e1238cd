/*
 * Holds the BuddyBand2 hardware identity record and the Bluetooth state machine that drives the
 * pairing and upgrade pages. The machine creates one instance of every state up front, each bound
 * to itself, and moves between them by assigning State. States reach the page through UIDelegate
 * and the stored settings through DataModel. A static 16-bit checksum used by the upgrade state is
 * also kept here.
 */
using System;
using SelviTro;
using Xamarin.Forms;

namespace Miberio
{
	public class BuddyBand2HardwareSettings
	{
		public Guid BluetoothID { get; set; }
		public byte[] HardwareID { get; set; }
        public FirmwareDeviceType DeviceType { get; set; }
	}

	public class BuddyBand2UI : BluetoothStateMachine
    {
		public BuddyBand2UIState_ConnectInstructions State_ConnectInstructions;
        public BuddyBand2UIState_NotConnected State_NotConnected;
		public BuddyBand2UIState_Pair1 State_Pair1;
        public BuddyBand2UIState_Error State_Error;
		public BuddyBand2UIState_Upgrade State_Upgrade;
		public BuddyBand2UIState_BluetoothCheck State_BluetoothCheck;
		public BuddyBand2UIState_Check State_Check;
		public BuddyBand2UIState_FirmwarePrep State_FirmwarePrep;

		public BuddyBand2HardwareSettings CurrentDevice { get; set; }
        public DataModel DataModel { get; private set; }
		public IBuddyBand2UIDelegate UIDelegate { get; private set; }

		public BuddyBand2UI(IBuddyBand2UIDelegate d)
			: base(  CommonApp.CurrentCommonApp.getThreadService(),
				CommonApp.CurrentCommonApp.getLogger(),
				CommonApp.CurrentCommonApp.getBluetoothManager(),
				"BuddyBand2UI", d, false )
		{
			// Assigned before the states are built, because the error state's constructor reads
			// UIDelegate to get the device name.
			UIDelegate = d;
			DataModel = CommonApp.CurrentCommonApp.getDataModel();
            State_ConnectInstructions = new BuddyBand2UIState_ConnectInstructions(this);
            State_NotConnected = new BuddyBand2UIState_NotConnected(this);
			State_Pair1 = new BuddyBand2UIState_Pair1( this );
            State_Error = new BuddyBand2UIState_Error( this );
			State_Upgrade = new BuddyBand2UIState_Upgrade( this );
			State_BluetoothCheck = new BuddyBand2UIState_BluetoothCheck( this );
			State_Check = new BuddyBand2UIState_Check( this );
			State_FirmwarePrep = new BuddyBand2UIState_FirmwarePrep( this );
        }

		public override void Done()
		{
			base.Done();
		}

        public override void RunInForeground(Action a)
        {
            // Queues the action on the Xamarin.Forms main thread and returns without waiting for
            // it.
            Device.BeginInvokeOnMainThread( a );
        }

		public static int GetCRC( byte[] p_data )
		{
			// Starts at 0xffff and folds in each byte with shifts and XORs. Bits above the low 16
			// pile up in the int but never flow back down, because each right shift is masked to
			// 0xff and the other steps only shift left. The final mask therefore yields the 16-bit
			// value. An empty array returns 0xffff.
			int len = p_data.Length;
			int crc = 0xffff;
			for( int i = 0; i < len; i++ )
			{
				crc = ( ( crc >> 8 ) & 0xff ) | ( crc << 8 );
				crc ^= p_data[ i ];
				crc ^= ( crc & 0xff ) >> 4;

				crc ^= crc << 8 << 4;
				crc ^= ( crc & 0xff ) << 4 << 1;
			}

			crc = crc & 0xffff;
			return crc;
		}
	}
}
