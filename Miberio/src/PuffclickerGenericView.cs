/*
 * Delegate page that drives the BuddyBand2 state machine for a PUFFClicker stored in one numbered
 * slot. The slot, description value and step-tracking flag are fixed at construction and used when
 * the paired device is saved. Reboot, settings reads and clears all act on that slot.
 * Advertisement filtering, images, help path and firmware source differ from the BuddyBand2 page,
 * and bonding is never requested.
 */
using System;
using System.Linq;
using SelviTro;
using System.Threading.Tasks;

namespace Miberio
{
    public class PuffclickerGenericView : StateMachineView, IBuddyBand2UIDelegate, IStateMachineDelegate
	{
		protected BuddyBand2UI StateMachine;
        Action done_action_;
        int slot_;
        string guid_;
        bool track_steps_;

		public PuffclickerGenericView( int slot, string guid, bool track_steps, Action done_action )
        {
			DefaultTitle = Vernacular.Catalog.GetString( "PUFFClicker", "Page Title for pairing sequence" );
            // These fields are set before the state machine is built, because state constructors
            // call back into this delegate.
            slot_ = slot;
            guid_ = guid;
            track_steps_ = track_steps;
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
            return "PuffClicker";
        }

		public bool UseBonding()
		{
			return false;
		}

		public override void Done()
		{
			StateMachine.Shutdown();
            done_action_.Invoke();
		}

		protected override void OnRemoved()
		{
			base.OnRemoved();

			StateMachine.Shutdown();
		}

		public String IdentifyImage()
		{
			return "device_icon_puffclicker.png";
		}

		public String ConnectingImage()
		{
			return "device_icon_puffclicker.png";
		}

		public string PairingHelpUrl()
		{
			return "help/#/device_puffclicker_pairing";
		}

		public void Reboot()
		{
			var bb2 = CommonApp.CurrentCommonApp.getPuffClicker( slot_ );
			if( bb2 != null )
				bb2.Reboot();
		}

		public void SetActiveDevice( BuddyBand2HardwareSettings settings )
		{
            // Check whether we're already setup as one of the other instances
			BuddyBand2Settings s = null;
			// Scans every other slot for settings with the same hardware ID, compared byte by
			// byte. Each match is cleared and its settings object reused, so this hardware ends up
			// stored only in slot_. If several slots match, the last one found is reused. A null
			// hardware ID on either side skips the comparison.
			for (int i = 0; i < Constants.PuffClickerInstances; i++)
			{
				if( i != slot_ )
				{
					BuddyBand2Settings test = PuffClickerProxy.getSettings( StateMachine.DataModel, i );
					if( test != null && test.HardwareID != null && settings.HardwareID != null &&
					    test.HardwareID.SequenceEqual( settings.HardwareID ) )
					{
						s = test;
						PuffClickerProxy.clearSettings( StateMachine.DataModel, i );
					}
				}
			}

			if( s == null )
				s = new BuddyBand2Settings();

            s.DeviceType = settings.DeviceType;
			s.BluetoothID = settings.BluetoothID;
			s.HardwareID = settings.HardwareID;
            // The description and step flag come from the constructor and overwrite whatever a
            // reused record held.
            s.Description = guid_;
            s.StepsEnabled = track_steps_;

			PuffClickerProxy.setSettings( StateMachine.DataModel, slot_, s );
		}

		BuddyBand2HardwareSettings IBuddyBand2UIDelegate.GetActiveDevice()
		{
			var s = PuffClickerProxy.getSettings( StateMachine.DataModel, slot_ );

			// An empty slot yields a record with default field values rather than null.
			if( s == null )
				return new BuddyBand2HardwareSettings();

			return new BuddyBand2HardwareSettings
			{
                DeviceType = s.DeviceType,
                BluetoothID = s.BluetoothID,
				HardwareID = s.HardwareID
			};
		}

		public void ClearActiveDevice()
		{
			PuffClickerProxy.clearSettings( StateMachine.DataModel, slot_ );
		}

		public bool RunStateCheck()
		{
			return false;
		}

		public DiscoveredBuddyBand2 CheckDevice( byte[] manufacturer )
		{
			// Accepts ten-byte data with fixed first two bytes, a third byte of 2 or 3 and a
			// nonzero fourth byte. Bytes 4 to 9 become the hardware ID.
			if( manufacturer.Length != 10 ||
			    manufacturer[ 0 ] != 124 ||
			    manufacturer[ 1 ] != 2 ||
			    ( manufacturer[ 2 ] != 2 && manufacturer[ 2 ] != 3 ) )
				return null;

			bool camp_override = manufacturer[ 3 ] == 0;
			if( camp_override )
				return null;

			byte[] hwid = new byte[6] { manufacturer[4], manufacturer[5], manufacturer[6], manufacturer[7], manufacturer[8], manufacturer[9] };
			// Only a third byte of 2 produces a result. A third byte of 3 passes the filter but
			// still returns null.
			if (manufacturer[2] == 2)
				return new DiscoveredBuddyBand2 { DeviceType = FirmwareDeviceType.PUFFCLICKER, HardwareID = hwid };

			return null;
		}

		public Xamarin.Forms.View GetInstructionView( Action done_action )
		{
			return new PuffClickerInstructionView( done_action );
		}

		public Task<byte[]> GetFirmware(FirmwareVersion f)
		{
            return CommonApp.CurrentCommonApp.getFirmwareChecker().Get_PFP_Firmware(f);
		}
    }
}
