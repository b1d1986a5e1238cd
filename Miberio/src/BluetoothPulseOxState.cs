/*
 * Runs a pulse oximeter reading as a chain of states: Setup prompts the user, Waiting scans and
 * connects to a device whose advertised name matches, and Connecting subscribes to notifications
 * before moving to WaitForPulse. WaitForPulse, Collecting and Paused split each notification into
 * 5-byte records and pass every decoded record to OnChunkReceived, which returns false once the
 * state has changed so the rest of the packet is dropped. Collecting sums pulse and SpO2 inside a
 * live window and saves their averages once TotalCollectionTime has been collected. Its totals and
 * elapsed time survive a pause and are cleared only when WaitForPulse finds a pulse. A disconnect
 * leads to Failed, except in WaitForPulse, which reconnects, and Failed returns to Waiting on
 * Next.
 */
using System;
using SelviTro;
using System.Collections.Generic;
using Vernacular;

namespace Miberio
{
	/// <summary>
	/// Base class for all states. Handles disconnects
	/// </summary>
	public class BluetoothPulseOx1State : GenericBluetoothState<BluetoothPulseOx1>
	{
		public BluetoothPulseOx1State(BluetoothPulseOx1 model, string name) : base (model, name) { }

		/// <summary>
		/// Each state that doesn't override this ends in Failed after the base handling;
		/// WaitForPulse overrides it to reconnect instead.
		/// </summary>
		public override void OnBluetoothDeviceDisconnected()
		{
			base.OnBluetoothDeviceDisconnected();
			State = StateMachine.State_Failed;
		}
	}

	/// <summary>
	/// Subclass for state that expects pulse ox data
	/// </summary>
	public class BluetoothPulseOx1ReadingState : BluetoothPulseOx1State
	{
		public BluetoothPulseOx1ReadingState(BluetoothPulseOx1 model, string name): base (model, name) {}

		/// <summary>
		/// Receives one decoded record. Returning false makes OnBluetoothDataReceived skip the
		/// remaining records in the packet, which overrides do after changing state so later
		/// records don't reach a state that is no longer current. The default accepts and ignores
		/// every record.
		/// </summary>
		public virtual bool OnChunkReceived(
			int spo2_low_ind,
			int long_search_ind,
			int signal_level,
			int pulse_wave,
			int pulse,
			int spo2,
			int probe_error_ind,
			int pulse_ind)
		{
			return true;
		}

		/// <summary>
		/// Walks the payload in 5-byte steps; leftover bytes fewer than five are ignored, and the
		/// characteristic argument is not checked.
		/// </summary>
		public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
		{
			int length = data.Length;
			int pos = 0;

			// 5 byte records
			while (length >= 5)
			{
				var byte1 = data[pos];
				var byte2 = data[pos + 1];
				var byte3 = data[pos + 2];
				var byte4 = data[pos + 3];
				var byte5 = data[pos + 4];

				// A record is decoded only when the high bit of its first byte is set; otherwise
				// its 5 bytes are still skipped.
				if ((byte1 & 0x80) != 0)
				{
					int spo2_low_ind = (byte1 & 0x020) != 0 ? 1 : 0;
					int long_search_ind = (byte1 & 0x010) != 0 ? 1 : 0;
					int signal_level = byte1 & 0x0f;
					// Low 7 bits come from byte2 and bits 7 to 10 from the low nibble of byte3,
					// giving 0 to 2047; e.g. byte2 0x05 and byte3 0x03 give 5 + 3×128 = 389.
					int pulse_wave = (byte2 & 0x7f) | ((byte3 & 0x0f) << 7);
					// Bit 0x40 of byte3 supplies bit 7, so the pulse spans 0 to 255; e.g. byte4
					// 0x10 with that bit set gives 16 + 128 = 144.
					int pulse = (byte4 & 0x7f) | ((byte3 & 0x40) != 0 ? 0x80 : 0);
					int spo2 = byte5 & 0x7f;
					int probe_error_ind = (byte3 & 0x10) != 0 ? 1 : 0;
					// Inverted flag: 1 means a pulse is present, which is when bit 0x20 of byte3
					// is clear.
					int pulse_ind = (byte3 & 0x20) != 0 ? 0 : 1;

					var cont = OnChunkReceived(spo2_low_ind, long_search_ind, signal_level, pulse_wave, pulse, spo2, probe_error_ind, pulse_ind);

					if (!cont)
					{
						return;
					}
				}

				length -= 5;
				pos += 5;
			}
		}
	}

