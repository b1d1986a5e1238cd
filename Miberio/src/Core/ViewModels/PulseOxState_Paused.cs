/*
 * Holds the collection while the pulse is briefly lost. A chunk with a pulse goes straight back to
 * Collecting, which keeps its samples and banked time. After AllowedPauseTime seconds without a
 * pulse, the flow drops to WaitForPulse.
 */
using System;
using Miberio.Core.ViewModels;

namespace Miberio.Core.ViewModels
{
	public class PulseOxState_Paused : BluetoothPulseOxReadingState
	{
		private DateTime _time_paused;

		public PulseOxState_Paused(BluetoothPulseOxViewModel model) : base(model, "Paused")
		{
			TopText = "Lost your pulse";
			BottomText = "Waiting for the pulse oximeter to find your pulse again.";
			Image = "pulseox_01.jpg";
		}

		public override void StateStarted()
		{
			base.StateStarted();

			this._time_paused = DateTime.Now;
		}

		public override bool OnChunkReceived(int spo2_low_ind, int long_search_ind, int signal_level, int pulse_wave, int pulse, int spo2, int probe_error_ind, int pulse_ind)
		{
			if (pulse_ind != 0)
			{
				State = this.Model.State_Collecting;
				return false;
			}

			// Time is checked only when a chunk arrives and is truncated to whole seconds, so 9.9
			// seconds counts as 9 and the state stays paused.
			int time_since_pause = (int)DateTime.Now.Subtract (this._time_paused).TotalSeconds;

			if (time_since_pause < BluetoothPulseOxViewModel.AllowedPauseTime)
			{
				return true;
			}

			// Begin waiting to restart
			State = this.Model.State_WaitForPulse;
			return false;
		}
    }
}
