/*
 * Page that hosts the BuddyBand2 state machine and answers its questions about the device: display
 * name, images, help path, bonding, how to recognise an advertisement, where settings are stored
 * and where firmware comes from. The constructor builds the state machine with the page itself as
 * delegate, and subclasses then pick the starting state. Both Done and page removal shut the
 * machine down.
 */
using System;
using SelviTro;
using System.Threading.Tasks;

namespace Miberio
{
    public class BuddyBand2GenericView : StateMachineView, IBuddyBand2UIDelegate, IStateMachineDelegate
	{
		protected BuddyBand2UI StateMachine;
		Action done_action_;

		public BuddyBand2GenericView( Action done_action )
        {
			// Set before the state machine is created, because the error state's constructor
			// already calls DeviceName, which returns this title.
			DefaultTitle = Vernacular.Catalog.GetString( "BuddyBand2", "Page Title for pairing sequence" );
			StateMachine = new BuddyBand2UI( this );
            done_action_ = done_action;
		}

		// Delegates

		public string DeviceName()
		{
			return DefaultTitle;
		}

        public string DeviceType()
        {
            return "BuddyBand2";
        }

		public bool UseBonding()
		{
            return Xamarin.Forms.Device.RuntimePlatform == "iOS";
        }

		public override void Done()
		{
			StateMachine.Shutdown();
			done_action_.Invoke();
		}

		/// <summary>
		/// Removing the page also shuts the machine down, so it stops even when Done is never
		/// reached.
		/// </summary>
		protected override void OnRemoved()
		{
			base.OnRemoved();

			StateMachine.Shutdown();
		}

		public String IdentifyImage()
		{
            return "buddyband2_identify_screen.png";
		}

		public String ConnectingImage()
		{
            return "buddyband2_connecting.png";
		}

		public string PairingHelpUrl()
		{
			return "help/#/device_bb2_pairing";
		}

		public void Reboot()
		{
			var bb2 = CommonApp.CurrentCommonApp.getBuddyBand2();
			if( bb2 != null )
				bb2.Reboot();
		}

		public void SetActiveDevice( BuddyBand2HardwareSettings device )
		{
			// Read-modify-write: only the three hardware fields are replaced, so any other stored
			// settings are kept.
			var s = BuddyBand2Proxy.getSettings( StateMachine.DataModel );
            s.DeviceType = device.DeviceType;
			s.BluetoothID = device.BluetoothID;
			s.HardwareID = device.HardwareID;
			BuddyBand2Proxy.setSettings( StateMachine.DataModel, s );
		}

		public BuddyBand2HardwareSettings GetActiveDevice()
		{
			var s = BuddyBand2Proxy.getSettings( StateMachine.DataModel );
			return new BuddyBand2HardwareSettings
			{
                DeviceType = s.DeviceType,
                BluetoothID = s.BluetoothID,
				HardwareID = s.HardwareID
			};
		}

		public void ClearActiveDevice()
		{
			BuddyBand2Proxy.clearSettings( StateMachine.DataModel );
		}

		public DiscoveredBuddyBand2 CheckDevice( byte[] manufacturer )
		{
			// Accepts only four-byte manufacturer data whose first three bytes match fixed values.
			if( manufacturer.Length != 4 ||
			    manufacturer[ 0 ] != 52 ||
			    manufacturer[ 1 ] != 18 ||
			    manufacturer[ 2 ] != 1 )
				return null;

			// A zero fourth byte is rejected as well. The result carries only the device type and
			// no hardware ID.
			bool camp_override = manufacturer[ 3 ] == 0;
			if( camp_override )
				return null;

			return new DiscoveredBuddyBand2 { DeviceType = FirmwareDeviceType.BUDDYBAND2 };
		}

		public bool RunStateCheck()
		{
            return true;
        }

        public Xamarin.Forms.View GetInstructionView( Action done_action )
        {
			return new BuddyBand2InstructionView( done_action );
        }


        public Task<byte[]> GetFirmware(FirmwareVersion f)
        {
            return CommonApp.CurrentCommonApp.getFirmwareChecker().Get_BB2_Firmware( f );
        }
	}
}
