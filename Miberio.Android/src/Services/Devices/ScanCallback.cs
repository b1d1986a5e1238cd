using Android.Bluetooth;

namespace Miberio.Android.Services.Devices
{
	/// <summary>
	/// Passes the adapter's LE scan results to Activ8BTManager.
	/// </summary>
	internal class ScanCallback : Java.Lang.Object, BluetoothAdapter.ILeScanCallback
	{
		readonly Activ8BTManager _manager;

		public ScanCallback(Activ8BTManager manager)
		{
			_manager = manager;
		}

		public void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
		{
			_manager.OnLeScan(device, rssi, scanRecord);
		}
	}
}
