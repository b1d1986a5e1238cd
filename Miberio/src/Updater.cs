using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// Runs a view's refresh in two steps: the work function reads the data off the main thread and
	/// returns the action that applies it, which then runs on the main thread. Runs asked for while
	/// one is waiting or working are folded into one more run afterwards.
	/// </summary>
	public class Updater
	{
		private string name_;
		private int delay_;
		private Func<Action> work_;
		private bool scheduled_;
		private bool again_;

		/// <summary>
		/// delay is in milliseconds and is what Run() waits before working.
		/// </summary>
		public Updater (string name, int delay, Func<Action> work)
		{
			name_ = name;
			delay_ = delay;
			work_ = work;
		}

		public void Run ()
		{
			Run (delay_);
		}

		public void Run (int delay)
		{
			lock (this) {
				if (scheduled_) {
					again_ = true;
					return;
				}
				scheduled_ = true;
			}
			Task.Run (() => Loop (delay));
		}

		private async Task Loop (int delay)
		{
			while (true) {
				if (delay > 0)
					await Task.Delay (delay);
				lock (this) {
					again_ = false;
				}
				try {
					Action apply = work_ ();
					if (apply != null)
						Device.BeginInvokeOnMainThread (() => Apply (apply));
				} catch (Exception e) {
					CommonApp.CurrentCommonApp.Log ("Updater {0} failed: {1}", name_, e.Message);
				}
				lock (this) {
					if (!again_) {
						scheduled_ = false;
						return;
					}
				}
				delay = delay_;
			}
		}

		private void Apply (Action apply)
		{
			try {
				apply ();
			} catch (Exception e) {
				CommonApp.CurrentCommonApp.Log ("Updater {0} failed: {1}", name_, e.Message);
			}
		}
	}
}
