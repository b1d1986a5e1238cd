/*
 * Pairs a new monitor. It scans for an advertiser with the primary service whose name starts with
 * "1" and connects to it. It then walks a handshake: the monitor supplies a password, the app
 * sends an account id, answers a challenge with password XOR challenge, registers user 1, sends
 * the time and reads the serial number. The substate gates every callback, so events that arrive
 * out of turn are ignored. A disconnect after the final message saves the device record and offers
 * Next to the strap screen, and a disconnect in any other substate moves to Failed.
 */
using System;
using System.Text;
using SelviTro;

namespace Miberio
{
	class BluetoothBloodPressure3State_Pair : BluetoothBloodPressure3State
	{
		enum Substate { SCANNING, CONNECT, WAIT_FOR_PASS, GOT_PASS, SENT_ACCOUNT, WAIT_FOR_CHALLENGE, WAIT_FOR_USERS, SENT_USER, SENT_TIME, WAIT_FOR_SN, WAIT_FOR_END, FINISHED }
		Substate substate_;

		/// <summary>
		/// Clears the labels on every change. Only FINISHED, CONNECT and WAIT_FOR_PASS update the
		/// searching screen, which must already be set as Content.
		/// </summary>
		void SetSubstate(Substate s)
		{
			substate_ = s;
			Log("Entered substate {0}", s);

			Button1Label = "";
			TopText = "";
			BottomText = "";


			// Assign UI before performing any function call so UI is updated
			switch (s)
			{
				case Substate.FINISHED:
					((Content as BloodPressure3Searching)).Initialised();
					Button2Label = "Next";
					break;
				case Substate.CONNECT:
					((Content as BloodPressure3Searching)).FoundMonitor();
					break;
				case Substate.WAIT_FOR_PASS:
					((Content as BloodPressure3Searching)).Initialising();
					break;
			}
		}


		public BluetoothBloodPressure3State_Pair(BluetoothBloodPressure3 model) : base(model, "Pair")
		{
			Image = "";
		}

		private uint accountid_ = 0;
		private uint password_;

		public override void StateStarted()
		{
			// The account id is whole seconds since the machine's Epoch; a start exactly one day
			// after it gives 86400.
			accountid_ = (uint)(DateTime.Now - (StateMachine as BluetoothBloodPressure3).Epoch).TotalSeconds;
			// Content is set before the first SetSubstate because SetSubstate casts it to the
			// searching screen.
			Content = new BloodPressure3Searching();
			SetSubstate(Substate.SCANNING);
			StateMachine.Bluetooth.startScanning();
		}

		private Guid device_;
		private string serial_;

		public override void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
		{
			if (substate_ == Substate.SCANNING)
			{
				if (!services.CheckForService(BloodPressure3Constants.primary_svc)) return;
				if (string.IsNullOrEmpty(name) || !name.StartsWith("1")) return;
				StateMachine.Bluetooth.connectDevice(uuid, BloodPressure3Constants.svc1, BloodPressure3Constants.svc2);
				SetSubstate(Substate.CONNECT);
			}
		}

		/// <summary>
		/// Only a failed connect attempt restarts scanning; the call is ignored in later substates.
		/// </summary>
		public override void OnBluetoothDeviceNotConnected()
		{
			if (substate_ == Substate.CONNECT)
			{
				base.OnBluetoothDeviceNotConnected();
				StateMachine.Bluetooth.startScanning();
				SetSubstate(Substate.SCANNING);
			}
		}

		public override void OnBluetoothDeviceConnected()
		{
			if (substate_ == Substate.CONNECT)
			{
				device_ = StateMachine.Bluetooth.getConnectedDevice();
				// Both read characteristics are subscribed before the password wait begins.
				StateMachine.Bluetooth.startNotifying(BloodPressure3Constants.read2_char);
				StateMachine.Bluetooth.startNotifying(BloodPressure3Constants.read1_char);
				SetSubstate(Substate.WAIT_FOR_PASS);
			}
		}

		private void SendAccount()
		{
			// Command byte 33, followed by the account id written from offset 1.
			byte[] toSend = new byte[5] { 33, 0, 0, 0, 0 };
			uint2bytes(accountid_, toSend, 1);
			StateMachine.Bluetooth.writeCharacteristic(BloodPressure3Constants.write1_char, toSend);
			dumpMessage(toSend, "sent account");
			SetSubstate(Substate.SENT_ACCOUNT);
			// This call with false, and the later one with true from OnBluetoothDataSent, are
			// matched against ACK_FROM_STACK; only the matching call moves on to the challenge
			// wait.
			AccountAcked(false);
		}

		public override void OnTimer()
		{
			if (substate_ == Substate.GOT_PASS)
			{
				SendAccount();
			}
		}

