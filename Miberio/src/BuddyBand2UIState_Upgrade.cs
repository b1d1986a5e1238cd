/*
 * Uploads a firmware image through the write characteristic and follows the device's replies. On
 * start it fetches the image through the delegate. After that, each successful 0x10 response
 * triggers the next step in order: start and sizes, init, the image in batches, validate, then
 * activate. After activation it waits for the device to disconnect and reconnects. It then asks
 * for the version and either saves the device as active and finishes, or hands the device to the
 * pairing state.
 */
using SelviTro;
using System;
using System.Linq;

namespace Miberio
{
	public class BuddyBand2UIState_Upgrade : GenericBluetoothState<BuddyBand2UI>
	{
		public enum UpgradeState
		{
			UPLOADING,
			WAIT_FOR_BOOT_DISCONNECT,
			WAIT_FOR_BOOT_RECONNECT,
			WAIT_FOR_VERSION,
            WAIT_FOR_FIRMWARE,
            FIRMWARE_FAIL,
		}

		const int BATCH_SIZE = 10;
		BuddyBand2HardwareSettings device_;
		byte[] firmware_;
		UpgradeState upgrade_state_;
		int offset_;
		int percent_;
        FirmwareVersion required_firmware_;

		public BuddyBand2UIState_Upgrade( BuddyBand2UI model )
			: base( model, null )
		{
		}

		void SetStatus( string text )
		{
			BottomText = text;
			Log( "Bootloader: {0}", text );
		}

		/// <summary>
		/// Must be called before the state is entered: StateStarted reads required_firmware_.Code,
		/// and reconnects use device_.BluetoothID.
		/// </summary>
		public void Setup( FirmwareVersion fw, BuddyBand2HardwareSettings device )
		{
			device_ = device;
			required_firmware_ = fw;
		}