	/// <summary>
	/// Set up, press button to turn device on
	/// </summary>
	public class PulseOxState_Setup : BluetoothPulseOx1State
	{
		public PulseOxState_Setup(BluetoothPulseOx1 model) : base(model, "Setup")
		{
			TopText = Catalog.GetString("Turn on the Pulse Oximeter");
			BottomText = Catalog.GetString("Place your finger in the Pulse Oximeter and press the button to switch it on.  Once on tap next.  If you have a different kind of device, tap Change");
			Button1Label = Catalog.GetString("Next");
			Button2Label = Catalog.GetString("Change");
			Image = "pulseox1_01.png";
		}

		public override void OnButton1()
		{
			State = StateMachine.State_Waiting;
		}

		public override void OnButton2()
		{
			StateMachine.Change();
		}
	}

	/// <summary>
	/// When first initialized, wait for the pulseox to be switched on
	/// </summary>
	public class PulseOxState_Waiting : BluetoothPulseOx1State
	{
		public PulseOxState_Waiting(BluetoothPulseOx1 model) : base(model, "Waiting")
		{
			TopText = Catalog.GetString("Looking for your pulse oximeter");
			BottomText = Catalog.GetString("If the display is upside down, click the button on the Pulse Oximeter.");
			Image = "pulseox1_02.png";
		}

		/// <summary>
		/// Starts the scan and a 5-second timer; if no device has been found when it fires, OnTimer
		/// swaps the hint for the Bluetooth-symbol instruction.
		/// </summary>
		public override void StateStarted()
		{
			base.StateStarted();
			BottomText = Catalog.GetString("If the display is upside down, click the button.");
			StateMachine.Bluetooth.startScanning();
			StartTimer(5);
		}

		public override void OnTimer()
		{
			base.OnTimer();
			BottomText = Catalog.GetString("If you don't see the Bluetooth symbol in the display, click and hold the button to turn on Bluetooth.");
		}

		public override void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
		{
			// Only devices whose advertised name contains one of these strings are connected; a
			// null name is skipped.
			if (name == null || (!name.Contains("BerryMed") && !name.Contains("Miberio")))
			{
				return;
			}

			// Connects using the service descriptor and hands over to Connecting, whose handlers
			// react to the outcome.
			StateMachine.Bluetooth.connectDevice(uuid, PulseOx1Constants.svc1);
			State = StateMachine.State_Connecting;
		}
	}

	/// <summary>
	/// Connecting to device
	/// </summary>
	public class PulseOxState_Connecting : BluetoothPulseOx1State
	{
		public PulseOxState_Connecting(BluetoothPulseOx1 model) : base(model, "Connecting")
		{
			TopText = Catalog.GetString("Connecting to your pulse oximeter");
			BottomText = Catalog.GetString("If the display is upside down, click the button.");
			Image = "pulseox1_02.png";
		}

		public override void OnBluetoothDeviceConnected()
		{
			base.OnBluetoothDeviceConnected();

			// Subscribing to the read characteristic is what makes records flow into the reading
			// states from here on.
			StateMachine.Bluetooth.startNotifying(PulseOx1Constants.read_char);
			State = StateMachine.State_WaitForPulse;
		}

		public override void OnBluetoothDeviceNotConnected()
		{
			// A failed connection goes back to Waiting to look for a device again.
			State = StateMachine.State_Waiting;
		}
	}

	/// <summary>
	/// Waiting for the device to find a pulse
	/// </summary>
	public class PulseOxState_WaitForPulse : BluetoothPulseOx1ReadingState
	{
		/// <summary>
		/// Remembered at start so a disconnect can reconnect to the same device.
		/// </summary>
		Guid _uuid;

		public PulseOxState_WaitForPulse(BluetoothPulseOx1 model) : base(model, "WaitForPulse")
		{
			TopText = Catalog.GetString("Waiting to start the test");
			BottomText = Catalog.GetString("Waiting for the pulse oximeter to find your pulse.");
			Image = "pulseox1_04.png";
		}

		public override void StateStarted()
		{
			base.StateStarted();
			_uuid = StateMachine.Bluetooth.getConnectedDevice();
		}

