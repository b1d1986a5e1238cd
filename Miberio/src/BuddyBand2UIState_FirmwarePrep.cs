/*
 * Puts the device into upgrade mode before the upload begins. On start it saves the active device,
 * asks the app to reboot it and starts a timer. The timer triggers a reconnect, the connection
 * triggers a version request, and the version reply decides the next step. A version of zero hands
 * the firmware and device to the upgrade state. Any other version sends a reboot command, clears
 * the active device and repeats the cycle.
 */
using System;
using SelviTro;

namespace Miberio
{
	public class BuddyBand2UIState_FirmwarePrep : GenericBluetoothState<BuddyBand2UI>
	{
		public enum PrepState
		{
			WAIT_FOR_VERSION,
			WAIT_FOR_DISCONNECT,
			RECONNECTING,
			WAIT_FOR_CONNECT,
			WAIT_FOR_APP_DISCONNECT,
		}

		BuddyBand2HardwareSettings device_;
		PrepState prep_state_;
		FirmwareVersion required_firmware_;

		public BuddyBand2UIState_FirmwarePrep( BuddyBand2UI model )
			: base( model, null )
		{
		}

		/// <summary>
		/// Must be called before the state is entered, because the stored version is passed on to
		/// the upgrade state, which reads its Code when it starts.
		/// </summary>
		public void Setup( FirmwareVersion fw )
		{
			required_firmware_ = fw;
		}

		void SetStatus( string text )
		{
			BottomText = text;
			Log( "Bootloader: {0}", text );
		}

		public override void StateStarted()
		{
			TopText = Vernacular.Catalog.Format( Vernacular.Catalog.GetString( "Upgrading your {0}" ),
			                                    StateMachine.UIDelegate.DeviceName() );
			Image = StateMachine.UIDelegate.ConnectingImage();
			SetStatus( Vernacular.Catalog.GetString( "Changing to upgrade mode" ) );

			// Kept here so that reconnects can still use the Bluetooth ID after ClearActiveDevice
			// wipes the stored settings.
			device_ = StateMachine.UIDelegate.GetActiveDevice();
			StateMachine.UIDelegate.Reboot();
			prep_state_ = PrepState.WAIT_FOR_APP_DISCONNECT;

			StartTimer( 2 );
		}

		/// <summary>
		/// If the timer fires while the version reply is still outstanding, the request is sent
		/// again.
		/// </summary>
		public override void OnTimer()
		{
			if( prep_state_ == PrepState.WAIT_FOR_APP_DISCONNECT )
			{
				SetStatus( Vernacular.Catalog.GetString( "Reconnecting to device" ) );
				StateMachine.Bluetooth.connectDevice( device_.BluetoothID, BuddyBand2Constants.svc1, null, null );
				prep_state_ = PrepState.WAIT_FOR_CONNECT;
			}
			else if( prep_state_ == PrepState.WAIT_FOR_VERSION )
				RequestVersion();
		}

		public override void OnBluetoothDataReceived( Guid characteristic, byte[] data )
		{
			if( prep_state_ == PrepState.WAIT_FOR_VERSION )
			{
				if( data.Length == 4 && data[ 0 ] == 0x40 )
				{
					// Version replies are four bytes starting with 0x40. Byte 3 is the version
					// tested here, and byte 2 is only logged.
					int version = data[ 3 ];
					int code = data[ 2 ];

					Log( "Received version {0} code {1}", version, code );

					if( version == 0 )
					{
						StateMachine.State_Upgrade.Setup( required_firmware_, device_ );
						State = StateMachine.State_Upgrade;
					}
					else
					{
						SendReboot();
						StateMachine.UIDelegate.ClearActiveDevice();
						prep_state_ = PrepState.WAIT_FOR_APP_DISCONNECT;
						StartTimer( 2 );
					}
				}
			}
		}

		public override void OnBluetoothDeviceConnected()
		{
			// Notifications are enabled on every connect, not only when a version request follows.
			StateMachine.Bluetooth.startNotifying( BuddyBand2Constants.read_char );

			if( prep_state_ == PrepState.WAIT_FOR_CONNECT )
			{
				RequestVersion();
				prep_state_ = PrepState.WAIT_FOR_VERSION;
			}
		}

		public override void OnBluetoothDeviceNotConnected()
		{
			// A failed connection is retried at once to the saved device, whatever the prep state
			// is.
			StateMachine.Bluetooth.connectDevice( device_.BluetoothID, BuddyBand2Constants.svc1, null, null );
		}

		void RequestVersion()
		{
			byte[] p = new byte[ 1 ] { 0x40 };

			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );
			SetStatus( Vernacular.Catalog.GetString( "Requesting Version" ) );
		}

		void SendReboot()
		{
			byte[] p = new byte[] { 0x84 };
			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );
			Log( "Sent reboot" );
		}
	}
}
