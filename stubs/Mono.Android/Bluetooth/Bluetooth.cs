// Stands in for Android.Bluetooth and Android.Bluetooth.LE: an adapter that is on; the devices a run or a test puts in range
// (Android.StandIn.Host.AddBluetoothDevice) advertise to the scanner, and a connection to one carries bytes between the app and
// whoever plays it (BluetoothPeer); a connection to a device that is not in range fails after the usual timeout.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.StandIn;
using Java.Util;

namespace Android.Bluetooth
{
	public enum State
	{
		Disconnected = 0,
		Connected = 2,
		Off = 10,
		TurningOn = 11,
		On = 12,
		TurningOff = 13,
	}

	public enum ProfileState
	{
		Disconnected = 0,
		Connecting = 1,
		Connected = 2,
		Disconnecting = 3,
	}

	public enum ProfileType
	{
		Gatt = 7,
	}

	public enum GattStatus
	{
		Success = 0,
	}

	[Flags]
	public enum GattProperty
	{
		Read = 2,
		WriteNoResponse = 4,
		Write = 8,
		Notify = 16,
		Indicate = 32,
	}

	public enum GattWriteType
	{
		NoResponse = 1,
		Default = 2,
	}

	public enum BluetoothTransports
	{
		Auto = 0,
		Le = 2,
	}

	public class BluetoothManager : Java.Lang.Object
	{
		internal BluetoothManager()
		{
		}

		public BluetoothAdapter Adapter { get; } = new BluetoothAdapter();

		/// <summary>The devices in range that some link is connected to.</summary>
		public IList<BluetoothDevice> GetConnectedDevices(ProfileType profile)
		{
			return BluetoothPeer.InRange().Where(p => p.IsConnected).Select(p => new BluetoothDevice(p.Address)).ToList();
		}
	}

	public sealed class BluetoothAdapter : Java.Lang.Object
	{
		public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
		public const string ExtraState = "android.bluetooth.adapter.extra.STATE";
		public const string ExtraPreviousState = "android.bluetooth.adapter.extra.PREVIOUS_STATE";

		internal BluetoothAdapter()
		{
		}

		public State State
		{
			// Always on, and IsEnabled below is always true; on Android both follow the radio,
			// which the user can turn off.
			get { return State.On; }
		}

		public bool IsEnabled
		{
			get { return true; }
		}

		public Android.Bluetooth.LE.BluetoothLeScanner BluetoothLeScanner { get; } = new Android.Bluetooth.LE.BluetoothLeScanner();

		public interface ILeScanCallback : Android.Runtime.IJavaObject
		{
			void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord);
		}

		/// <summary>The scan runs and hears no advertisement.</summary>
		public bool StartLeScan(ILeScanCallback callback)
		{
			return true;
		}

		public void StopLeScan(ILeScanCallback callback)
		{
		}

		public BluetoothDevice GetRemoteDevice(byte[] address)
		{
			if (address == null || address.Length != 6)
				throw new Java.Lang.IllegalArgumentException("Bluetooth address must have 6 bytes");
			return new BluetoothDevice(string.Join(":", address.Select(b => b.ToString("X2"))));
		}

