/*
 * A Bluetooth core that does nothing: it reports Bluetooth as neither enabled nor on, ignores
 * scan, connect, notify, read, write and handover calls, and returns Guid.Empty as the connected
 * device.
 */
using System;
using Miberio.Interfaces;

namespace Miberio
{
	public class DummyBluetoothHandle : IBluetoothCore
	{
		IBluetoothDelegate _user;

		public DummyBluetoothHandle(IBluetoothDelegate user)
		{
			_user = user;
		}

		public bool isBluetoothEnabled()
		{
			return false;
		}

		public bool isBluetoothOn()
		{
			return false;
		}

		public void closeBluetooth()
		{
			// Closing only drops the delegate reference.
			_user = null;
		}

		public void startScanning()
		{
		}

		public void connectDevice(Guid identifier, ServiceDescriptor svc1, ServiceDescriptor svc2)
		{
		}

		public void resetToIdle()
		{
		}

		public void startNotifying(Guid characteristic)
		{
		}

		public void readCharacteristic(Guid characteristic)
		{
		}

		public void writeCharacteristic(Guid characteristic, byte[] data)
		{
		}

		public Guid getConnectedDevice()
		{
			return Guid.Empty;
		}

		public void takeOverHandle(IBluetoothCore handle, bool notify)
		{
		}
	}
}