		public override void OnReadPassword(byte[] bytes)
		{
			if (substate_ == Substate.WAIT_FOR_PASS || substate_ == Substate.GOT_PASS)
			{
				// A repeated password replaces the stored one and starts the timer again; the
				// account goes out from OnTimer while the substate is still GOT_PASS.
				password_ = bytes2uint(bytes, 1);
				SetSubstate(Substate.GOT_PASS);
				StartTimer(3);
			}
		}

		public override void OnReadChallenge(byte[] bytes)
		{
			if (substate_ == Substate.WAIT_FOR_CHALLENGE)
			{
				byte[] toSend = new byte[5] { 32, 0, 0, 0, 0 };
				uint random_response = bytes2uint(bytes, 1);
				// Example: password 0x0000FFFF and challenge 0x12340000 give response 0x1234FFFF,
				// sent after command byte 32.
				uint response = password_ ^ random_response;
				toSend[0] = 32;
				uint2bytes(response, toSend, 1);
				StateMachine.Bluetooth.writeCharacteristic(BloodPressure3Constants.write1_char, toSend);
				dumpMessage(toSend, string.Format("write response passwd {0:X8}", password_));
				ResponseAcked(false);
			}
		}

		public override void OnUserInfo(byte[] bytes)
		{
			if (substate_ == Substate.WAIT_FOR_USERS)
			{
				if (bytes[1] != 2) return;		// no users present

				byte[] toSend = new byte[19];	// want to send user 1
										// and pad rest with spaces
				for (int i = 2; i < 19; i++)
				{
					toSend[i] = 32;				// space
				}

				toSend[0] = 3;						// command
				toSend[1] = 1;						// user
				StateMachine.Bluetooth.writeCharacteristic(BloodPressure3Constants.write1_char, toSend);
				dumpMessage(toSend, string.Format("sent user {0}", 1));
				SetSubstate(Substate.SENT_USER);
				UserAcked(false);
			}
		}

		/// <summary>
		/// Routes the stack's write confirmation to whichever step is waiting; WAIT_FOR_CHALLENGE
		/// stands for the pending response write.
		/// </summary>
		public override void OnBluetoothDataSent(Guid characteristic) 
		{ 
			Log("Data Write Acknowledge");
			if (substate_ == Substate.WAIT_FOR_CHALLENGE) ResponseAcked(true);
			else if (substate_ == Substate.SENT_ACCOUNT) AccountAcked(true);
			else if (substate_ == Substate.SENT_USER) UserAcked(true);
			else if (substate_ == Substate.SENT_TIME) TimeAcked(true);
		}

		public override void OnSerialNumber(byte[] data)
		{
			if (substate_ == Substate.WAIT_FOR_SN)
			{
				// The whole payload is kept as the serial number, which the Read state later puts
				// into its data key.
				serial_ = Encoding.UTF8.GetString(data, 0, data.Length);
				Send22();
				SetSubstate(Substate.WAIT_FOR_END);
			}
		}

		/// <summary>
		/// After the time write, the serial number characteristic from svc2 is read; svc2 was
		/// passed when connecting.
		/// </summary>
		private void TimeAcked(bool from_stack)
		{
			if (from_stack == StateMachine.ACK_FROM_STACK)
			{
				StateMachine.Bluetooth.readCharacteristic(BloodPressure3Constants.di_serialno_char);
				SetSubstate(Substate.WAIT_FOR_SN);
			}
		}

		private void ResponseAcked(bool from_stack)
		{
			if (from_stack == StateMachine.ACK_FROM_STACK)
			{
				SetSubstate(Substate.WAIT_FOR_USERS);
			}
		}

		private void UserAcked(bool from_stack)
		{
			if (from_stack == StateMachine.ACK_FROM_STACK)
			{
				SendTime();
				SetSubstate(Substate.SENT_TIME);
				TimeAcked(false);
			}
		}

		private void AccountAcked(bool from_stack)
		{
			if (from_stack == StateMachine.ACK_FROM_STACK)
			{
				SetSubstate(Substate.WAIT_FOR_CHALLENGE);
			}
		}

		public override void OnBluetoothDeviceDisconnected()
		{
			if (substate_ == Substate.WAIT_FOR_END)
			{
				// The record combines values gathered across the whole handshake, and assigning it
				// through CurrentDevice persists it.
				StateMachine.CurrentDevice = new BloodPressure3Device() { UUID = device_, Password = password_, AccountID = accountid_, SerialNo = serial_ };
				SetSubstate(Substate.FINISHED);
			}
			else
			{
				State = (StateMachine as BluetoothBloodPressure3).State_Failed;
			}
		}

		/// <summary>
		/// Next has an effect only after pairing has finished.
		/// </summary>
		public override void OnButton2()
		{
			if (substate_ == Substate.FINISHED)
			{
				State = (StateMachine as BluetoothBloodPressure3).State_PutOnStrap;
			}
		}
	}	
}