		public override void StateStarted()
		{
			TopText = Vernacular.Catalog.Format( Vernacular.Catalog.GetString( "Upgrading your {0}" ),
			                                    StateMachine.UIDelegate.DeviceName() );
			Image = StateMachine.UIDelegate.ConnectingImage();

			SetStatus( Vernacular.Catalog.GetString( "Fetching Firmware" ) );

			// Switch back to foreground for setting label
			upgrade_state_ = UpgradeState.WAIT_FOR_FIRMWARE;
            Log("Downloading firmware {0}", required_firmware_.Code);
            // ContinueWith runs the callback off the UI thread, so the work is posted to the main
            // thread where status, button and state changes happen. A faulted or cancelled
            // download ends at FIRMWARE_FAIL with an OK button.
            StateMachine.UIDelegate.GetFirmware(required_firmware_).ContinueWith(task =>
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    if (task.IsFaulted || task.IsCanceled)
                    {
                        SetStatus(Vernacular.Catalog.GetString("Failed"));
                        upgrade_state_ = UpgradeState.FIRMWARE_FAIL;
                        Button1Label = Vernacular.Catalog.GetString("OK");
                        return;
                    }
                    firmware_ = task.Result;
                    StartUpgrade();
                }));
        }

        public override void OnButton1()
        {
            // Button 1 does something only after a failure. In every other state the press is
            // ignored.
            switch(upgrade_state_)
            {
                case UpgradeState.FIRMWARE_FAIL:
                    Done();
                    break;
            }
        }

		public override void OnBluetoothDeviceDisconnected()
		{
			// Disconnects are acted on only after activation, and the same Bluetooth ID is
			// connected again.
			if( upgrade_state_ == UpgradeState.WAIT_FOR_BOOT_DISCONNECT )
			{
				SetStatus( Vernacular.Catalog.Format( Vernacular.Catalog.GetString( "Reconnecting to {0}" ),
				                         StateMachine.UIDelegate.DeviceName() ) );
				upgrade_state_ = UpgradeState.WAIT_FOR_BOOT_RECONNECT;
				StateMachine.Bluetooth.connectDevice( device_.BluetoothID, BuddyBand2Constants.svc1, null, null );
			}
		}

		public override void OnBluetoothDeviceConnected()
		{
			if( upgrade_state_ == UpgradeState.WAIT_FOR_BOOT_RECONNECT )
			{
				SetStatus( Vernacular.Catalog.GetString( "Reconnected" ) );
				upgrade_state_ = UpgradeState.WAIT_FOR_VERSION;
				// Notifications are started before the version request, whose reply is handled in
				// OnBluetoothDataReceived.
				StateMachine.Bluetooth.startNotifying( BuddyBand2Constants.read_char );
				RequestVersion();
			}
		}

		void StartUpgrade()
		{
			SetStatus( Vernacular.Catalog.GetString( "Changing to upgrade mode" ) );

			// Set before the first write so that the device's first response is handled by the
			// upload branch.
			upgrade_state_ = UpgradeState.UPLOADING;
			SendStart();
			SendSizes();
		}

		void RequestVersion()
		{
			byte[] p = new byte[ 1 ] { 0x40 };

			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );
			SetStatus( Vernacular.Catalog.GetString( "Requesting Version" ) );
		}

		void SendStart()
		{
			byte[] p = new byte[ 2 ] { 1, 4 };

			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );

			SetStatus( Vernacular.Catalog.GetString( "Sent Start packet" ) );
		}

		void SendSizes()
		{
			// The image length goes in the last four bytes, least significant first, after a 0x12
			// byte and eight zeros. For 70000 bytes (0x11170) the tail is 0x70, 0x11, 0x01, 0x00.
			int len = firmware_.Length;
			byte[] p = new byte[ 13 ] { 0x12, 0, 0, 0, 0, 0, 0, 0, 0, 
				                   (byte)( len & 0xff ),
				                   (byte)( ( len >> 8 ) & 0xff ), 
				                   (byte)( ( len >> 16 ) & 0xff ),
				                   (byte)( ( len >> 24 ) & 0xff )
			                   };

			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );

			SetStatus( Vernacular.Catalog.GetString( "Send sizes" ) );
		}

		void SendInitStart()
		{
			byte[] p = new byte[ 2 ] { 0x02, 0x00 };
			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );
			SetStatus( Vernacular.Catalog.GetString( "Sent Init Start packet" ) );
		}

		void SendInitPacket()
		{
			// The checksum covers the whole image and is sent low byte first in the last two
			// bytes.
			int crc = BuddyBand2UI.GetCRC( firmware_ );
			byte[] p = new byte[ 15 ] { 0x12, 
				0xff, 0xff, 
				0xff, 0xff, // App version
				0xff, 0xff, // Bootloader version
				0x00, 0x00, // Flags

				0x01, 0x00, // HW Type code (Nordic NRF52 Series MCU)
				0x64, 0x00, // HW Type Number (100)

				(byte)( crc & 0xff ),
				(byte)( ( crc >> 8 ) & 0xff )
			};

			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );

			SetStatus( Vernacular.Catalog.GetString( "Send Init Packet" ) );
		}

		void SendInitEnd()
		{
			byte[] p = new byte[ 2 ] { 0x02, 0x01 };
			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );
			SetStatus( Vernacular.Catalog.GetString( "Sent Init End packet" ) );
		}

		void SendInit()
		{
			// Start, packet and end are written back to back without waiting for a reply between
			// them.
			SendInitStart();
			SendInitPacket();
			SendInitEnd();
		}

		void SendEnablePacketNotificationRequest()
		{
			// Carries BATCH_SIZE, the same count that SendPackets writes per batch. The next batch
			// goes out only when a five-byte 0x11 message arrives.
			byte[] p = new byte[ 3 ] { 0x08, BATCH_SIZE, 0 };

			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );

			SetStatus( string.Format( Vernacular.Catalog.GetString( "Sent Packet Notification Request" ) ) );
		}

		void SendReceiveFirmwareImageCommand()
		{
			byte[] p = new byte[ 1 ] { 0x03 };

			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );

			SetStatus( string.Format( Vernacular.Catalog.GetString( "Sent Receive Firmware Request" ) ) );
		}

		void SendPacket()
		{
			// Each packet is a 0x12 byte plus up to 16 image bytes from offset_. Once the image is
			// used up, the method writes nothing. For example, a 37-byte image gives packets of
			// 16, 16 and 5 bytes, and later calls do nothing.
			int len = firmware_.Length - offset_;
			if( len > 16 )
				len = 16;

			if( len == 0 )
				return;

			byte[] p = new byte[ len + 1 ];
			p[ 0 ] = 0x12;

			for( int i = 0; i < len; i++ )
				p[ 1 + i ] = firmware_[ offset_ + i ];

			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );

			offset_ += len;
		}

		void SendPackets()
		{
			for( int i = 0; i < BATCH_SIZE; i++ )
				SendPacket();

			// The percentage is truncated and then rounded down to an even number, so the status
			// changes at most every two points. For offset 1000 of 3000, this gives 33, then 16,
			// then 32.
			int per = 100 * offset_ / firmware_.Count(); // Into the current data size
			per /= 2; // /2
			per *= 2; // *2

			if( per != percent_ )
			{
				percent_ = per;

				SetStatus( string.Format( Vernacular.Catalog.GetString( "Sent Data {0}/{1} {2}%" ),
				                         offset_, firmware_.Count(), percent_ ) );
			}
		}

		void SendFirmware()
		{
			offset_ = 0;
			// -1 makes the first batch always report progress, because any computed percentage
			// differs from it.
			percent_ = -1;
			SendEnablePacketNotificationRequest();
			SendReceiveFirmwareImageCommand();
			SendPackets();
		}

		void Validate()
		{
			byte[] p = new byte[ 1 ] { 0x04 };
			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );
			SetStatus( Vernacular.Catalog.GetString( "Sent Validate Request" ) );
		}

		void Activate()
		{
			byte[] p = new byte[ 1 ] { 0x05 };
			StateMachine.Bluetooth.writeCharacteristic( BuddyBand2Constants.write_char, p );
			SetStatus( Vernacular.Catalog.GetString( "Sent Activate Request" ) );
		}

		public override void OnBluetoothDataReceived( Guid characteristic, byte[] data )
		{
			base.OnBluetoothDataReceived( characteristic, data );

			if( upgrade_state_ == UpgradeState.UPLOADING )
			{
				// Responses are three bytes starting with 0x10. Byte 1 names the step being
				// answered and byte 2 is its result.
				if( data.Length == 3 && data[ 0 ] == 0x10 )
				{
					Log( "Received Response {0} {1}", data[ 1 ], data [ 2 ] );

					// A third byte other than 1 is a failure. The status shows it, and the state
					// moves to FIRMWARE_FAIL, whose button ends the upgrade.
					if( data[ 2 ] != 1 )
					{
						SetStatus( Vernacular.Catalog.GetString( "Failed" ) );
						upgrade_state_ = UpgradeState.FIRMWARE_FAIL;
						Button1Label = Vernacular.Catalog.GetString( "OK" );
					}
					else
					{
						// An answer to step 1 leads to init, 2 to the image upload, 3 to validate
						// and 4 to activate. Other step numbers are ignored.
						if( data[ 1 ] == 1 )
							SendInit();
						else if( data[ 1 ] == 2 )
							SendFirmware();
						else if( data[ 1 ] == 3 )
							Validate();
						else if( data[ 1 ] == 4 )
						{
							Activate();
							SetStatus( Vernacular.Catalog.GetString( "Activated Firmware" ) );
							// From here a disconnect is expected, and
							// OnBluetoothDeviceDisconnected turns it into a reconnect.
							upgrade_state_ = UpgradeState.WAIT_FOR_BOOT_DISCONNECT;
						}
					}
				}
				else if( data.Length == 5 && data[ 0 ] == 0x11 )
				{
                        // Each five-byte 0x11 message releases the next batch; its other bytes are
                        // not read.
                        SendPackets();
				}
            }
            else if( upgrade_state_ == UpgradeState.WAIT_FOR_VERSION )
            {
				if( data.Length == 4 && data[ 0 ] == 0x40 )
                {
					int version = data[ 3 ];
					int code = data[ 2 ];

                    Log("Received version {0} code {1}", version, code);

                    // Here byte 2 decides the outcome. Zero stores the device as active and ends
                    // the flow. Anything else leaves the device in CurrentDevice for the pairing
                    // state.
                    if(code == 0)
                    {
                        StateMachine.UIDelegate.SetActiveDevice( device_ );
                        Done();
                    }
                    else
                    {
                        StateMachine.CurrentDevice = device_;
                        State = StateMachine.State_Pair1;
                    }
                }
			}
		}
	}
}
