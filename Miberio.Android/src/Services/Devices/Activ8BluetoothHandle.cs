/*
 * Drives one Bluetooth LE peripheral session for a named module as a state machine held in _state,
 * with states for scanning, connecting, waiting, service analysis and connected, plus states that
 * wait while the adapter is off. Owner requests move the state or are queued through the manager's
 * Schedule, and GATT callbacks relayed by Activ8GattProxy and OnTimer ticks advance it. A
 * connection counts only once service discovery finds every required characteristic. Each ending
 * passes through bringToIdle, which releases the GATT link, blacklists the device and reports to
 * the weakly held delegate.
 */
using System;
using Android.Bluetooth;
using System.Linq;
using Miberio.Interfaces;
using Miberio.Core.Interfaces;
using Java.Util;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Miberio.Android.Services.Devices
{
	/// <summary>
	/// Key that suppresses duplicate scan reports: a device identifier plus its manufacturer data
	/// bytes.
	/// </summary>
	internal class DiscoveryKey
	{
		public DiscoveryKey() { }
		public Guid Name { get; set; }
		public Byte[] Mfg { get; set; }

		/// <summary>
		/// Two keys match only when the Guid and every manufacturer byte match in order;
		/// SequenceEqual needs Mfg to be non-null on both sides.
		/// </summary>
		public override bool Equals(object obj)
		{
			var _other = obj as DiscoveryKey;
			if (_other == null)
			{
				return false;
			}
			if (!this.Name.Equals(_other.Name))
			{
				return false;
			}
			return (this.Mfg.SequenceEqual(_other.Mfg));
		}

		/// <summary>
		/// XOR of the Guid hash, the array length and each byte, so equal keys hash alike; {1,2}
		/// and {2,1} hash the same and are told apart by Equals.
		/// </summary>
		public override int GetHashCode()
		{
			var _res = Name.GetHashCode();
			_res ^= Mfg.Length;
			for (var _ix = 0; _ix < Mfg.Length; _ix++)
			{
				_res ^= (int)Mfg[_ix];
			}
			return _res;
		}
	}

	public class Activ8BluetoothHandle : IBluetoothCore
	{
		Activ8BTManager _core;
		string _module;
		HandleState _state;
		BluetoothDevice _peripheral;
		BluetoothGatt _gatt;
		/// <summary>
		/// Held weakly, and every delegate call first checks IsAlive, so a collected owner simply
		/// stops receiving events.
		/// </summary>
		WeakReference _user;
		ServiceDescriptor _svc1;
		/// <summary>
		/// May be null, meaning only the first service is required.
		/// </summary>
		ServiceDescriptor _svc2;

		Dictionary<Guid, BluetoothGattCharacteristic> _svc1map;
		Dictionary<Guid, BluetoothGattCharacteristic> _svc2map;

		/// <summary>
		/// Target device; its last six bytes hold the hardware address.
		/// </summary>
		Guid _identifier;
		/// <summary>
		/// Countdown of OnTimer ticks, used only in the analysis-wait and analysis states.
		/// </summary>
		int _event_timer;
		ILogger _logger;
		Activ8GattProxy _proxy;
		/// <summary>
		/// Passed to ConnectGatt as autoConnect: a direct connect is tried first, and the flag is
		/// set after a first drop or once the link is up.
		/// </summary>
		bool _auto_mode;
		/// <summary>
		/// Keys already reported in the current scan.
		/// </summary>
		List<DiscoveryKey> _discovered = new List<DiscoveryKey>();

		/// <summary>
		/// ANALYSIS_DELAY is the tick count between link-up and service discovery; ANALYSIS_TIMEOUT
		/// is the tick count allowed for discovery before the attempt fails.
		/// </summary>
		public const int ANALYSIS_DELAY = 2;
		public const int ANALYSIS_TIMEOUT = 10;

		public Activ8BluetoothHandle(Activ8BTManager core, String module_name, IBluetoothDelegate user)
		{
			_logger = DependencyService.Get<ILogger>();
			_user = new WeakReference(user);
			_core = core;
			_module = module_name;
			_state = HandleState.HANDLE_IDLE;
			// Adapter changes let parked scans and connects resume and tear down live links.
			BTStatusMonitor.Instance.BTStateChange += OnBTStateChange;
		}

		/// <summary>
		/// GATT operations go through the manager's queue, tagged with the current device
		/// identifier.
		/// </summary>
		void Schedule(System.Action action, String label){
			_core.Schedule(action, label, _identifier);
		}

		public bool isBluetoothEnabled()
		{
			return true;
		}

		public bool isBluetoothOn()
		{
			if (_core == null)
			{
				return false;
			}
			return (_core.isBluetoothOn());
		}

		public void closeBluetooth()
		{
			_logger.Log("Closing Bluetooth Handle for {0}", _module);
			// The session ends without error callbacks before the manager drops the handle.
			bringToIdle(false);
			_core.closeHandle(this);
		}

		public void startScanning()
		{
			_logger.Log("startScanning() for {0}", _module);
			// Any previous scan or connection ends silently before the new scan.
			bringToIdle(false);
			switch (_core.BluetoothState)
			{

				// Off and TurningOn park the request; bluetoothAvailable starts the scan once the
				// adapter reports On.
				case State.Off:
					SetState(HandleState.HANDLE_TURN_ON_PENDING_SCAN);
					break;
				case State.On:
					// Cleared so devices seen in an earlier scan are reported again.
					_discovered.Clear();
					_core.addScanner();
					SetState(HandleState.HANDLE_SCANNING);
					break;
				case State.TurningOn:
					SetState(HandleState.HANDLE_TURN_ON_PENDING_SCAN);
					break;

			}
		}

		/// <summary>
		/// Inverse of DeviceAddress2Guid: it copies bytes 10–15 of the Guid, so
		/// 00000000-0000-0000-0000-AABBCCDDEEFF gives AA BB CC DD EE FF.
		/// </summary>
		byte[] Guid2DeviceAddress(Guid guid){
			var _gba = guid.ToByteArray();
			var _res = new byte[6];
			for (int _ix = 0; _ix < 6; _ix++)
			{
				_res[_ix] = _gba[_ix + 10];
			}
			return (_res);
		}
		public void connectDevice(Guid identifier, ServiceDescriptor svc1, ServiceDescriptor svc2)
		{
			bringToIdle(false);
			_logger.Log("Bluetooth Handle for {0} Connect to device {1}", _module, identifier);
			// The device object is dropped again when the adapter is off and rebuilt from
			// _identifier in bluetoothAvailable.
			_peripheral = _core.Adapter.GetRemoteDevice(Guid2DeviceAddress(identifier));
			_svc1 = svc1;
			_svc2 = svc2;
			_identifier = identifier;
			// A fresh proxy for each connection routes its GATT callbacks back to this handle.
			_proxy = new Activ8GattProxy(_core, this);
			_auto_mode = false;
			switch (_core.BluetoothState)
			{
				case State.Off:
					SetState(HandleState.HANDLE_TURN_ON_PENDING_CONNECT);
					_peripheral = null;
					break;
				case State.On:
					// A blacklisted device is parked, and OnTimer connects once the manager no
					// longer lists it.
					if (_core.isOnBlackList(identifier))
					{
						_logger.Log("{0} Deferring connect to {1}", _module, identifier);
						SetState(HandleState.HANDLE_DEFERRED_CONNECT);
					}
					else
					{
						_logger.Log("{0} Connecting {1} Auto={2}", _module, _identifier, _auto_mode);
						_gatt = _peripheral.ConnectGatt(global::Android.App.Application.Context, _auto_mode, _proxy);
						SetState(HandleState.HANDLE_CONNECTING);
					}
					break;
			}	

		}

		public void startNotifying(Guid characteristic)
		{
			// Acts only on a fully analysed connection; calls in other states are ignored without
			// notice.
			if (_state != HandleState.HANDLE_CONNECTED)
			{
				return;
			}
			var ch = findCharacteristic(characteristic);
			if (ch != null)
			{
				// This is the standard Client Characteristic Configuration descriptor; writing it
				// asks the peripheral to push value changes.
				var _cccd = Java.Util.UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");
				// Turns on local delivery of changes; the descriptor write below asks the
				// peripheral to send them.
				_gatt.SetCharacteristicNotification(ch, true);
				var _desc = ch.GetDescriptor(_cccd);

				IList<byte> _mode;
				// Indications are chosen whenever the characteristic supports them, otherwise
				// notifications.
				if (ch.Properties.HasFlag(GattProperty.Indicate))
				{
					_mode = BluetoothGattDescriptor.EnableIndicationValue;
				}
				else
				{
					_mode = BluetoothGattDescriptor.EnableNotificationValue;
				}
				_desc.SetValue(_mode.ToArray());
				// The descriptor write goes through the manager's queue like reads and writes.
				Schedule(() =>
				{
					_gatt.WriteDescriptor(_desc);
				}, "Write Descriptor");
			}
		}

		public void resetToIdle()
		{
			bringToIdle(false);
		}
		public void readCharacteristic(Guid characteristic)
		{

			// The state check runs when the queued action executes, so a request made before the
			// link dropped is skipped.
			Schedule(() =>
			{
				if (_state != HandleState.HANDLE_CONNECTED)
				{
					return;
				}
				var ch = findCharacteristic(characteristic);
				if (ch != null)
				{
					_gatt.ReadCharacteristic(ch);
				}
			}, "Read Characteristic");
		}

		public void writeCharacteristic(Guid characteristic, byte[] data)
		{
			Schedule(() =>
			{
				if (_state != HandleState.HANDLE_CONNECTED)
				{
					return;
				}
				var ch = findCharacteristic(characteristic);
				if (ch != null)
				{
					// Write-without-response is used whenever the characteristic allows it.
					if (ch.Properties.HasFlag(GattProperty.WriteNoResponse))
					{
						ch.WriteType = GattWriteType.NoResponse;
					}
					else
					{
						ch.WriteType = GattWriteType.Default;
					}
					ch.SetValue(data);
					_gatt.WriteCharacteristic(ch);
				}
			}, "Write Characteristic");
		}

		/// <summary>
		/// Rebuilds the identifier from the peripheral's address, e.g. "AA:BB:CC:DD:EE:FF"; returns
		/// Guid.Empty unless connected.
		/// </summary>
		public Guid getConnectedDevice()
		{
			var _res = Guid.Empty;
			if (_state == HandleState.HANDLE_CONNECTED && _peripheral != null)
			{
				_res = DeviceAddress2Guid(_peripheral.Address);
			}
			return _res;
		}

		/// <summary>
		/// Moves a connected session from another handle into this one, after silently ending this
		/// handle's own session.
		/// </summary>
		public void takeOverHandle(IBluetoothCore handle, bool notify)
		{
			var _other = handle as Activ8BluetoothHandle;
			bringToIdle(false);
			if (_other._state == HandleState.HANDLE_CONNECTED)
			{
				_svc1 = _other._svc1;
				_svc2 = _other._svc2;
				_svc1map = _other._svc1map;
				_svc2map = _other._svc2map;
				_peripheral = _other._peripheral;
				_identifier = _other._identifier;
				_state = _other._state;
				_gatt = _other._gatt;
				_proxy = _other._proxy;
				// Auto mode is set so a later disconnect goes straight to idle instead of
				// retrying.
				_auto_mode = true;
				// Repoints the shared proxy so later GATT callbacks reach this handle.
				_proxy.Delegate = this;

				// The other handle is emptied first, so its bringToIdle below sees HANDLE_IDLE and
				// leaves the moved link open.
				_other._state = HandleState.HANDLE_IDLE;
				_other._peripheral = null;
				_other._identifier = Guid.Empty;
				_other._proxy = null;
				_other._gatt = null;

				if (_user.IsAlive && notify)
				{
					((IBluetoothDelegate)_user.Target).deviceConnected();
				}
			}
			// Runs whether or not a takeover happened; a handle that was not connected is reset
			// without callbacks.
			_other.bringToIdle(false);
		}

		/// <summary>
		/// Each call is one tick. With ANALYSIS_DELAY 2, discovery starts on the second tick after
		/// link-up. If OnServicesDiscovered has not changed the state within the next 10 ticks, the
		/// attempt fails. In the deferred state the connect is retried on every tick until the
		/// device leaves the blacklist.
		/// </summary>
		public void OnTimer()
		{
			if (_state == HandleState.HANDLE_ANALYSING_WAIT)
			{
				if (_event_timer > 0)
				{
					_event_timer--;
					if (_event_timer == 0)
					{
						_logger.Log("{0} Starting Analysis", _module);
						SetState(HandleState.HANDLE_ANALYSING);
						// Set before discovery is queued, so the timeout counts from here.
						_event_timer = ANALYSIS_TIMEOUT;
						Schedule(() =>
						{
							_gatt.DiscoverServices();
						}, "Discover Services");

					}
				}
			}
			else if (_state == HandleState.HANDLE_ANALYSING)
			{
				if (_event_timer > 0)
				{
					_event_timer--;
					if (_event_timer == 0)
					{
						_logger.Log("{0} Analysis timeout", _module);
						// From ANALYSING this blacklists the device and sends deviceNotConnected.
						bringToIdle(true);
					}
				}
			}
			else if (_state == HandleState.HANDLE_DEFERRED_CONNECT)
			{
				if (!_core.isOnBlackList(_identifier))
				{
					_gatt = _peripheral.ConnectGatt(global::Android.App.Application.Context, _auto_mode, _proxy);
					SetState(HandleState.HANDLE_CONNECTING);
				}
			}

		}


		/// <summary>
		/// Both conversions rely on the two types sharing the hyphenated text form.
		/// </summary>
		Guid UUID2Guid(UUID v){
			return(Guid.Parse(v.ToString()));
		}
		UUID Guid2UUID(Guid v){
			return(UUID.FromString(v.ToString()));
		}

		/// <summary>
		/// Returns a map only when every characteristic listed in svc is present in service; one
		/// missing entry yields null, which fails the connection in OnServicesDiscovered. Unlisted
		/// characteristics are ignored.
		/// </summary>
		Dictionary<Guid, BluetoothGattCharacteristic> getServiceMap(ServiceDescriptor svc, BluetoothGattService service)
		{
			var _res = new Dictionary<Guid, BluetoothGattCharacteristic>();
			var _missing = new List<Guid>(svc.Characteristics);
			foreach (var _ch in service.Characteristics)
			{
				var _charGuid = UUID2Guid(_ch.Uuid);
				if (_missing.Contains(_charGuid))
				{
					_res.Add(_charGuid, _ch);
					_missing.Remove(_charGuid);
				}
			}
			if (_missing.Count == 0)
			{
				_logger.Log("{0} Found all characteristics for service {1}", _module, svc.Service);
				return _res;
			}
			_logger.Log("Missing characteristics {0} for service {1} for {2}", _missing, svc.Service, _module);
			return null;
		}
		/// <summary>
		/// The GATT status is not checked; success depends only on the maps built.
		/// </summary>
		public void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
		{
			// Reset so that a service absent from this discovery leaves its map null.
			_svc1map = null;
			_svc2map = null;
			foreach (var _service in gatt.Services)
			{
				var _uuid = UUID2Guid(_service.Uuid);
				if (_svc1.Service.Equals(_uuid))
				{
					_logger.Log("Found Service 1 {0}", _uuid);
					_svc1map = getServiceMap(_svc1, _service);
				}
				if (_svc2 != null)
				{
					if (_svc2.Service.Equals(_uuid))
					{
						_logger.Log("Found Service 2 {0}", _uuid);
						_svc2map = getServiceMap(_svc2, _service);
					}
				}
			}
			
			// Connected when service 1 is complete and service 2 is either complete or not
			// required; with svc2 null, a complete svc1 is enough.
			if (_svc1map != null && (_svc2map != null || _svc2 == null))
			{
				SetState(HandleState.HANDLE_CONNECTED);
				if (_user.IsAlive)
				{
					((IBluetoothDelegate)_user.Target).deviceConnected();
				}
			}
			else 
			{
				// The state is ANALYSING here, so the device is blacklisted and deviceNotConnected
				// is sent.
				bringToIdle(true);
			}
		}

		/// <summary>
		/// Transitional states are ignored. A drop while connecting, analysing or connected first
		/// triggers one reconnect with autoConnect. A drop with auto mode already set ends in
		/// bringToIdle with an error callback.
		/// </summary>
		public void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
		{
			bool _connected = (newState == ProfileState.Connected);
			_logger.Log("Connection State {0} {1} connected={2}",_identifier, newState,_connected);
			if (newState == ProfileState.Connecting || newState == ProfileState.Disconnecting)
			{
				return;
			}
			if (_state == HandleState.HANDLE_ANALYSING || 
                _state == HandleState.HANDLE_ANALYSING_WAIT || 
                _state == HandleState.HANDLE_CONNECTING || 
                _state == HandleState.HANDLE_CONNECTED )
			{
				if (!_connected)
				{
                    if (!_auto_mode)
                    {
                        _auto_mode = true;
                        _logger.Log("{0} Connecting {1} auto {2}", _module, _identifier, _auto_mode);
                        // The old GATT object is closed before a new one is created for the retry.
                        _gatt?.Close();
                        _gatt =  _peripheral.ConnectGatt(global::Android.App.Application.Context, _auto_mode, _proxy);
                    }
                    else
                    {
					    _logger.Log("Bluetooth Handle {0} disconnected {1}", _module, _identifier);
					    bringToIdle(true);
                    }
					return;
				}
			}
			if (_state == HandleState.HANDLE_CONNECTING)
			{
                // Only a connected event gets here, since drops returned above; auto mode is set
                // so the next drop ends the session.
                _auto_mode = true;
				if (_connected)
				{
					// Discovery waits ANALYSIS_DELAY ticks and is started from OnTimer.
					SetState(HandleState.HANDLE_ANALYSING_WAIT);
					_event_timer = ANALYSIS_DELAY;
				}

				return;
			}
		}
		/// <summary>
		/// Descriptor and reliable-write completions are not passed to the delegate.
		/// </summary>
		public void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
		{
		}

		public void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
		{
		}

		/// <summary>
		/// data is the value the proxy copied when the callback fired, not a fresh read of
		/// characteristic.
		/// </summary>
		public void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status, byte[] data)
		{
			if (_user.IsAlive)
			{
				((IBluetoothDelegate)_user.Target).dataReceived(UUID2Guid(characteristic.Uuid), data);
			}
		}

		/// <summary>
		/// Only the characteristic is reported; the status is not passed on.
		/// </summary>
		public void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
		{
			if (_user.IsAlive)
			{
				((IBluetoothDelegate)_user.Target).dataSent(UUID2Guid(characteristic.Uuid));
			}
		}

		public void OnReliableWriteCompleted(BluetoothGatt gatt, GattStatus status)
		{
		}

		/// <summary>
		/// Notifications and indications reach the delegate through the same dataReceived call as
		/// reads.
		/// </summary>
		public void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, byte[] data)
		{
			if (_user.IsAlive)
			{
				((IBluetoothDelegate)_user.Target).dataReceived(UUID2Guid(characteristic.Uuid), data);
			}
		}



		/// <summary>
		/// Parses six hex tokens into bytes 10–15 of an otherwise zero Guid, e.g.
		/// "AA:BB:CC:DD:EE:FF" gives 00000000-0000-0000-0000-AABBCCDDEEFF. Any other token count
		/// gives Guid.Empty.
		/// </summary>
		Guid DeviceAddress2Guid(string address)
		{
			var _token = address.Split(':');
			var _count = _token.Count();
			if (_count != 6)
			{
				return Guid.Empty;
			}
			var _res = new Byte[16];
			for (UInt32 _ix = 0; _ix < 16; _ix++)
			{
				_res[_ix] = 0x00;
			}
			for (int _ix = 0; _ix < 6; _ix++)
			{
				_res[_ix + 10] = Convert.ToByte(_token[_ix], 16);
			}
			return new Guid(_res);
		}
		public void discoveredPeripheral(global::Android.Bluetooth.BluetoothDevice device, Guid[] services, byte[] mfg)
		{
			var _name = device.Name;
			var _id = DeviceAddress2Guid(device.Address);
			if (_name == null)
			{
				_name = string.Empty;
			}
			// Called for scan results in any state, but only a scanning handle reports them.
			if (_state != HandleState.HANDLE_SCANNING)
			{
				return;
			}
			var _dk = new DiscoveryKey { Name = _id, Mfg = mfg };
			// A device is reported again only when its manufacturer data differs from every
			// earlier report in this scan.
			if (_discovered.Contains(_dk))
			{
				return;
			}
			_discovered.Add(_dk);
			if (_user.IsAlive)
			{
				((IBluetoothDelegate)_user.Target).deviceDiscovered(_id, _name, services, mfg, 0);
			}

		}

		/// <summary>
		/// Connected and Disconnected are treated like On and Off; transitional states count as
		/// unavailable.
		/// </summary>
		public void OnBTStateChange(object sender, BTStateChangeEvent e)
		{
			_logger.Log("Bluetooth Handle State now {0}->{1}",e.OldState,e.NewState);
			switch (e.NewState)
			{
				case State.Off:
				case State.Disconnected:
					bluetoothNotAvailable();
					break;
				case State.On:
				case State.Connected:
					bluetoothAvailable();
					break;
				case State.TurningOn:
				case State.TurningOff:
					bluetoothNotAvailable();
					break;
				default:
					break;
			}
		}

		void SetState(HandleState new_state){
			_logger.Log("Bluetooth Handle for {0} state {1} -> {2}", _module, _state, new_state);
			_state = new_state;
		}
		/// <summary>
		/// The state becomes HANDLE_IDLE before cleanup, so delegate callbacks fired here see an
		/// idle handle. signal_error decides whether the delegate hears of the ending, and the old
		/// state picks which callback it gets.
		/// </summary>
		void bringToIdle(bool signal_error)
		{
			var _old_state = _state;

			SetState(HandleState.HANDLE_IDLE);
			// Called with the current identifier, which may be Guid.Empty.
			_core.FlushDevice(_identifier);
			switch (_old_state)
			{
				case HandleState.HANDLE_ANALYSING_WAIT:
				case HandleState.HANDLE_ANALYSING:
					// Blacklisting makes the next connect to this device wait in
					// HANDLE_DEFERRED_CONNECT.
					_core.Blacklist(_identifier);
					if (_peripheral != null)
					{
						try
						{
							if (_gatt != null)
							{
								_gatt.Disconnect();
								_gatt.Close();
								_gatt = null;
							}
							_peripheral = null;
							_identifier = Guid.Empty;
						}
						catch (Exception ex)
						{
							// Close errors are only logged; fields after the throwing call keep
							// their values.
							_logger.Log("Closing {0} caught {1}", _module, ex);
						}
					}
					if (signal_error && _user.IsAlive)
					{
						((IBluetoothDelegate)_user.Target).deviceNotConnected();
					}
					break;
				case HandleState.HANDLE_CONNECTED:
					_core.Blacklist(_identifier);
					if (_peripheral != null)
					{
						try
						{
							if (_gatt != null)
							{
								_gatt.Disconnect();
								_gatt.Close();
								_gatt = null;
							}
							_peripheral = null;
							_identifier = Guid.Empty;
						}
						catch (Exception ex)
						{
							_logger.Log("Closing {0} caught {1}", _module, ex);
						}
					}
					if (signal_error && _user.IsAlive)
					{
						((IBluetoothDelegate)_user.Target).deviceDisconnected();
					}
					break;
				case HandleState.HANDLE_CONNECTING:
					_core.Blacklist(_identifier);
					if (_peripheral != null)
					{
						try
						{
							if (_gatt != null)
							{
								_gatt.Disconnect();
								_gatt.Close();
								_gatt = null;
							}
							// _identifier is kept so bluetoothNotAvailable can park the same
							// device in HANDLE_TURN_ON_PENDING_CONNECT.
							_peripheral = null;
						}
						catch (Exception ex)
						{
							_logger.Log("Closing {0} caught {1}", _module, ex);
						}
					}
					if (signal_error && _user.IsAlive)
					{
						((IBluetoothDelegate)_user.Target).deviceNotConnected();
					}
					break;
				case HandleState.HANDLE_IDLE:
					break;
				case HandleState.HANDLE_SCANNING:
					// Pairs with the addScanner call made when the scan began.
					_core.removeScanner();
					if (signal_error && _user.IsAlive)
					{
						((IBluetoothDelegate)_user.Target).discoveryFailed();
					}
					break;
				case HandleState.HANDLE_TURN_ON_PENDING_CONNECT:
				case HandleState.HANDLE_DEFERRED_CONNECT:
					// No GATT object exists in these states, so only the target is cleared.
					_peripheral = null;
					_identifier = Guid.Empty;
					if (signal_error && _user.IsAlive)
					{
						((IBluetoothDelegate)_user.Target).deviceNotConnected();
					}

					break;
				case HandleState.HANDLE_TURN_ON_PENDING_SCAN:
					if (signal_error && _user.IsAlive)
					{
						((IBluetoothDelegate)_user.Target).discoveryFailed();
					}
					break;

			}

		}

		/// <summary>
		/// Service 1 is searched first; the map of each configured service must already exist, so
		/// it is used only after a successful discovery.
		/// </summary>
		BluetoothGattCharacteristic findCharacteristic(Guid uuid)
		{

			if (_svc1 != null && _svc1map.ContainsKey(uuid))
			{
				return _svc1map[uuid];
			}
			if (_svc2 != null && _svc2map.ContainsKey(uuid))
			{
				return _svc2map[uuid];
			}
			return null;
		}
		void bluetoothAvailable()
		{
			_logger.Log("Bluetooth Handle {0} is ready",_module);
			switch (_state)
			{
				case HandleState.HANDLE_IDLE:
				case HandleState.HANDLE_SCANNING:
				case HandleState.HANDLE_CONNECTING:
				case HandleState.HANDLE_ANALYSING_WAIT:
				case HandleState.HANDLE_ANALYSING:
				case HandleState.HANDLE_CONNECTED:
					break;
				case HandleState.HANDLE_TURN_ON_PENDING_CONNECT:
					// Rebuilt from _identifier because the device object was dropped when the
					// connect was parked.
					_peripheral = _core.Adapter.GetRemoteDevice(Guid2DeviceAddress(_identifier));
					_gatt = _peripheral.ConnectGatt(global::Android.App.Application.Context, _auto_mode, _proxy);
					SetState(HandleState.HANDLE_CONNECTING);
					break;
				case HandleState.HANDLE_TURN_ON_PENDING_SCAN:
					_discovered.Clear();
					_core.addScanner();
					SetState(HandleState.HANDLE_SCANNING);
					break;
				default:
					break;
			}

		}

		void bluetoothNotAvailable()
		{
			_logger.Log("Bluetooth Handle {0} is not available", _module);
			switch (_state)
			{
				case HandleState.HANDLE_ANALYSING_WAIT:
				case HandleState.HANDLE_ANALYSING:
				case HandleState.HANDLE_CONNECTED:
					// Live or half-built links end with an error callback.
					bringToIdle(true);
					break;
				case HandleState.HANDLE_CONNECTING:
					// The attempt is released silently, then parked so the connect restarts when
					// the adapter returns.
					bringToIdle(false);
					SetState(HandleState.HANDLE_TURN_ON_PENDING_CONNECT);
					break;
				case HandleState.HANDLE_SCANNING:
					// The scan is parked and bluetoothAvailable starts it again.
					SetState(HandleState.HANDLE_TURN_ON_PENDING_SCAN);
					break;
				case HandleState.HANDLE_IDLE:
				case HandleState.HANDLE_TURN_ON_PENDING_SCAN:
				case HandleState.HANDLE_TURN_ON_PENDING_CONNECT:
					break;


			}
		}






	}
}
