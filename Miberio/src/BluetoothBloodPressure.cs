/*
 * Drives a Bluetooth blood pressure monitor through pairing and reading, as a set of states that
 * share one BluetoothBloodPressure machine. The Bluetooth check state moves to Setup once
 * Bluetooth is running. Setup chooses pairing when no stored device has a non-empty UUID, and
 * reading otherwise. Pairing scans for a device offering the monitor service, learns a password
 * from a notification, answers a challenge by XOR with that password, sends the time, and finishes
 * when the device disconnects. Reading reconnects to the stored UUID, repeats the challenge and
 * time steps, then waits for a data notification and a disconnect before saving systolic,
 * diastolic and pulse.
 */
using SelviTro;
using System;
using System.Collections.Generic;
using Vernacular;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// The stored pairing result: the UUID of the connected device and the 32-bit password it sent.
	/// CurrentDevice persists it through the data model.
	/// </summary>
	public class BloodPressureDevice
	{
		public Guid UUID { get; set; }
		public uint Password { get; set; }
	}

	/// <summary>
	/// First state of the machine. It waits until Bluetooth is reported as running, then shows
	/// Setup.
	/// </summary>
	public class BloodPressureState_BluetoothCheck : BluetoothCheckStatusState<BluetoothBloodPressure>
	{
		public BloodPressureState_BluetoothCheck(BluetoothBloodPressure model) : base(model) {}

		public override void OnBluetoothRunning()
		{
			State = StateMachine.State_Setup;
		}
	}
										
	/// <summary>
	/// Base class for the monitor states. It routes incoming notifications to the three OnRead
	/// hooks by characteristic and first byte. It also sends any disconnect that a subclass does
	/// not handle to Failed.
	/// </summary>
	public class BluetoothBloodPressureState : GenericBluetoothState<BluetoothBloodPressure>
	{
	    public BluetoothBloodPressureState(BluetoothBloodPressure model, String name) : base(model, name) { }

	    /// <summary>
	    /// States that expect the device to drop the link override this method. This default only
	    /// covers disconnects that no state planned for.
	    /// </summary>
	    public override void OnBluetoothDeviceDisconnected()
	    {
	        base.OnBluetoothDeviceDisconnected();
			State = StateMachine.State_Failed;
	    }

		public virtual void OnReadPassword(byte[] bytes) { }
        public virtual void OnReadChallenge(byte[] bytes) { }
        public virtual void OnReadData(byte[] bytes) { }

	    public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
		{
			// On read1_char, first byte 0xa0 goes to OnReadPassword and 0xa1 goes to
			// OnReadChallenge. On read2_char, only 0x3e goes to OnReadData. Anything else,
			// including other characteristics, is dropped.
			if ( characteristic.Equals(BloodPressureContants.read1_char) ) {

				if ( data[0] == 0xa0 ) {
					OnReadPassword(data);
				} else if ( data[0] == 0xa1 ) {
					OnReadChallenge(data);
				}

			} else if ( characteristic.Equals(BloodPressureContants.read2_char) ) {
				if ( data[0] == 0x3e ) {
					OnReadData(data);
				}
			}
		}	
	}

	class BluetoothBloodPressureState_Setup : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_Setup(BluetoothBloodPressure model) : base(model, "Setup")
		{
			TopText		= Catalog.GetString("Prepare your monitor", "BP Monitor screen text");
			// The wording depends on whether a device was stored before, but both cases ask for
			// the same power cycle.
			if ( model.CurrentDevice == null )
				BottomText = Catalog.GetString("Please switch your monitor off and on again, then press Next.\nIf you have a different kind of monitor, press Change.", "BP Monitor screen text");
			else
				BottomText = Catalog.GetString("Please switch your monitor off and on again, then press Next.\nIf you want to use a different device than before, press Change.", "BP Monitor screen text");
			Image		= "bloodpressure_prepare.png";
			Button1Label = Catalog.GetString("Next", "Button");
			Button2Label = Catalog.GetString("Change", "Button");
		}

		public override void StateStarted()
		{
			// Each time Setup starts, the Bluetooth layer is reset to idle before Next leads to
			// either a scan or a connect.
			StateMachine.Bluetooth.resetToIdle();
		}

		public override void OnButton1()
		{
			// A stored device whose UUID is Guid.Empty counts as unpaired, so both null and
			// Guid.Empty lead to pairing. Any other UUID goes straight to reading.
			if ( (StateMachine.CurrentDevice == null) || StateMachine.CurrentDevice.UUID.Equals(System.Guid.Empty) )
				State = StateMachine.State_Pair_WaitingForPress;
			else
				State = StateMachine.State_Read_Strap;
		}

		public override void OnButton2()
		{
			// Clearing through the property also writes null to the data model, so the device is
			// forgotten before the view is asked to change.
			StateMachine.CurrentDevice = null;
			StateMachine.Change();
		}
	}

	class BluetoothBloodPressureState_Pair_WaitingForPress : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_Pair_WaitingForPress(BluetoothBloodPressure model) : base(model, "Pair Wait for Device")
		{
			Image		= "bloodpressure_setup.png";
			TopText		= Catalog.GetString("Setting up your monitor", "BP Monitor screen text");
			BottomText = Catalog.GetString("We need to identify your monitor.  Press and hold the pair button until the display shows as below.", "BP Monitor screen text");
		}

		public override void StateStarted()
		{
			base.StateStarted();
			// Scanning starts when this state starts. Each discovered device is then filtered in
			// OnBluetoothDiscovered.
			StateMachine.Bluetooth.startScanning();
		}

		public override void OnBluetoothDiscovered(Guid uuid, String name, Guid[] services, byte[] manufacturer, int rssi)
		{
			// Devices whose advertised services lack svc are ignored. A device that has svc is
			// connected using the full svc1 descriptor.
			if ( !BluetoothExtensions.CheckForService(services, BloodPressureContants.svc) )
				return;

			StateMachine.Bluetooth.connectDevice(uuid, BloodPressureContants.svc1, null, null);
		}

		public override void OnBluetoothDeviceNotConnected()
		{
			base.OnBluetoothDeviceNotConnected();
			// A failed connect returns to scanning instead of leaving the state.
			StateMachine.Bluetooth.startScanning();
		}

		public override void OnBluetoothDeviceConnected()
		{
			// Notifications are enabled on read1, read2 and write1 before moving on. The password
			// and the challenge arrive on read1_char.
			StateMachine.Bluetooth.startNotifying(BloodPressureContants.read1_char);
			StateMachine.Bluetooth.startNotifying(BloodPressureContants.read2_char);
			StateMachine.Bluetooth.startNotifying(BloodPressureContants.write1_char);
			State = StateMachine.State_Pair_Waiting;
		}
	}

	class BluetoothBloodPressureState_Pair_Waiting : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_Pair_Waiting(BluetoothBloodPressure model) : base(model, "Pair Waiting for Password")
		{
			TopText		= Catalog.GetString("Setting up your monitor", "BP Monitor screen text");
			BottomText = Catalog.GetString("Waiting for your monitor to communicate", "BP Monitor screen text");
			Image		= "bloodpressure_setup.png";
		}

		public override void StateStarted()
		{
			base.StateStarted();
			// If no password arrives and no write completes before the timer fires, OnTimer
			// restarts pairing from the press step.
			StartTimer(5);
		}

		public override void OnTimer()
		{
			State = StateMachine.State_Pair_WaitingForPress;
		}

		public override void OnBluetoothDeviceDisconnected()
		{
			// Overrides the base behaviour, so a dropped link retries pairing instead of showing
			// Failed.
			State = StateMachine.State_Pair_WaitingForPress;
		}

		public override void OnReadPassword(byte[] bytes)
		{
			// The password is taken from bytes 1 to 4, lowest byte first: bytes 0x78, 0x56, 0x34,
			// 0x12 give 0x12345678. Shifts bind tighter than |, so each byte lands in its own 8
			// bits.
			uint p1 = bytes[1];
			uint p2 = bytes[2];
			uint p3 = bytes[3];
			uint p4 = bytes[4];

			uint password = p1 | p2 << 8 | p3 << 16 | p4 << 24;

        	// The device is stored at once, with the UUID of the current connection, before the
        	// reply is written.
        	StateMachine.CurrentDevice = new BloodPressureDevice() { UUID = StateMachine.Bluetooth.getConnectedDevice(),
			                                                         Password = password };

			// Sends 0x21 followed by the seconds since Epoch, lowest byte first. For example, one
			// day after the epoch is 86400 = 0x00015180, which gives 0x80, 0x51, 0x01, 0x00.
			uint epoch = (uint)(DateTime.Now - StateMachine.Epoch).TotalSeconds;
			byte[] tdata = new byte[5];
			p1 = (epoch >> 0) & 0xff;
			p2 = (epoch >> 8) & 0xff;
			p3 = (epoch >> 16) & 0xff;
			p4 = (epoch >> 24) & 0xff;
			tdata[0] = 0x21;
			tdata[1] = (byte)p1;
			tdata[2] = (byte)p2;
			tdata[3] = (byte)p3;
			tdata[4] = (byte)p4;
			StateMachine.Bluetooth.writeCharacteristic(BloodPressureContants.write2_char, tdata);
		}

		public override void OnBluetoothDataSent(Guid characteristic)
		{
			// Any completed write advances the state, whichever characteristic it reports.
			State = StateMachine.State_Pair_Waiting1;
		}
	}

	class BluetoothBloodPressureState_Pair_Waiting1 : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_Pair_Waiting1(BluetoothBloodPressure model) : base(model, "Pair Waiting for Challenge")
		{
			TopText		= Catalog.GetString("Setting up your monitor", "BP Monitor screen text");
			BottomText = Catalog.GetString("Waiting for your monitor to communicate", "BP Monitor screen text");
			Image		= "bloodpressure_setup.png";
		}

		public override void StateStarted()
		{
			base.StateStarted();
			StartTimer(5);
		}

		public override void OnTimer()
		{
			State = StateMachine.State_Pair_WaitingForPress;
		}

		public override void OnBluetoothDeviceDisconnected()
		{
			State = StateMachine.State_Pair_WaitingForPress;
		}

		public override void OnReadChallenge(byte[] bytes)
		{
			// The reply is 0x20 followed by each challenge byte XORed with the matching stored
			// password byte, lowest byte first. For example, password 0x12345678 with challenge
			// bytes 0x01, 0x02, 0x03, 0x04 gives 0x79, 0x54, 0x37, 0x16.
			uint password = StateMachine.CurrentDevice.Password;
			uint p1 = (password >> 0) & 0xff;
			uint p2 = (password >> 8) & 0xff;
			uint p3 = (password >> 16) & 0xff;
			uint p4 = (password >> 24) & 0xff;

			byte[] rdata = new byte[5];
			rdata[0] = 0x20;
			rdata[1] = (byte)(p1 ^ bytes[1]);
			rdata[2] = (byte)(p2 ^ bytes[2]);
			rdata[3] = (byte)(p3 ^ bytes[3]);
			rdata[4] = (byte)(p4 ^ bytes[4]);
			StateMachine.Bluetooth.writeCharacteristic(BloodPressureContants.write2_char, rdata);
		}

		public override void OnBluetoothDataSent(Guid characteristic)
		{
			State = StateMachine.State_Pair_Waiting2;
		}
	}

	class BluetoothBloodPressureState_Pair_Waiting2 : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_Pair_Waiting2(BluetoothBloodPressure model) : base(model, "Pair Setting Time")
		{
			TopText		= Catalog.GetString("Setting up your monitor", "BP Monitor screen text");
			BottomText = Catalog.GetString("Waiting for your monitor to communicate", "BP Monitor screen text");
			Image		= "bloodpressure_setup.png";
		}

		public override void StateStarted()
		{
			// Writes 0x02 followed by the current seconds since Epoch, in the same byte order as
			// the write in Pair_Waiting.
			uint now = (uint)(DateTime.Now - StateMachine.Epoch).TotalSeconds;

			byte[] wdata = new byte[5];
			uint p1 = (now >> 0) & 0xff;
			uint p2 = (now >> 8) & 0xff;
			uint p3 = (now >> 16) & 0xff;
			uint p4 = (now >> 24) & 0xff;
			wdata[0] = 0x2;
			wdata[1] = (byte)p1;
			wdata[2] = (byte)p2;
			wdata[3] = (byte)p3;
			wdata[4] = (byte)p4;
			StateMachine.Bluetooth.writeCharacteristic(BloodPressureContants.write2_char, wdata);
		}

		public override void OnBluetoothDataSent(Guid characteristic)
		{
			// Each completed write in this state triggers Send22. The state leaves only when the
			// device disconnects.
			StateMachine.Send22();
		}

		public override void OnBluetoothDeviceDisconnected()
		{
			// Here a disconnect is the expected end of pairing, so it leads to Pair_Confirm rather
			// than Failed.
			State = StateMachine.State_Pair_Confirm;
		}
	}

	class BluetoothBloodPressureState_Pair_Confirm : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_Pair_Confirm(BluetoothBloodPressure model) : base(model, "Strap on Monitor")
		{
			TopText		= Catalog.GetString("Monitor is ready", "BP Monitor screen text");
			BottomText		= Catalog.GetString("Your monitor has been setup and is ready to use. Press next to take a reading.", "BP Monitor screen text");
			Button1Label = Catalog.GetString("Next", "Button");
			Image		= "bloodpressure_ready.png";
		}

		public override void OnButton1()
		{
			// Returns to Setup, which now finds the stored device and goes on to Read_Strap.
			State = StateMachine.State_Setup;
		}
	}
	
	class BluetoothBloodPressureState_Read_Strap : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_Read_Strap(BluetoothBloodPressure model) : base(model, "Strap on Monitor")
		{
			TopText		= Catalog.GetString("Strap on your monitor", "BP Monitor screen text");
			BottomText		= Catalog.GetString("Strap on the monitor as shown in the picture, then press next", "BP Monitor screen text");
			Button1Label = Catalog.GetString("Next", "Button");
			Image		= "bloodpressure_strapon.png";
		}

		public override void OnButton1()
		{
			State = StateMachine.State_Read_Waiting;
		}
	}

	class BluetoothBloodPressureState_Read_Waiting : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_Read_Waiting(BluetoothBloodPressure model) : base(model, "Connect to monitor")
		{
			TopText		= Catalog.GetString("Read your blood pressure", "BP Monitor screen text");
			BottomText		= Catalog.GetString("Press either of the reading buttons on the monitor", "BP Monitor screen text");
			Image		= "bloodpressure_read.png";
		}

		public override void StateStarted()
		{
			base.StateStarted();
			// Connects straight to the stored UUID without scanning. The check in Setup has
			// already ensured that CurrentDevice is non-null with a non-empty UUID.
			StateMachine.Bluetooth.connectDevice(StateMachine.CurrentDevice.UUID, BloodPressureContants.svc1, null, null);
		}

		public override void OnBluetoothDeviceConnected()
		{
			// Uses the same notification setup as pairing, so the challenge on read1_char reaches
			// Read_Reading1.
			StateMachine.Bluetooth.startNotifying(BloodPressureContants.read1_char);
			StateMachine.Bluetooth.startNotifying(BloodPressureContants.read2_char);
			StateMachine.Bluetooth.startNotifying(BloodPressureContants.write1_char);
			State = StateMachine.State_Read_Reading1;
		}
	}

	class BluetoothBloodPressureState_Read_Reading1 : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_Read_Reading1(BluetoothBloodPressure model) : base(model, "Wait for Challenge")
		{
			TopText		= Catalog.GetString("Reading blood pressure", "BP Monitor screen text");
			BottomText = "";
			Image		= "bloodpressure_reading.png";
		}

		public override void OnReadChallenge(byte[] bytes)
		{
			// Sends the same challenge reply as Pair_Waiting1, using the password stored at
			// pairing.
			uint password = StateMachine.CurrentDevice.Password;
			uint p1 = (password >> 0) & 0xff;
			uint p2 = (password >> 8) & 0xff;
			uint p3 = (password >> 16) & 0xff;
			uint p4 = (password >> 24) & 0xff;

			byte[] rdata = new byte[5];
			rdata[0] = 0x20;
			rdata[1] = (byte)(p1 ^ bytes[1]);
			rdata[2] = (byte)(p2 ^ bytes[2]);
			rdata[3] = (byte)(p3 ^ bytes[3]);
			rdata[4] = (byte)(p4 ^ bytes[4]);
			StateMachine.Bluetooth.writeCharacteristic(BloodPressureContants.write2_char, rdata);
		}

		public override void OnBluetoothDataSent(Guid characteristic)
		{
			State = StateMachine.State_Read_Reading2;
		}
	}

	class BluetoothBloodPressureState_Read_Reading2 : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_Read_Reading2(BluetoothBloodPressure model) : base(model, "Send Time")
		{
			TopText		= Catalog.GetString("Reading blood pressure", "BP Monitor screen text");
			BottomText = "";
			Image		= "bloodpressure_reading.png";
		}

		public override void StateStarted()
		{
			// Sends 0x02 with the current time, encoded the same way as the pairing time write.
			uint now = (uint)(DateTime.Now - StateMachine.Epoch).TotalSeconds;

			byte[] wdata = new byte[5];
			uint p1 = (now >> 0) & 0xff;
			uint p2 = (now >> 8) & 0xff;
			uint p3 = (now >> 16) & 0xff;
			uint p4 = (now >> 24) & 0xff;
			wdata[0] = 0x02;
			wdata[1] = (byte)p1;
			wdata[2] = (byte)p2;
			wdata[3] = (byte)p3;
			wdata[4] = (byte)p4;
			StateMachine.Bluetooth.writeCharacteristic(BloodPressureContants.write2_char, wdata);
		}

		public override void OnBluetoothDataSent(Guid characteristic)
		{
			State = StateMachine.State_Read_Reading3;
		}
	}

	class BluetoothBloodPressureState_Read_Reading3 : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_Read_Reading3(BluetoothBloodPressure model) : base(model, "Send Disconnect")
		{
			TopText		= Catalog.GetString("Reading blood pressure", "BP Monitor screen text");
			BottomText = "";
			Image		= "bloodpressure_reading.png";
		}

		public override void StateStarted()
		{
			// Send22 writes the 0x22 packet, and its completion moves the machine to
			// Read_Reading4.
			StateMachine.Send22();
		}

		public override void OnBluetoothDataSent(Guid characteristic)
		{
			State = StateMachine.State_Read_Reading4;
		}
	}

	class BluetoothBloodPressureState_Read_Reading4 : BluetoothBloodPressureState
	{
		/// <summary>
		/// These fields hold one reading between the data notification and the disconnect that ends
		/// the session.
		/// </summary>
		private bool	have_reading_;
		private double	bp_sys_;
		private double	bp_dia_;
		private double	bp_pulse_;
		private DateTime bp_timestamp_;

		public BluetoothBloodPressureState_Read_Reading4(BluetoothBloodPressure model) : base(model, "Wait for Reading")
		{
			TopText		= Catalog.GetString("Reading blood pressure", "BP Monitor screen text");
			BottomText = "";
			Image		= "bloodpressure_reading.png";
		}

		public override void StateStarted()
		{
			base.StateStarted();
			// have_reading_ is cleared each time the state starts, so a value from an earlier
			// session cannot be saved again.
			have_reading_ = false;
		}

		public override void OnReadData(byte[] bytes)
		{
			// The reading sits at fixed offsets: systolic at byte 1, diastolic at byte 3, pulse at
			// byte 11, and the measurement time as seconds since Epoch in bytes 7 to 10, lowest
			// byte first. A later notification overwrites an earlier one, so the last one before
			// the disconnect is kept.
			uint s1 = bytes[7];
			uint s2 = bytes[8];
			uint s3 = bytes[9];
			uint s4 = bytes[10];
			uint seconds = s1 | s2 << 8 | s3 << 16 | s4 << 24;
			bp_timestamp_ = StateMachine.Epoch.AddSeconds(seconds);

			bp_sys_ = bytes[1];
			bp_dia_ = bytes[3];
			bp_pulse_ = bytes[11];
			have_reading_ = true;
			Log("Reading {0}/{1} pulse {2} at {3}", bp_sys_, bp_dia_, bp_pulse_, bp_timestamp_);
		}

		public override void OnBluetoothDeviceDisconnected()
		{
			// A disconnect before any data notification counts as a failure.
			if ( !have_reading_ ) {
				State = StateMachine.State_Failed;
				return;
			}

			DateTime now			= DateTime.Now;
			TimeSpan diff			= now - bp_timestamp_;
			// Readings stamped more than 10 minutes before now go to TooOld. A stamp ahead of the
			// phone clock gives a negative diff and is accepted.
			if ( diff.TotalMinutes > 10 ) {
				State = StateMachine.State_TooOld;
				return;
			}

			// The record uses the phone's current time for both times, not bp_timestamp_. It is
			// stored under the three keys and the "bloodpressure" type that the view's Done passes
			// on.
			StateMachine.DataModel.SetData("bloodpressure", Guid.NewGuid(), now, now, null,
						            	   new Dictionary<String, object>() { {"Systolic-Blood-Pressure", bp_sys_}, 
												               			  {"Diastolic-Blood-Pressure", bp_dia_},
												                		  {"Pulse", bp_pulse_} } 
			);
			// Done is reached only after the data has been stored.
			Done();
		}
	}

	class BluetoothBloodPressureState_Failed : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_Failed(BluetoothBloodPressure model) : base(model, "Failed")
		{
			TopText		= Catalog.GetString("There was an error.", "BP Monitor screen text");
			BottomText		= Catalog.GetString("Press next to try again.", "BP Monitor screen text");
			Button1Label = Catalog.GetString("Next", "Button");
			Image		= "bloodpressure_ready.png";
		}

		/// <summary>
		/// Both error states offer only Next, which restarts at Setup and keeps any stored device.
		/// </summary>
		public override void OnButton1()
		{
			State = StateMachine.State_Setup;
		}
	}

	class BluetoothBloodPressureState_TooOld : BluetoothBloodPressureState
	{
		public BluetoothBloodPressureState_TooOld(BluetoothBloodPressure model) : base(model, "Failed")
		{
			TopText		= Catalog.GetString("The last reading taken does not appear to be recent.  We will only record values taken in the last few minutes.", "BP Monitor screen text");
			BottomText		= Catalog.GetString("Press next to try again.", "BP Monitor screen text");
			Button1Label = Catalog.GetString("Next", "Button");
			Image		= "bloodpressure_ready.png";
		}

		public override void OnButton1()
		{
			State = StateMachine.State_Setup;
		}
	}
}