		public override bool OnChunkReceived(int spo2_low_ind, int long_search_ind, int signal_level, int pulse_wave, int pulse, int spo2, int probe_error_ind, int pulse_ind)
		{
			// we want to start collecting when pulse_ind is present
			if (pulse_ind == 0)
			{
				return true;
			}

			// ok, we got data
			StateMachine.State_Collecting.ResetData();
			// Clearing the totals and elapsed time first makes each new pulse start a fresh
			// measurement; returning from Paused skips this reset.
			State = StateMachine.State_Collecting;
			return false;
		}

		public override void OnBluetoothDeviceDisconnected()
		{
			// we'll try reconnecting
			StateMachine.Bluetooth.connectDevice(_uuid, PulseOx1Constants.svc1);
			State = StateMachine.State_Connecting;
		}
	}

	/// <summary>
	/// Normal collecting. Goes to paused when the pulse is lost.
	/// </summary>
	public class PulseOxState_Collecting : BluetoothPulseOx1ReadingState
	{
		DateTime _collection_start;
		/// <summary>
		/// Time from earlier Collecting spells; StateEnded adds each spell, so time spent in other
		/// states is not counted.
		/// </summary>
		TimeSpan _collection_time;
		
		/// <summary>
		/// Last countdown value written; -1 at start makes the first tick rewrite the text.
		/// </summary>
		int _display_seconds;

		double _data_count;
		double _data_min_spo2;
		double _data_min_pulse;
		double _data_max_spo2;
		double _data_max_pulse;
		double _data_total_spo2;
		double _data_total_pulse;

		public PulseOxState_Collecting(BluetoothPulseOx1 model) : base(model, "Collecting")
		{
			TopText = Catalog.GetString("Measuring your oxygen levels");
			BottomText = Catalog.GetString("100 seconds to go..");
			Image = "pulseox1_04.png";
		}

		public void ResetData()
		{
			_collection_time = TimeSpan.FromSeconds(0);
			_data_count = 0;
			// Minimums start far above the 0 to 255 pulse range so the first reading replaces
			// them.
			_data_min_pulse = _data_min_spo2 = 10000;
			_data_max_pulse = _data_max_spo2 = 0;
			_data_total_pulse = _data_total_spo2 = 0;
		}

		public override void OnTimer()
		{
			// Checks the current state; while in WaitForPulse or Paused it only rearms the
			// one-second timer and leaves the countdown text alone.
			if (State == StateMachine.State_WaitForPulse)
			{
				StartTimer(1);
				return;
			}

			if (State == StateMachine.State_Paused)
			{
				StartTimer(1);
				return;
			}

			int seconds = SecondsCollected();
			// Countdown value: with a total of 100 and 37 seconds collected, 63 is shown.
			int display_seconds = BluetoothPulseOx1.TotalCollectionTime - seconds;
			if (display_seconds != _display_seconds)
			{
				_display_seconds = display_seconds;
				// Math.Max keeps the text at 0 once collected time passes the total before the
				// next record ends collection.
				BottomText = string.Format(Catalog.GetString("{0} seconds to go..."), Math.Max(0, display_seconds));
			}

			StartTimer(1);
		}

		public override void StateStarted()
		{
			base.StateStarted();
			_collection_start = DateTime.Now;
			_display_seconds = -1;
			BottomText = string.Format(Catalog.GetString("{0} seconds to go..."), BluetoothPulseOx1.TotalCollectionTime - SecondsCollected());
			StartTimer(1);
		}

		public int SecondsCollected()
		{
			// Earlier spells plus the current spell, truncated: 30 s before a pause and 12.8 s
			// since resuming give 42.
			return (int)_collection_time.Add(DateTime.Now.Subtract(_collection_start)).TotalSeconds;
		}

		public override void StateEnded()
		{
			base.StateEnded();
			// Folds this spell into the running total so SecondsCollected resumes from it later.
			_collection_time = _collection_time.Add(DateTime.Now.Subtract(_collection_start));
		}

