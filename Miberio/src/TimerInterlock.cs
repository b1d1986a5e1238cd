using System;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// Mutable flag shared between a timer and its callback; each Start call makes a fresh one so
	/// callbacks from an earlier timer can tell they are stale.
	/// </summary>
	internal class TimerInterlock
	{
		public TimerInterlock()
		{
		}

		public bool Enabled { get; set; }
	}

	/// <summary>
	/// Wraps Device.StartTimer, which cannot be stopped from outside, by letting each callback
	/// check whether its handle is still the current one.
	/// </summary>
	public class SimpleTimer : IDisposable
	{
		TimerInterlock _timer;
		Action _action;

		public SimpleTimer()
		{
		}

		public void OneShotTimer(TimeSpan interval, Action action)
		{
			// Recreate a new handle as this prevents any outstanding actions from firing. So while the OS will still call back in
			// the onTick() callback, the user will already have stopped the logical timer.
			var timerHandle = new TimerInterlock() { Enabled = true };

			// Cancel any existing timer using the old handle
			Cancel();

			// The one-shot fires once after the requested interval.
			Device.StartTimer(interval, () => {
				// Only go into action if the local handle still matches and the timer hasn't been cancelled
				if (timerHandle != _timer || !timerHandle.Enabled)
				{
					return false;
				}

				// Causes the action to run
				_action();

				// No repetition
				return false;
			});

			// Store our action and new handle
			_action = action;
			// Assigned after StartTimer, so this relies on the callback not running before these
			// two stores complete.
			_timer = timerHandle;
		}

		public void PeriodicTimer(TimeSpan interval, Action action)
		{
			// Recreate a new handle as this prevents any outstanding actions from firing. So while the OS will still call back in
			// the onTick() callback, the user will already have stopped the logical timer.
			var timerHandle = new TimerInterlock() { Enabled = true };

			// Cancel any existing timer using the old handle
			Cancel();

			// Returning true keeps the platform timer alive; it only stops once the handle is
			// replaced or disabled.
			Device.StartTimer(interval, () => {
				// Only go into action if the local handle still matches and the timer hasn't been cancelled
				if (timerHandle != _timer || !timerHandle.Enabled)
				{
					return false;
				}

				// Causes the action to run
				_action();

				// Yes, we wish to rerun the action 
				return true;
			});

			// Store our action and new handle
			_action = action;
			_timer = timerHandle;
		}

		// Call to stop a timer
		public void Cancel()
		{
			// Nothing to cancel before the first timer has been started.
			if (_timer != null)
			{
				_timer.Enabled = false;
			}
		}

		public void Dispose()
		{
			Cancel();
		}

	}


}