		public BluetoothDevice GetRemoteDevice(string address)
		{
			// Any string is accepted and only upper-cased; Android throws IllegalArgumentException
			// for an address that is not six colon-separated hex bytes.
			return new BluetoothDevice(address.ToUpperInvariant());
		}
	}

	public sealed class BluetoothDevice : Java.Lang.Object
	{
		/// <summary>How long a direct connection attempt waits for a device before it gives up (status 133).</summary>
		internal static TimeSpan ConnectTimeout = TimeSpan.FromSeconds(30);

		internal BluetoothDevice(string address)
		{
			Address = address;
		}

		public string Address { get; }

		/// <summary>The name of the device in range at this address; a device never seen has none.</summary>
		public string Name
		{
			get { return BluetoothPeer.Find(Address)?.Name; }
		}

		public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback)
		{
			return ConnectGatt(context, autoConnect, callback, BluetoothTransports.Auto);
		}

		public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback, BluetoothTransports transport)
		{
			var gatt = new BluetoothGatt(this, callback, BluetoothPeer.Find(Address));
			if (gatt.Peer != null)
				gatt.Post(gatt.Connected);
			else if (!autoConnect)
				gatt.FailAfter(ConnectTimeout);
			return gatt;
		}

		public override bool Equals(object obj)
		{
			return obj is BluetoothDevice d && d.Address == Address;
		}

		public override int GetHashCode()
		{
			return Address.GetHashCode();
		}

		public override string ToString()
		{
			return Address;
		}
	}

	public abstract class BluetoothGattCallback : Java.Lang.Object
	{
		public virtual void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState) { }
		public virtual void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status) { }
		public virtual void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status) { }
		public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status) { }
		public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) { }
		public virtual void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status) { }
		public virtual void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status) { }
		public virtual void OnReliableWriteCompleted(BluetoothGatt gatt, GattStatus status) { }
		public virtual void OnReadRemoteRssi(BluetoothGatt gatt, int rssi, GattStatus status) { }
		public virtual void OnMtuChanged(BluetoothGatt gatt, int mtu, GattStatus status) { }
	}

	/// <summary>
	/// A link to a device. With a device in range its callbacks come one after another on a thread of their own, as Android's
	/// binder thread gives them; a device out of range never answers and the operations on it fail.
	/// </summary>
	public sealed class BluetoothGatt : Java.Lang.Object
	{
		readonly BluetoothDevice device_;
		readonly BluetoothGattCallback callback_;
		readonly HashSet<BluetoothGattCharacteristic> notifying_ = new HashSet<BluetoothGattCharacteristic>();
		Task callbacks_ = Task.CompletedTask;
		bool connected_;
		bool closed_;
		bool reported_;

		internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback, BluetoothPeer peer)
		{
			device_ = device;
			callback_ = callback;
			Peer = peer;
		}

		internal BluetoothPeer Peer { get; }

		public IList<BluetoothGattService> Services { get; } = new List<BluetoothGattService>();

		/// <summary>Runs the callback after those posted before it, unless the link is closed by then.</summary>
		internal void Post(Action callback)
		{
			lock (this)
				callbacks_ = callbacks_.ContinueWith(t => { if (!closed_) callback(); }, TaskScheduler.Default);
		}

		internal void FailAfter(TimeSpan delay)
		{
			Task.Delay(delay).ContinueWith(t => ReportDisconnected((GattStatus)133));
		}

		internal void Connected()
		{
			if (!Peer.Attach(this))
			{
				ReportDisconnected((GattStatus)133);
				return;
			}
			lock (this)
				connected_ = true;
			callback_.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Connected);
		}

		internal void ReportDisconnected(GattStatus status)
		{
			lock (this)
			{
				if (closed_ || reported_)
					return;
				reported_ = true;
				connected_ = false;
			}
			Peer?.Detach(this);
			callback_.OnConnectionStateChange(this, status, ProfileState.Disconnected);
		}

		public void Disconnect()
		{
			Post(() => ReportDisconnected(GattStatus.Success));
		}

		public void Close()
		{
			lock (this)
				closed_ = true;
			Peer?.Detach(this);
		}

		bool IsConnected
		{
			get { lock (this) return connected_ && !closed_; }
		}

		public bool DiscoverServices()
		{
			if (!IsConnected)
				return false;
			Post(() =>
			{
				lock (Services)
					if (Services.Count == 0)
						foreach (BluetoothGattService service in Peer.MakeServices())
							Services.Add(service);
				callback_.OnServicesDiscovered(this, GattStatus.Success);
			});
			return true;
		}

		/// <summary>
		/// Operations are queued, so a call made while another is pending still returns true;
		/// Android allows one GATT operation at a time and returns false while the link is busy.
		/// The Read property is not checked either, whereas Android refuses to read a
		/// characteristic that lacks it.
		/// </summary>
		public bool ReadCharacteristic(BluetoothGattCharacteristic characteristic)
		{
			if (!IsConnected)
				return false;
			Post(() =>
			{
				characteristic.SetValue(Peer.GetValue(characteristic.Uuid));
				callback_.OnCharacteristicRead(this, characteristic, GattStatus.Success);
			});
			return true;
		}

		/// <summary>The app is told the write is done, then the device's player gets the bytes.</summary>
		public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic)
		{
			// Any characteristic is written here, whereas Android returns false for one with
			// neither the Write nor the WriteNoResponse property.
			if (!IsConnected)
				return false;
			byte[] value = (byte[])characteristic.GetValue()?.Clone();
			Post(() =>
			{
				callback_.OnCharacteristicWrite(this, characteristic, GattStatus.Success);
				Peer.Write(characteristic.Uuid, value);
			});
			return true;
		}

		public bool WriteDescriptor(BluetoothGattDescriptor descriptor)
		{
			if (!IsConnected)
				return false;
			Post(() =>
			{
				callback_.OnDescriptorWrite(this, descriptor, GattStatus.Success);
				Peer.DescriptorWritten(descriptor.Characteristic.Uuid, descriptor.Value);
			});
			return true;
		}

		/// <summary>Only the characteristics turned on here reach the app when the device notifies.</summary>
		public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable)
		{
			if (!IsConnected)
				return false;
			lock (notifying_)
			{
				if (enable)
					notifying_.Add(characteristic);
				else
					notifying_.Remove(characteristic);
			}
			return true;
		}

		internal void Notify(UUID uuid, byte[] value)
		{
			Post(() =>
			{
				BluetoothGattCharacteristic characteristic;
				lock (notifying_)
					characteristic = notifying_.FirstOrDefault(c => c.Uuid.Equals(uuid));
				if (characteristic == null || !IsConnected)
					return;
				characteristic.SetValue((byte[])value.Clone());
				callback_.OnCharacteristicChanged(this, characteristic);
			});
		}
	}

	public sealed class BluetoothGattService : Java.Lang.Object
	{
		internal BluetoothGattService(UUID uuid)
		{
			Uuid = uuid;
		}

		public UUID Uuid { get; }
		public IList<BluetoothGattCharacteristic> Characteristics { get; } = new List<BluetoothGattCharacteristic>();
	}

	public sealed class BluetoothGattCharacteristic : Java.Lang.Object
	{
		byte[] value_;

		internal BluetoothGattCharacteristic(UUID uuid, GattProperty properties)
		{
			Uuid = uuid;
			Properties = properties;
		}

		public UUID Uuid { get; }
		public GattProperty Properties { get; }
		public GattWriteType WriteType { get; set; } = GattWriteType.Default;
		public IList<BluetoothGattDescriptor> Descriptors { get; } = new List<BluetoothGattDescriptor>();

		public byte[] GetValue() { return value_; }
		public bool SetValue(byte[] value) { value_ = value; return true; }

		public BluetoothGattDescriptor GetDescriptor(UUID uuid)
		{
			return Descriptors.FirstOrDefault(d => d.Uuid.Equals(uuid));
		}
	}

	public sealed class BluetoothGattDescriptor : Java.Lang.Object
	{
		public static readonly IList<byte> EnableNotificationValue = new byte[] { 1, 0 };
		public static readonly IList<byte> EnableIndicationValue = new byte[] { 2, 0 };

		byte[] value_;

		internal BluetoothGattDescriptor(UUID uuid, BluetoothGattCharacteristic characteristic)
		{
			Uuid = uuid;
			Characteristic = characteristic;
		}

		public UUID Uuid { get; }
		public BluetoothGattCharacteristic Characteristic { get; }

		public bool SetValue(byte[] value) { value_ = value; return true; }
		internal byte[] Value { get { return value_; } }
	}
}

