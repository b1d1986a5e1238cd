/*
 * Averages SpO2 and pulse over a timed window of live readings, then records the results and hands
 * them to the Done state. Collected time builds up across visits: StateEnded adds each stretch to
 * _collection_time, and SecondsCollected adds the running stretch, so a stay in Paused stops the
 * clock but keeps the samples. WaitForPulse calls ResetData before it enters this state, so losing
 * the probe restarts both the clock and the statistics. OnTimer only refreshes the countdown; the
 * end of collection is detected in OnChunkReceived.
 */
using System;
using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
	public class PulseOxState_Collecting : BluetoothPulseOxReadingState
	{
		private DateTime _collection_start;
		private TimeSpan _collection_time;
		/// <summary>
		/// Last countdown value shown; StateStarted sets it to -1 so that the first tick rewrites
		/// the text.
		/// </summary>
		private int _display_seconds;

		private double _data_count;
		private double _data_min_spo2;
		private double _data_min_pulse;
		private double _data_max_spo2;
		private double _data_max_pulse;
		private double _data_total_spo2;
		private double _data_total_pulse;

		public PulseOxState_Collecting(BluetoothPulseOxViewModel model) : base(model, "Collecting")
		{
			TopText = "Measuring your oxygen levels";
			BottomText = "100 seconds to go..";
			Image = "pulseox_04.jpg";
		}

		// Used by the waiting state
		public void ResetData()
		{
			this._collection_time = TimeSpan.FromSeconds (0);

			this._data_count = 0;
			// Minimums start above any reading and maximums at 0, so the first kept sample sets
			// both.
			this._data_min_pulse = this._data_min_spo2 = 10000;
			this._data_max_pulse = this._data_max_spo2 = 0;
			this._data_total_pulse = this._data_total_spo2 = 0;
		}

		public override void OnTimer()
		{
			// Do nothing when in some other 'paused' state
			if (State == this.Model.State_WaitForPulse)
			{
				// While the current state is WaitForPulse or Paused, the one-second timer is
				// re-armed without touching the text.
				this.StartTimer(1);
				return;
			}

			if (State == this.Model.State_Paused)
			{
				this.StartTimer(1);
				return;
			}

			int seconds_collected = this.SecondsCollected ();
			int display_seconds = BluetoothPulseOxViewModel.TotalCollectionTime - seconds_collected;

			if (display_seconds != this._display_seconds)
			{
				this._display_seconds = display_seconds;
				this.BottomText = string.Format ("{0} seconds to go...", Math.Max(0, display_seconds));
			}

			this.StartTimer (1);
		}

		public override void StateStarted ()
		{
			base.StateStarted ();

			this._collection_start = DateTime.Now;
			this._display_seconds = -1;

			this.BottomText = string.Format ("{0} seconds to go...", BluetoothPulseOxViewModel.TotalCollectionTime - this.SecondsCollected());
			this.StartTimer (1);
		}

		public int SecondsCollected()
		{
			// Example: 25 seconds banked before a pause plus 3 seconds since re-entry gives 28;
			// the cast truncates, so 27.9 seconds reads as 27.
			return (int) this._collection_time.Add (DateTime.Now.Subtract (this._collection_start)).TotalSeconds;
		}

		public override void StateEnded()
		{
			base.StateEnded();
			this._collection_time = this._collection_time.Add (DateTime.Now.Subtract (this._collection_start));
		}

		public override bool OnChunkReceived(int spo2_low_ind, int long_search_ind, int signal_level, int pulse_wave, int pulse, int spo2, int probe_error_ind, int pulse_ind)
		{
			// A zero pulse indicator ends this stretch: a probe error goes to WaitForPulse, which
			// later resets everything, and otherwise Paused keeps the samples.
			if (pulse_ind == 0)
			{
				// Probe has disconnected
				if (probe_error_ind != 0)
				{
					State = this.Model.State_WaitForPulse;
				}
				else
				{
					State = this.Model.State_Paused;
				}

				// Record how long this period was
				return false;
			}

			// How much time has elapsed
			int seconds_collected = this.SecondsCollected ();

			// Returns true while collected time is under TotalCollectionTime; the finishing branch
			// runs on the first chunk at or past that time.
			if (seconds_collected < BluetoothPulseOxViewModel.TotalCollectionTime)
			{
				// Record data
				if (seconds_collected >= BluetoothPulseOxViewModel.LivePeriodStart && seconds_collected <= BluetoothPulseOxViewModel.LivePeriodEnd)
				{
					// Each chunk inside the window counts as one sample, so _data_count counts
					// chunks, not seconds: a chunk at 5 s is skipped, and chunks at 10 s and 40 s
					// are kept.
					double pulse_d = pulse;
					double spo2_d = spo2;

					this._data_count ++;

					if (pulse_d < this._data_min_pulse)
					{
						this._data_min_pulse = pulse_d;
					}

					if (pulse_d > this._data_max_pulse)
					{
						this._data_max_pulse = pulse_d;
					}

					if (spo2_d < this._data_min_spo2)
					{
						this._data_min_spo2 = spo2_d;
					}

					if (spo2_d > this._data_max_spo2)
					{
						this._data_max_spo2 = spo2_d;
					}

					this._data_total_spo2 += spo2_d;
					this._data_total_pulse += pulse_d;
				}

				return true;
			}

			// Collection has finished
			if (this._data_count < 10)
			{
				// Something is wrong, not enough readings, tell the user and circuit back
				this.State = this.Model.State_Failed;
				return false;
			}

			// Create averages
			double spo2_avg = this._data_total_spo2 / this._data_count;
			// Both averages divide by the sample count, which is at least 10 here; for example a
			// SpO2 total of 1940 over 20 samples gives 97.
			double pulse_avg = this._data_total_pulse / this._data_count;

			// Record data off
			DateTime today = DateTime.Today;
			// Six values are stored under today's date: the average, maximum and minimum of SpO2
			// in percent and of pulse in bpm, each keyed by its PulseOxConstants slot.
			this.Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, PulseOxConstants.PulseOxDeviceType, PulseOxConstants.PulseOxDataPos_SPO2, spo2_avg, today, "%");
			this.Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, PulseOxConstants.PulseOxDeviceType, PulseOxConstants.PulseOxDataPos_SPO2_MAX, _data_max_spo2, today, "%");
			this.Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, PulseOxConstants.PulseOxDeviceType, PulseOxConstants.PulseOxDataPos_SPO2_MIN, _data_min_spo2, today, "%");
			this.Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, PulseOxConstants.PulseOxDeviceType, PulseOxConstants.PulseOxDataPos_Pulse, pulse_avg, today, "bpm");
			this.Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, PulseOxConstants.PulseOxDeviceType, PulseOxConstants.PulseOxDataPos_Pulse_MAX, _data_max_pulse, today, "bpm");
			this.Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, PulseOxConstants.PulseOxDeviceType, PulseOxConstants.PulseOxDataPos_Pulse_MIN, _data_min_pulse, today, "bpm");

			// Setup results state
			this.Model.State_Done.Setup(
				new string[] { string.Empty, "BPM"},
				new object[] { spo2_avg, pulse_avg },
				new string[] { "%", string.Empty},
				new int[] { 1, 0 },
				new string[] { "Oxygen saturation\n(SpO₂)", "Pulse rate" },
				new string[] { "pulseox_resulticon", "pulseox_resulticon" },
				!this.Model.Authentication.CurrentUserSettings.ismetric,
				this.Model.Authentication.CurrentUserSettings.height_units,
				this.Model.Authentication.CurrentUserSettings.weight_units
			);
            
			// The Done state is filled before the switch; its arrays are read in parallel, with
			// entry 0 for SpO2 and entry 1 for pulse.
			State = this.Model.State_Done;

			// Don't record time
			return false;
		}
    }
}
