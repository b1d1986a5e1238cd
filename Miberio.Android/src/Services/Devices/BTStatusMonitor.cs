using System;
using Android.Bluetooth;
using Android.Content;

namespace Miberio.Android.Services.Devices
{
	/// <summary>
	/// An adapter state change: the state before and the state now.
	/// </summary>
	public class BTStateChangeEvent : EventArgs
	{
		public BTStateChangeEvent(State oldState, State newState)
		{
			OldState = oldState;
			NewState = newState;
		}

		public State OldState { get; private set; }
		public State NewState { get; private set; }
	}

	/// <summary>
	/// Listens for the adapter's state-changed broadcast and raises BTStateChange. The single
	/// instance registers itself with the application context when first used.
	/// </summary>
	public class BTStatusMonitor : BroadcastReceiver
	{
		static BTStatusMonitor _instance;

		public static BTStatusMonitor Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new BTStatusMonitor();
					global::Android.App.Application.Context.RegisterReceiver(_instance, new IntentFilter(BluetoothAdapter.ActionStateChanged));
				}
				return _instance;
			}
		}

		public event EventHandler<BTStateChangeEvent> BTStateChange;

		public override void OnReceive(Context context, Intent intent)
		{
			if (intent.Action == BluetoothAdapter.ActionStateChanged)
			{
				var old_state = (State)intent.GetIntExtra(BluetoothAdapter.ExtraPreviousState, -1);
				var new_state = (State)intent.GetIntExtra(BluetoothAdapter.ExtraState, -1);

				var handler = BTStateChange;
				if (handler != null)
					handler(this, new BTStateChangeEvent(old_state, new_state));
			}
		}
	}
}