namespace Android.Bluetooth.LE
{
	public enum ScanCallbackType
	{
		AllMatches = 1,
		MatchLost = 4,
	}

	public enum ScanMode
	{
	}

	public abstract class ScanCallback : Java.Lang.Object
	{
		public virtual void OnScanResult(ScanCallbackType callbackType, ScanResult result) { }
	}

	public sealed class ScanResult : Java.Lang.Object
	{
		internal ScanResult(BluetoothDevice device, int rssi, ScanRecord record)
		{
			Device = device;
			Rssi = rssi;
			ScanRecord = record;
		}

		public BluetoothDevice Device { get; }
		public int Rssi { get; }
		public ScanRecord ScanRecord { get; }
	}

	public sealed class ScanRecord : Java.Lang.Object
	{
		readonly byte[] bytes_;

		internal ScanRecord(byte[] bytes)
		{
			bytes_ = bytes;
		}

		public byte[] GetBytes()
		{
			return bytes_;
		}
	}

	/// <summary>While a scan runs, each device in range is reported to its callback at once and again every few seconds.</summary>
	public sealed class BluetoothLeScanner : Java.Lang.Object
	{
		internal BluetoothLeScanner()
		{
		}

		public void StartScan(ScanCallback callback)
		{
			BluetoothPeer.StartScan(callback);
		}

		public void StopScan(ScanCallback callback)
		{
			BluetoothPeer.StopScan(callback);
		}
	}
}