		public override bool OnChunkReceived(int spo2_low_ind, int long_search_ind, int signal_level, int pulse_wave, int pulse, int spo2, int probe_error_ind, int pulse_ind)
		{
			// A lost pulse with the probe error flag restarts from WaitForPulse, which resets the
			// data; without the flag, Paused keeps it.
			if (pulse_ind == 0)
			{
				// if we see the invalid finger, go back to waiting for a pulse
				if (probe_error_ind != 0)
				{
					State = StateMachine.State_WaitForPulse;
				}
				// otherwise, pause until the pulse is found again
				else
				{
					State = StateMachine.State_Paused;
				}
				return false;
			}

			// collect data
			int secs = SecondsCollected();
			// Completion is checked only when a record arrives with a pulse, not on the timer.
			if (secs < BluetoothPulseOx1.TotalCollectionTime)
			{
				// if we are within the collection window, save readings
				if (secs >= BluetoothPulseOx1.LivePeriodStart && secs <= BluetoothPulseOx1.LivePeriodEnd)
				{
					double pulse_value = pulse;
					double spo2_value = spo2;

					_data_count++;

					if (pulse_value < _data_min_pulse) _data_min_pulse = pulse_value;
					if (pulse_value > _data_max_pulse) _data_max_pulse = pulse_value;
					if (spo2_value < _data_min_spo2) _data_min_spo2 = spo2_value;
					if (spo2_value > _data_max_spo2) _data_max_spo2 = spo2_value;

					_data_total_spo2 += spo2_value;
					_data_total_pulse += pulse_value;
				}
				return true;
			}

			// out of time, cleanup

			// if we didn't collect enough data, fail
			if (_data_count < 10)
			{
				State = StateMachine.State_Failed;
				return false;
			}

			// otherwise, complete
			double overall_spo2 = _data_total_spo2 / _data_count;
			double overall_pulse = _data_total_pulse / _data_count;

			DateTime now = DateTime.Now;
			// save the data, and tell the UI to advance
			string question_id = "pulseox";
			// Stored under the "pulseox" id with a new Guid and the current time as both
			// timestamps.
			StateMachine.DataModel.SetData(question_id, Guid.NewGuid(), now, now, null, new Dictionary<string, object>() {
						{ "Oxygen", overall_spo2 },
						{ "Pulse", overall_pulse }
					});

			Done();
			return false;
		}
	}

	/// <summary>
	/// State waiting for pulse data. Goes back to waiting for a pulse after timing out
	/// </summary>
	public class PulseOxState_Paused : BluetoothPulseOx1ReadingState
	{
		/// <summary>
		/// Set each time Paused starts, so the allowed pause time is measured from the latest loss.
		/// </summary>
		DateTime _time_paused;
		
		public PulseOxState_Paused(BluetoothPulseOx1 model) : base (model, "Paused")
		{
			TopText = Catalog.GetString("Lost your pulse");
			BottomText = Catalog.GetString("Waiting for the pulse oximeter to find your pulse again.");
			Image = "pulseox1_01.png";
		}

		public override void StateStarted()
		{
			base.StateStarted();
			_time_paused = DateTime.Now;
		}

		public override bool OnChunkReceived(int spo2_low_ind, int long_search_ind, int signal_level, int pulse_wave, int pulse, int spo2, int probe_error_ind, int pulse_ind)
		{
			// found a pulse!
			if (pulse_ind != 0)
			{
				// Resumes Collecting without a reset, so collected time and readings carry on.
				State = StateMachine.State_Collecting;
				return false;
			}

			// still within the allowed pause time
			if ((int)DateTime.Now.Subtract(_time_paused).TotalSeconds < BluetoothPulseOx1.AllowedPauseTime)
			{
				return true;
			}

			// timeout.  Go back to waiting for a pulse
			State = StateMachine.State_WaitForPulse;
			return false;
		}
	}

	/// <summary>
	/// Failed state. Try again
	/// </summary>
	public class PulseOxState_Failed : BluetoothPulseOx1State
	{
		public PulseOxState_Failed(BluetoothPulseOx1 model) : base(model, "Failed")
		{
			TopText = Catalog.GetString("Collection Failed");
			BottomText = Catalog.GetString("Collection failed. Press Next to try again.");
			Button1Label = Catalog.GetString("Next");
			Image = "pulseox1_01.png";
		}

		public override void StateStarted()
		{
			base.StateStarted();
			// Puts Bluetooth back to idle so a retry from Waiting starts without a connection.
			StateMachine.Bluetooth.resetToIdle();
		}

		public override void OnButton1()
		{
			State = StateMachine.State_Waiting;
		}
	}
}
