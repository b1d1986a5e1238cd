/*
 * Receives Android GATT callbacks for one connection and replays each on the Xamarin.Forms main
 * thread against the current Activ8BluetoothHandle. Handle state is therefore changed only on that
 * thread. After most events it also calls Manager.Service(); connection-state and
 * characteristic-change events skip that call. The target handle can be swapped through Delegate,
 * as takeOverHandle does.
 */
using Android.Bluetooth;
using Xamarin.Forms;
using System.Threading.Tasks;
using Java.Util;



namespace Miberio.Android.Services.Devices
{


	public class Activ8GattProxy : BluetoothGattCallback
	{



		public Activ8GattProxy(Activ8BTManager manager, Activ8BluetoothHandle del)
		{
			Manager = manager;
			Delegate = del;
		}


		/// <summary>
		/// Read when each dispatched action runs, so an event queued before a takeover goes to the
		/// new handle.
		/// </summary>
		public Activ8BluetoothHandle Delegate { get; set; }
		public Activ8BTManager Manager {get; private set;}




		/// <summary>
		/// Task.Run returns from the GATT callback at once, then BeginInvokeOnMainThread runs the
		/// action on the UI thread. Exceptions from the action are discarded so that
		/// Manager.Service() still runs when service is true.
		/// </summary>
		void Dispatch(System.Action action, bool service = true)
		{
			Task.Run(() =>
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					try
					{
						action();
					}
					catch { }
					if (service)
					{
						Manager.Service();
					}
				});
			});
		}

		public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
		{
			// Passing false skips Manager.Service() for connection changes.
			Dispatch(() =>
			{
				if (Delegate != null)
				{
					Delegate.OnConnectionStateChange(gatt, status, newState);
				}
			}, false);
		}

		public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
		{
			Dispatch(() =>
			{
				if (Delegate != null)
				{
					Delegate.OnServicesDiscovered(gatt, status);
				}
			});
		}

		public override void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
		{
			Dispatch(() =>
			{
				if (Delegate != null)
				{
					Delegate.OnDescriptorRead(gatt, descriptor, status);
				}
			});
		}

		public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
		{
			Dispatch(() =>
			{
				if (Delegate != null)
				{
					Delegate.OnDescriptorWrite(gatt, descriptor, status);
				}
			});
		}

		public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
		{
			var data = characteristic.GetValue(); // Not thread safe so value has to be read as we make the call
			Dispatch(() =>
			{
				if (Delegate != null)
				{
					Delegate.OnCharacteristicRead(gatt, characteristic, status, data);
				}
			});
		}

		public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
		{
			Dispatch(() =>
			{
				if (Delegate != null)
				{
					Delegate.OnCharacteristicWrite(gatt, characteristic, status);
				}
			});
		}

		public override void OnReliableWriteCompleted(BluetoothGatt gatt, GattStatus status)
		{
			Dispatch(() =>
			{
				if (Delegate != null)
				{
					Delegate.OnReliableWriteCompleted(gatt, status);
				}
			});
		}

		public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
		{
			// Copied here for the same reason as in OnCharacteristicRead.
			var data = characteristic.GetValue();
			Dispatch(() =>
			{
				if (Delegate != null)
				{
					Delegate.OnCharacteristicChanged(gatt, characteristic, data);
				}
			},false);
		}


	}
}
