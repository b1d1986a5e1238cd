// Stand-in only (no Android counterpart): a Bluetooth LE device in range of the host, played by a run or a test. It advertises
// to the scans that run, keeps its GATT table and the values the player sets, hands the player what the app writes, and
// notifies and disconnects when the player says so. What the bytes mean is the app's business and the player's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Java.Util;

namespace Android.StandIn
{
	public sealed class BluetoothPeer
	{
		static readonly List<BluetoothPeer> in_range_ = new List<BluetoothPeer>();
		static readonly List<ScanCallback> scans_ = new List<ScanCallback>();
		static readonly UUID client_configuration_ = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");
		/// <summary>Every device in range advertises again every two seconds.</summary>
		static readonly Timer advertising_ = new Timer(t => Advertise(), null, 2000, 2000);

		readonly (Guid service, Guid characteristic, GattProperty properties)[] table_;
		readonly Dictionary<Guid, byte[]> values_ = new Dictionary<Guid, byte[]>();
		readonly List<BluetoothGatt> links_ = new List<BluetoothGatt>();
		bool in_range_now_;

		internal BluetoothPeer(string address, string name, byte[] advertisement, (Guid service, Guid characteristic, GattProperty properties)[] table)
		{
			Address = address.ToUpperInvariant();
			Name = name;
			Advertisement = advertisement;
			table_ = table;
		}

		public string Address { get; }
		public string Name { get; }
		public byte[] Advertisement { get; }

		/// <summary>The player's ear: each value the app writes to a characteristic, after the app was told the write is done.</summary>
		public Action<Guid, byte[]> Written { get; set; }

		/// <summary>The app has turned notifications or indications on for this characteristic.</summary>
		public Action<Guid> Subscribed { get; set; }

		public bool IsConnected
		{
			get { lock (links_) return links_.Count > 0; }
		}

		/// <summary>The value a read of the characteristic answers.</summary>
		public void SetValue(Guid characteristic, byte[] value)
		{
			lock (values_)
				values_[characteristic] = value;
		}

		/// <summary>Sends the value to each connected app that turned notifications on for the characteristic.</summary>
		public void Notify(Guid characteristic, byte[] value)
		{
			foreach (BluetoothGatt link in Links())
				link.Notify(UUID.FromString(characteristic.ToString()), value);
		}

		/// <summary>The device drops its connections.</summary>
		public void Disconnect()
		{
			foreach (BluetoothGatt link in Links())
				link.Post(() => link.ReportDisconnected((GattStatus)19));
		}

		/// <summary>The device goes out of range: it stops advertising and drops its connections.</summary>
		public void Remove()
		{
			lock (in_range_)
			{
				in_range_.Remove(this);
				in_range_now_ = false;
			}
			Disconnect();
		}

		internal static BluetoothPeer Add(BluetoothPeer peer)
		{
			lock (in_range_)
			{
				in_range_.RemoveAll(p => p.Address == peer.Address);
				in_range_.Add(peer);
				peer.in_range_now_ = true;
			}
			Task.Run(() => Advertise());
			return peer;
		}

		internal static List<BluetoothPeer> InRange()
		{
			lock (in_range_)
				return in_range_.ToList();
		}

		internal static BluetoothPeer Find(string address)
		{
			lock (in_range_)
				return in_range_.FirstOrDefault(p => string.Equals(p.Address, address, StringComparison.OrdinalIgnoreCase));
		}

		internal static void StartScan(ScanCallback callback)
		{
			lock (scans_)
				if (!scans_.Contains(callback))
					scans_.Add(callback);
			Task.Run(() => Advertise());
		}

		internal static void StopScan(ScanCallback callback)
		{
			lock (scans_)
				scans_.Remove(callback);
		}

		static void Advertise()
		{
			List<ScanCallback> scans;
			lock (scans_)
				scans = scans_.ToList();
			foreach (ScanCallback scan in scans)
				foreach (BluetoothPeer peer in InRange())
					scan.OnScanResult(ScanCallbackType.AllMatches, new ScanResult(new BluetoothDevice(peer.Address), -60, new ScanRecord(peer.Advertisement)));
		}

		List<BluetoothGatt> Links()
		{
			lock (links_)
				return links_.ToList();
		}

		internal bool Attach(BluetoothGatt link)
		{
			lock (in_range_)
			{
				if (!in_range_now_)
					return false;
				lock (links_)
					links_.Add(link);
			}
			return true;
		}

		internal void Detach(BluetoothGatt link)
		{
			lock (links_)
				links_.Remove(link);
		}

		/// <summary>A fresh copy of the GATT table for one link, with the configuration descriptor on each notify or indicate characteristic.</summary>
		internal List<BluetoothGattService> MakeServices()
		{
			var services = new List<BluetoothGattService>();
			foreach (var row in table_)
			{
				UUID service_uuid = UUID.FromString(row.service.ToString());
				BluetoothGattService service = services.FirstOrDefault(s => s.Uuid.Equals(service_uuid));
				if (service == null)
					services.Add(service = new BluetoothGattService(service_uuid));
				var characteristic = new BluetoothGattCharacteristic(UUID.FromString(row.characteristic.ToString()), row.properties);
				if ((row.properties & (GattProperty.Notify | GattProperty.Indicate)) != 0)
					characteristic.Descriptors.Add(new BluetoothGattDescriptor(client_configuration_, characteristic));
				service.Characteristics.Add(characteristic);
			}
			return services;
		}

		internal byte[] GetValue(UUID characteristic)
		{
			lock (values_)
			{
				byte[] value;
				return values_.TryGetValue(Guid.Parse(characteristic.ToString()), out value) ? (byte[])value.Clone() : null;
			}
		}

		internal void Write(UUID characteristic, byte[] value)
		{
			Written?.Invoke(Guid.Parse(characteristic.ToString()), value);
		}

		internal void DescriptorWritten(UUID characteristic, byte[] value)
		{
			if (value != null && value.Length > 0 && value[0] != 0)
				Subscribed?.Invoke(Guid.Parse(characteristic.ToString()));
		}
	}
}
