/*
 * Drives one Bluetooth activity band for the logged-in user, layering the band's own command bytes
 * on an IBluetoothCore handle that this service opens, reuses or takes over. After a connection it
 * runs a handshake as a chain of Status values (version check, clock, user profile, alarms) and
 * then streams stored records, turning step, sleep and event packets into per-user records and
 * daily totals for the health data service. The Status property is the shared state that every
 * packet handler and the periodic OnTimer tick test before acting. The timer resends unanswered
 * setup commands and steps through timed reconnect states. Records, resume timestamps and settings
 * are kept as per-user objects through the authentication service.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Miberio.Interfaces;
using Miberio.Core.Interfaces;
using Miberio.Model.Entities;

using Xamarin.Forms;

namespace Miberio
{
	public class BuddyBand2Service : IBuddyBand2, IBluetoothDelegate
	{
		/// <summary>
		/// When true, deviceDisconnected reconnects at once instead of waiting through the
		/// RECONNECT1 and RECONNECT2 tick countdowns in OnTimer.
		/// </summary>
		private static bool ImmediateReconnect = true;

		//
		// The Bluetooth API handles all the low level Bluetooth communication, this
		// just handles the BuddyBand specific messages.
		//
		private IBluetoothCore _bluetooth = null;
	        /// <summary>
	        /// Opens the core handle in startBluetooth; _bluetooth stays null whenever no band is
	        /// selected.
	        /// </summary>
	        private IBluetoothManager _bluetooth_manager;

		//
		// The Authentication Service is used to get the configuration and settings
		// for the current user, including the stride and weight for the person
		// using the phone.
		//
		private IAuthenticationService _authentication = null;
		/// <summary>
		/// Fires OnTimer every POLL_INTERVAL seconds for the lifetime of the service, whatever the
		/// connection state.
		/// </summary>
		private SimpleTimer _timer;
		private BuddyBand2Status _status = BuddyBand2Status.NOT_CONNECTED;
		/// <summary>
		/// Band settings persisted under Settings_Configuration; callers only ever get or give
		/// copies, so this instance is changed only through SetSettings.
		/// </summary>
		private BuddyBand2Data _settings = new BuddyBand2Data();
		private BuddyBand2DataRecords _records;
		/// <summary>
		/// Guid.Empty means no band is selected; the same value is persisted under Settings_UUID so
		/// ConnectUp can reconnect after login.
		/// </summary>
		private Guid _current_band = System.Guid.Empty;
		private IHealthDataService _upload;
		private ILogger _logger;
		/// <summary>
		/// Ticks left before OnTimer resends the pending setup command or leaves a reconnect wait;
		/// each setup write resets it to RETRY_TICKS.
		/// </summary>
		private int _counter;
		/// <summary>
		/// True from deviceConnected until the end-of-stream packet; while set, events are only
		/// counted in _stored_events and uploads are deferred on every data packet.
		/// </summary>
		private bool _defer_save;
		/// <summary>
		/// Base time of the current record block, set by a timestamp packet; MinValue until the
		/// first one arrives, so step and sleep packets before it are dropped.
		/// </summary>
		private DateTime _timestamp;
		/// <summary>
		/// Protocol version reported by the band, 0 until the version reply; it chooses the length
		/// of the user command and whether a summary is fetched.
		/// </summary>
		private int _version;
		/// <summary>
		/// Newest block time seen, persisted as the resume point for StartStreaming and used to
		/// skip samples older than it.
		/// </summary>
		private DateTime _last_timestamp;
		/// <summary>
		/// Newest event time accepted; any event at or before it is treated as already counted.
		/// </summary>
		private DateTime _last_event;
		/// <summary>
		/// Firmware handed in at runtime; GetFirmware prefers it over the built-in image only when
		/// its version is newer.
		/// </summary>
		private byte[] _new_firmware;
		private int _new_version;
		/// <summary>
		/// Event counts per calendar day gathered while _defer_save is set, flushed through
		/// addEvent when the stream finishes.
		/// </summary>
		private Dictionary<DateTime, int> _stored_events = new Dictionary<DateTime, int>();
		/// <summary>
		/// When set, OnTimer writes records and timestamps to storage on its next tick in CONNECTED
		/// with uploads not deferred.
		/// </summary>
		private bool _settings_dirty;
		/// <summary>
		/// Last battery level reported by the band, -1 until a battery packet arrives on the
		/// current connection.
		/// </summary>
		private int _battery = -1;
		/// <summary>
		/// Last packet sequence number, 0..255; -1 means tracking has not started, so the first
		/// checked packet is adopted without comparison.
		/// </summary>
		private int _last_seq = -1;
		

		/// <summary>
		/// Loads the persisted per-user state, starts the poll timer, subscribes to user and
		/// notification messages, then tries to connect to the stored band.
		/// </summary>
		public BuddyBand2Service(IBluetoothManager bt, IAuthenticationService auth, IHealthDataService upload)
		{
			_logger = DependencyService.Get<ILogger>(DependencyFetchTarget.GlobalInstance);

			_upload = upload;
			_bluetooth = null;
			_bluetooth_manager = bt;
			_authentication = auth;
			_status = BuddyBand2Status.NOT_CONNECTED;
			_timer = new SimpleTimer();
			_current_band = System.Guid.Empty;
			// Each stored object falls back to a fresh default or DateTime.MinValue when nothing
			// is saved for the user.
			_settings = _authentication.GetUserObject<BuddyBand2Data>(BuddyBand2Constants.Settings_Configuration, new BuddyBand2Data());
			_records = _authentication.GetUserObject<BuddyBand2DataRecords>(BuddyBand2Constants.Settings_DataRecords, new BuddyBand2DataRecords());
			_last_timestamp = _authentication.GetUserObject<DateTime>(BuddyBand2Constants.Settings_LastTimestamp, DateTime.MinValue);
			_last_event = _authentication.GetUserObject<DateTime>(BuddyBand2Constants.Settings_LastEvent, DateTime.MinValue);
			_new_firmware = null;
			_new_version = -1;
			_battery = -1;
			_last_seq = -1;

			_timer.PeriodicTimer(TimeSpan.FromSeconds(BuddyBand2Constants.POLL_INTERVAL), () => { OnTimer();});

			// A user change or settings change re-reads all per-user state and reconnects;
			// ConnectToBand(Guid) does nothing if the stored band is the current one.
			MessagingCenter.Subscribe<IAuthenticationService>(this,Messages.UserContextChangedMessage, (s) => { this.ConnectUp(); }, null);
			MessagingCenter.Subscribe<IAuthenticationService>(this,Messages.UserSettingsChangedMessage, (s) => { this.ConnectUp(); }, null);
			// Forwards each phone notification code to the band through Notification.
			MessagingCenter.Subscribe<Application,int>(this,Messages.NotificationReceived, (s,ancs) => { this.Notification(ancs); }, null);

			ConnectUp();
		}

		//
		// Firmware related routines
		//
		public void SaveFirmware(int new_version, byte[] new_firmware)
		{
			// Only stores the image and version; the choice between it and the built-in image is
			// made in GetFirmware.
			_new_version = new_version;
			_new_firmware =  new_firmware;
		}

		public int GetBuiltinFirmwareVersion()
		{
			return BuddyBand2Constants.BUILTIN_FIRMWARE_VERSION;
		}

		public byte[] GetBuiltinFirmware()
		{
			return BuddyBand2Constants.GetBuiltinFirmware();
		}

		/// <summary>
		/// Example: built-in version 4 and a saved version 5 give the saved image; a saved version
		/// of 4, or a null image, gives the built-in one.
		/// </summary>
		public byte[] GetFirmware()
		{
			if (_new_version > BuddyBand2Constants.BUILTIN_FIRMWARE_VERSION && _new_firmware != null)
				return _new_firmware;

			return BuddyBand2Constants.GetBuiltinFirmware();
		}

		public int GetBattery()
		{
			// Returns -1 both before a connection and when no battery packet has arrived since the
			// last connect.
			if (!IsConnected())
				return -1;

			// Battery is 0..5
			return _battery;
		}


		/// <summary>
		/// Every state change goes through this setter: setting the same value is a no-op,
		/// otherwise the change is logged and BuddyBand2StatusChanged is broadcast once.
		/// </summary>
		private BuddyBand2Status Status {
			get { return _status; }
			set {
				if (_status == value)
					return;
				_logger.Log("BuddyBand2 service status {0} -> {1}", Enum.GetName(typeof(BuddyBand2Status), _status), Enum.GetName(typeof(BuddyBand2Status), value));
				_status = value;
				MessagingCenter.Send<IBuddyBand2>(this,Messages.BuddyBand2StatusChanged);
			}
		}



		//
		// Setting and user functions
		//
		private void Notification(int ancs)
		{
			// Only sent once the handshake has passed the version check, when _bluetooth is open;
			// the code is cast to one byte, so 300 would be sent as 44.
			if (Status == BuddyBand2Status.CONNECTED ||
			    Status == BuddyBand2Status.RESETUP_ALARM ||
			    Status == BuddyBand2Status.RESETUP_TIME ||
			    Status == BuddyBand2Status.RESETUP_USER ) {
				byte[] cmd = new byte[2];
				cmd[0] = 0x45;
				cmd[1] = (byte) ancs;
				_bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, cmd);
			}
		}

		private void ConnectUp()
		{
                        // Logged out: connecting to Guid.Empty closes Bluetooth and sets
                        // NOT_CONNECTED.
                        if (!_authentication.IsLoggedin()) {
                                ConnectToBand(System.Guid.Empty);
                                return;
                        }

			// Re-read the settings in case we logged in as a new user
			_settings = _authentication.GetUserObject<BuddyBand2Data>(BuddyBand2Constants.Settings_Configuration, new BuddyBand2Data());
			_records = _authentication.GetUserObject<BuddyBand2DataRecords>(BuddyBand2Constants.Settings_DataRecords, new BuddyBand2DataRecords());
			_last_timestamp = _authentication.GetUserObject<DateTime>(BuddyBand2Constants.Settings_LastTimestamp, DateTime.MinValue);
			_last_event = _authentication.GetUserObject<DateTime>(BuddyBand2Constants.Settings_LastEvent, DateTime.MinValue);
			// new Guid() equals Guid.Empty, so a user with no stored band is left or put in the
			// not-connected state.
			ConnectToBand(_authentication.GetUserObject<System.Guid>(BuddyBand2Constants.Settings_UUID, new System.Guid()));
		}

		public Guid GetCurrentBand()
		{
			return _current_band;
		}

		//
		// Connect to a band
		//
		private void startBluetooth()
		{
			// Reuses the open handle, reset to idle, rather than opening a second one; this
			// service is passed as the delegate so all callbacks arrive here.
			if (_bluetooth != null) {
				_bluetooth.resetToIdle();
				return;
			}

			_bluetooth = _bluetooth_manager.openBluetooth("BuddyBand2 Service", this);
		}

		private void stopBluetooth()
		{
			if (_bluetooth == null)
				return;

			// Closes and forgets the handle, so the next startBluetooth opens a fresh one.
			_bluetooth.closeBluetooth();
			_bluetooth = null;
		}
                /// <summary>
                /// Returns false and changes nothing when still connecting or not connected. On
                /// success it also clears the stored band UUID, so a later ConnectUp does not
                /// reconnect to it.
                /// </summary>
                public bool DisconnectFromBand(IBluetoothCore handle)
                {
                        // States after CONNECTING count as linked to a band. The open handle is
                        // handed to the caller before this service closes its own.
                        if (Status > BuddyBand2Status.CONNECTING) {
                                // We were connected to a band
                                handle.takeOverHandle(_bluetooth, false);
                                _current_band = System.Guid.Empty;
                                _authentication.SetUserObject<System.Guid>(BuddyBand2Constants.Settings_UUID, _current_band);
                                stopBluetooth();
                                Status = BuddyBand2Status.NOT_CONNECTED;
                                return true;
                        }

                        return false;
                }

                /// <summary>
                /// Adopts a connection already made on another handle. Status is set to CONNECTING
                /// before the takeover because deviceConnected only starts the handshake from that
                /// state.
                /// </summary>
                public void ConnectToBand(IBluetoothCore handle)
                {
                        startBluetooth();
                        _current_band = handle.getConnectedDevice();
                        Status = BuddyBand2Status.CONNECTING;
                        _authentication.SetUserObject<Guid>(BuddyBand2Constants.Settings_UUID, _current_band);
                        _bluetooth.takeOverHandle(handle, true);
                }

		/// <summary>
		/// Connects to a band by identifier, or disconnects when given Guid.Empty; asking for the
		/// current band, including Empty when none is selected, does nothing.
		/// </summary>
		public void ConnectToBand(System.Guid band)
		{
			// Don't do anything when the state doesn't change
			if (_current_band.Equals(band))
				return;
			
			_logger.Log("Doing bluetooth connect");

			_current_band = band;
			// Persisted before connecting, so ConnectUp reconnects to this band after a restart or
			// login.
			_authentication.SetUserObject<Guid>(BuddyBand2Constants.Settings_UUID, _current_band);

			if (!_current_band.Equals(Guid.Empty)) {
				startBluetooth();
				Status = BuddyBand2Status.CONNECTING;
				// Connection result arrives through deviceConnected or deviceNotConnected, which
				// continue the state machine.
				_bluetooth.connectDevice(_current_band, BuddyBand2Constants.svc1, null);
			} else {
				stopBluetooth();
				Status = BuddyBand2Status.NOT_CONNECTED;
			}
		}

		public int GetVersion()
		{
			return _version;
		}

		public BuddyBand2Status GetStatus()
		{
			return Status;
		}

		public BuddyBand2Data GetSettings()
		{
			// A copy, so callers must hand changes back through SetSettings.
			return _settings.Copy();
		}

                public void SetSettings(BuddyBand2Data new_settings)
                {
                        // Equal settings are ignored, so no write, broadcast or band update
                        // happens.
                        if (_settings.Equals(new_settings))
                                return;
			
			_settings = new_settings.Copy();
			_authentication.SetUserObject(BuddyBand2Constants.Settings_Configuration, _settings);
			MessagingCenter.Send<IBuddyBand2>(this,Messages.BuddyBand2StatusChanged);

			if (Status == BuddyBand2Status.CONNECTED ||
			    Status == BuddyBand2Status.RESETUP_ALARM ||
			    Status == BuddyBand2Status.RESETUP_TIME ||
			    Status == BuddyBand2Status.RESETUP_USER ) {
				// While linked, the band is brought up to date by the RESETUP chain: time, user,
				// alarm, then back to CONNECTED without restarting the data stream.
				Status = BuddyBand2Status.RESETUP_TIME;
				SetupTime();
			}
                }

		//
		// Write to the BuddyBand
		//
		private void RequestVersion()
		{
                        // Single-byte version request; the reply, with 0x40 in its first byte, is
                        // handled in dataReceived while in CHECK_VERSION.
                        byte[] cmd = new byte[1];
                        cmd[0] = 0x40;
                        _bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, cmd);
			_counter = BuddyBand2Constants.RETRY_TICKS;
		}

                /// <summary>
                /// Sends the phone's local clock: year as offset from 2000, month and day
                /// zero-based (month 3 goes out as 2), then hour, minute and second.
                /// processTimestamp reads the same layout back.
                /// </summary>
                private void SetupTime()
                {
                        byte[] cmd = new byte[7];
                        DateTime now = DateTime.Now;

                        cmd[0] = 0x82;
                        cmd[1] = (byte) (now.Year - 2000);
                        cmd[2] = (byte) (now.Month - 1);
                        cmd[3] = (byte) (now.Day - 1);
                        cmd[4] = (byte) (now.Hour);
                        cmd[5] = (byte) (now.Minute);
                        cmd[6] = (byte) (now.Second);
                        _bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, cmd);
			_counter = BuddyBand2Constants.RETRY_TICKS;
                }

		private void SetupUser()
		{
			// Builds the user-profile command from the current user's settings; weight, age and
			// height are clamped to the MIN and MAX constants, stride is sent as its low byte.
			BasicSettings settings = _authentication.CurrentUserSettings;
			int age = System.Convert.ToInt16(settings.age);
			int weight = System.Convert.ToInt16(settings.weight);
			int height = System.Convert.ToInt16(settings.height);
			int stride = System.Convert.ToInt16(settings.stride);
			int gender = settings.ismale ? 1 : 0;
			
			if (weight > BuddyBand2Constants.MAX_WEIGHT)
				weight = BuddyBand2Constants.MAX_WEIGHT;
			if (weight < BuddyBand2Constants.MIN_WEIGHT)
				weight = BuddyBand2Constants.MIN_WEIGHT;
			if (age > BuddyBand2Constants.MAX_AGE)
				age = BuddyBand2Constants.MAX_AGE;
			if (age < BuddyBand2Constants.MIN_AGE)
				age = BuddyBand2Constants.MIN_AGE;
			if (height > BuddyBand2Constants.MAX_HEIGHT)
				height = BuddyBand2Constants.MAX_HEIGHT;
			if (height < BuddyBand2Constants.MIN_HEIGHT)
				height = BuddyBand2Constants.MIN_HEIGHT;

			// Multi-byte values go out low byte first. Example: target 10000 (0x2710) sends 0x10,
			// 0x27; distance 8000*10000/10000 = 8000 (0x1F40) sends 0x40, 0x1F; energy 3600
			// (0x0E10) sends 0x10, 0x0E.
			int target = System.Convert.ToInt32(settings.step_target);
			int target_0 = (target >> 0) & 0xFF;
			int target_1 = (target >> 8) & 0xFF;
			int target_dist = 8000 * target / 10000;
			int target_dist_0 = (target_dist >> 0) & 0xFF;
			int target_dist_1 = (target_dist >> 8) & 0xFF;
			int target_energy = 3600 * target / 10000;
			int target_energy_0 = (target_energy >> 0) & 0xFF;
			int target_energy_1 = (target_energy >> 8) & 0xFF;
			// Weight is sent in tenths: 70 becomes 700 (0x02BC), sent as 0xBC, 0x02. Values above
			// 65535 lose their high bits.
			int weight10 = weight * 10;
			int weight_0 = (weight10 >> 0) & 0xFF;
			int weight_1 = (weight10 >> 8) & 0xFF;

			byte[] cmd = null;
			
			// Length depends on the band version: 14 bytes up to version 1, 15 adding the tracker
			// flag for version 2, 17 adding the two double-tap timings from version 3. The three
			// branches cover every int, so cmd is always set.
			if (_version <= 1) {
				cmd = new byte[14];
			} else if (_version == 2) {
				cmd = new byte[15];
			} else if (_version >= 3) {
				cmd = new byte[17];
			}
			
			cmd[0] = 0x81;
			cmd[1] = (byte) age;
			cmd[2] = (byte) height;
			cmd[3] = (byte) weight_0;
			cmd[4] = (byte) weight_1;
			cmd[5] = (byte) stride;
			cmd[6] = (byte) (settings.ismetric ? 1 : 0);
			cmd[7] = (byte) target_0;
			cmd[8] = (byte) target_1;
			cmd[9] = (byte) target_energy_0;
			cmd[10] = (byte) target_energy_1;
			cmd[11] = (byte) target_dist_0;
			cmd[12] = (byte) target_dist_1;
			cmd[13] = (byte) gender;

			if (_version > 1)
                        	cmd[14] = String.IsNullOrEmpty(_settings.CustomTrackerName) ? (byte) 0 : (byte)1;

			if (_version > 2) {
				cmd[15] = (byte) _settings.DblTapMaxTap1Time;
				cmd[16] = (byte) _settings.DblTapMaxDelayTime;
			}
			
                        _bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, cmd);
			_counter = BuddyBand2Constants.RETRY_TICKS;
		}

		private void FetchSummary()
		{
			// Only bands of version 3 or later get the summary request; the 0x47 reply is only
			// logged. No retry counter is armed.
			if (_version >= 3) {
				byte[] cmd = new byte[1];
				cmd[0] = 0x47;
				_bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, cmd);
			}
		}


		private void StartStreaming()
		{
			FetchSummary();

			// Without a resume point, or on a version 1 band, the band is asked for everything it
			// holds.
			if (_version == 1 || _last_timestamp == DateTime.MinValue) {
				byte[] cmd = new byte[1];
				cmd[0] = 0x44;
				_logger.Log(String.Format("Sync forever"));
				_bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, cmd);
			} else {
				DateTime date = this._last_timestamp;
				
				_logger.Log(String.Format("Sync from {0}", date));
				
				// Asks for records from the last block time, to the minute, in the same year,
				// month and day layout as SetupTime.
				byte[] cmd = new byte[6];
				cmd[0] = 0x44;
				cmd[1] = (byte) (date.Year - 2000);
				cmd[2] = (byte) (date.Month - 1);
				cmd[3] = (byte) (date.Day - 1);
				cmd[4] = (byte) (date.Hour);
				cmd[5] = (byte) (date.Minute);
				_bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, cmd);

				// Records are then trimmed with the midnight that starts the day before the resume
				// point, so that whole day stays available for daily totals.
				DateTime cleaned = date.Date.AddDays(-1);
				_records.Clean(cleaned);
				_logger.Log("Cleaned Records up to {0}: now {1}", cleaned, this._records);
			}
		}

		private void SetSummary(BuddyBand2Speeds speeds, int activity)
		{
			// Sends today's summary back to the band: seven speed-bucket step counts and activity
			// minutes, each as a low byte then a high byte; values above 65535 lose their high
			// bits. No acknowledgement is awaited beyond the 0x46 log line.
			byte[] cmd = new byte[17];
			int steps_2mph_0 = (speeds.steps_2mph >> 0) & 0xFF;
			int steps_2_5mph_0 = (speeds.steps_25mph >> 0) & 0xFF;
			int steps_3mph_0 = (speeds.steps_3mph >> 0) & 0xFF;
			int steps_4mph_0 = (speeds.steps_4mph >> 0) & 0xFF;
			int steps_4_5mph_0 = (speeds.steps_45mph >> 0) & 0xFF;
			int steps_5mph_0 = (speeds.steps_5mph >> 0) & 0xFF;
			int steps_6mph_0 = (speeds.steps_6mph >> 0) & 0xFF;
			int steps_2mph_1 = (speeds.steps_2mph >> 8) & 0xFF;
			int steps_2_5mph_1 = (speeds.steps_25mph >> 8) & 0xFF;
			int steps_3mph_1 = (speeds.steps_3mph >> 8) & 0xFF;
			int steps_4mph_1 = (speeds.steps_4mph >> 8) & 0xFF;
			int steps_4_5mph_1 = (speeds.steps_45mph >> 8) & 0xFF;
			int steps_5mph_1 = (speeds.steps_5mph >> 8) & 0xFF;
			int steps_6mph_1 = (speeds.steps_6mph >> 8) & 0xFF;
			int activity_0 = (activity >> 0) & 0xFF;
			int activity_1 = (activity >> 8) & 0xFF;
			
			cmd[0] = 0x46;
			cmd[1] = (byte) steps_2mph_0;
			cmd[2] = (byte) steps_2mph_1;
			cmd[3] = (byte) steps_2_5mph_0;
			cmd[4] = (byte) steps_2_5mph_1;
			cmd[5] = (byte) steps_3mph_0;
			cmd[6] = (byte) steps_3mph_1;
			cmd[7] = (byte) steps_4mph_0;
			cmd[8] = (byte) steps_4mph_1;
			cmd[9] = (byte) steps_4_5mph_0;
			cmd[10] = (byte) steps_4_5mph_1;
			cmd[11] = (byte) steps_5mph_0;
			cmd[12] = (byte) steps_5mph_1;
			cmd[13] = (byte) steps_6mph_0;
			cmd[14] = (byte) steps_6mph_1;
			cmd[15] = (byte) activity_0;
			cmd[16] = (byte) activity_1;
			_bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, cmd);
		}
		
		private void SetupAlarm()
		{
			// Layout: three alarms as hour, minute and day mask (0 when the alarm is disabled),
			// sleep-on and sleep-off hour and minute, the 16-bit notification mask, then the
			// 16-bit inactivity threshold, both 0 when disabled.
			byte[] cmd = new byte[18];

			int now1m = _settings.Alarm1Time.Minutes;
			int now1h = _settings.Alarm1Time.Hours;
				
			int now2m = _settings.Alarm2Time.Minutes;
			int now2h = _settings.Alarm2Time.Hours;

			int now3m = _settings.Alarm3Time.Minutes;
			int now3h = _settings.Alarm3Time.Hours;

			int on_m = _settings.SleepOnTime.Minutes;
			int on_h = _settings.SleepOnTime.Hours;
			int off_m = _settings.SleepOffTime.Minutes;
			int off_h = _settings.SleepOffTime.Hours;

			int notifications = _settings.NotificationEnable ? _settings.NotificationMask : 0;
			int notify0 = (notifications >> 0) & 0xFF;
			int notify1 = (notifications >> 8) & 0xFF;
			_logger.Log("Notification {0} {1} {2}", notifications, notify0, notify1);

			int inactivity = _settings.InactivityEnable ? _settings.InactivityThreshold : 0;
			int inactive0 = (inactivity >> 0) & 0xFF;
			int inactive1 = (inactivity >> 8) & 0xFF;
			_logger.Log("Inactivity {0} Alarm 1 {1}:{2}", inactivity, now1h, now1m);

			cmd[0] = 0x83;
			cmd[1] = (byte) now1h;
			cmd[2] = (byte) now1m;
			cmd[3] = (byte) (_settings.Alarm1Enable ? _settings.Alarm1Mask : 0);
			cmd[4] = (byte) now2h;
			cmd[5] = (byte) now2m;
			cmd[6] = (byte) (_settings.Alarm2Enable ? _settings.Alarm2Mask : 0);
			cmd[7] = (byte) now3h;
			cmd[8] = (byte) now3m;
			cmd[9] = (byte) (_settings.Alarm3Enable ? _settings.Alarm3Mask : 0);
			cmd[10] = (byte) on_h;
			cmd[11] = (byte) on_m;
			cmd[12] = (byte) off_h;
			cmd[13] = (byte) off_m;
			cmd[14] = (byte) notify0;
			cmd[15] = (byte) notify1;
			cmd[16] = (byte) inactive0;
			cmd[17] = (byte) inactive1;

			_bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, cmd);
			_counter = BuddyBand2Constants.RETRY_TICKS;
		}


		//
		// Receive events
		//
		public void deviceDiscovered(Guid identifier, string name, Guid[] services, byte[] manufacturer, int rssi)
		{
			// This function is not used
		}

		public void discoveryFailed()
		{
			// This function is not used
		}

		public void deviceConnected()
		{
			// Ignored unless a connect was requested, so a stray callback cannot restart the
			// handshake. Per-connection state is reset here, and notifications are enabled before
			// the version request so its reply is received.
			if (Status == BuddyBand2Status.CONNECTING) {
				Status = BuddyBand2Status.CHECK_VERSION;
				_bluetooth.startNotifying(BuddyBand2Constants.read_char);
				_defer_save = true;
				_settings_dirty = true;
				_timestamp = DateTime.MinValue;
				_version = 0;
				_battery = -1;
				_last_seq = -1;
				RequestVersion();
			}
		}

		public void dataSent(Guid characteristic)
		{
		}

		public void deviceNotConnected()
		{
			// A failed connect is handled as a disconnect, so it retries the same band.
			deviceDisconnected();
		}

		public void deviceDisconnected()
		{
			// NOT_CONNECTED means the link was closed on purpose, so no reconnect is attempted.
			if (Status == BuddyBand2Status.NOT_CONNECTED)
				return;

			if (ImmediateReconnect) {
			     	// Reconnects to the same band at once; deviceConnected then reruns the whole
			     	// handshake and resumes the stream from _last_timestamp.
			     	Status = BuddyBand2Status.CONNECTING;
				_bluetooth.connectDevice(_current_band, BuddyBand2Constants.svc1, null);
			} else {
				Status = BuddyBand2Status.RECONNECT1;
				_counter = BuddyBand2Constants.RECONNECT1_TICKS;
			}
		}

		//
		// BuddyBand specific processing
		//
		private void processTimestamp(byte[] msg)
		{
			// Bytes 3 to 7 are year offset from 2000, zero-based month and day, hour and minute.
			// Invalid values throw, and dataReceived catches and logs that. The block time also
			// becomes the new resume point.
			_timestamp = new DateTime(2000 + msg[3], 1+msg[4], 1+msg[5], msg[6], msg[7], 0);
			_logger.Log("timestamp {0}", _timestamp);
			_last_timestamp = this._timestamp;
		}

		private void processSteps(byte[] msg)
		{
			if (_timestamp == DateTime.MinValue)
				return;
			// The low nibble of the type byte is a quarter-hour offset into the block, and each
			// byte from index 3 is one minute. Example: block 10:00 with nibble 2 puts the first
			// sample at 10:30 and the next at 10:31.
			int delta = msg[2] & 0x0F;
			DateTime end_time = _timestamp.AddMinutes(15 * delta);
			var ts = this._timestamp.AddMinutes(15 * delta);
			
			for (int i = 3; i < msg.Length; ++i) {
				// 0xFF and zero-step minutes are skipped, as are minutes before the resume point.
				if (msg[i] != 0xFF && msg[i] != 0 && ts >= this._last_timestamp) {
					this._records.AddSteps(ts, msg[i]);
				}
				ts = ts.AddMinutes(1);
			}
			
			// Daily totals are uploaded for the day the samples start: distance uses stride,
			// calories weight and stride, and duration turns activity minutes into seconds.
			DateTime date = end_time.Date;
			double stride = this._authentication.CurrentUserSettings.stride;
			double weight = this._authentication.CurrentUserSettings.weight;

			this._upload.RecordNewData(BackendDataTypes.STEPS, BuddyBand2Constants.BuddyBand2DeviceType, BuddyBand2Constants.BuddyBand2_Steps, this._records.GetSteps(date), date, "steps");
			this._upload.RecordNewData(BackendDataTypes.STEPS, BuddyBand2Constants.BuddyBand2DeviceType, BuddyBand2Constants.BuddyBand2_Calories, this._records.GetEnergy(date, weight, stride), date, "kcal");
			this._upload.RecordNewData(BackendDataTypes.STEPS, BuddyBand2Constants.BuddyBand2DeviceType, BuddyBand2Constants.BuddyBand2_Distance, this._records.GetDistance(date, stride), date, "m");
			this._upload.RecordNewData(BackendDataTypes.STEPS, BuddyBand2Constants.BuddyBand2DeviceType, BuddyBand2Constants.BuddyBand2_Duration, 60 * this._records.GetActivity(date), date, "s");
			this._upload.RecordNewRawData(BackendDataTypes.STEPS, BuddyBand2Constants.BuddyBand2DeviceType, System.Text.Encoding.UTF8.GetBytes(this._records.GetStepsForUpload(date)), date);
			
			// ts now lies one minute past the last sample; if that crosses midnight, the next
			// day's totals are uploaded too.
			if (ts.Date != date) {
				date = ts.Date;

				this._upload.RecordNewData(BackendDataTypes.STEPS, BuddyBand2Constants.BuddyBand2DeviceType, BuddyBand2Constants.BuddyBand2_Steps, this._records.GetSteps(date), date, "steps");
				this._upload.RecordNewData(BackendDataTypes.STEPS, BuddyBand2Constants.BuddyBand2DeviceType, BuddyBand2Constants.BuddyBand2_Calories, this._records.GetEnergy(date, weight, stride), date, "kcal");
				this._upload.RecordNewData(BackendDataTypes.STEPS, BuddyBand2Constants.BuddyBand2DeviceType, BuddyBand2Constants.BuddyBand2_Distance, this._records.GetDistance(date, stride), date, "m");
				this._upload.RecordNewData(BackendDataTypes.STEPS, BuddyBand2Constants.BuddyBand2DeviceType, BuddyBand2Constants.BuddyBand2_Duration, 60 * this._records.GetActivity(date), date, "s");
				this._upload.RecordNewRawData(BackendDataTypes.STEPS, BuddyBand2Constants.BuddyBand2DeviceType, System.Text.Encoding.UTF8.GetBytes(this._records.GetStepsForUpload(date)), date);
			}
		}
		
		/// <summary>
		/// Same block layout as steps, but only 0xFF minutes are skipped, so zero readings are
		/// recorded. Each minute goes to the upload service on its own instead of into _records.
		/// </summary>
		private void processSleep(byte[] msg)
		{
			if (_timestamp == DateTime.MinValue)
				return;

			byte delta = (byte) (msg[2] & 0x0F);
			DateTime ts = this._timestamp.AddMinutes(15 * delta);
			
			for (int i = 3; i < msg.Length; ++i) {
				if (msg[i] != 0xFF && ts >= this._last_timestamp) {	
					this._upload.RecordSleep(ts, msg[i], true);
				}
				ts = ts.AddMinutes(1);
			}
		}
		
		private void processEvent(byte[] msg)
		{
			// Event time uses bytes 3 to 8, down to the second. An event at or before the last one
			// accepted is dropped, so a resent stream does not count it twice.
			DateTime ts = new DateTime(2000 + msg[3], 1+msg[4], 1+msg[5], msg[6], msg[7], msg[8]);
			if (ts <= _last_event) {
				_logger.Log("old event {0}", ts);
				return;
			}
			_last_event = ts;
			
			// Outside a deferred stream the event is counted at once; during one it is tallied per
			// day and flushed when the stream ends.
			if (!_defer_save) {
				addEvent(ts, 1);
			}
			else {
				DateTime date = new DateTime(ts.Date.Year, ts.Date.Month, ts.Date.Day, 0, 0, 0);
				if (_stored_events.ContainsKey(date))
					_stored_events[date]++;
				else
					_stored_events.Add(date, 1);
			}
		}

		/// <summary>
		/// Adds increment to the user's custom tracker value for the event's day; nothing happens
		/// when no tracker name is set.
		/// </summary>
		private void addEvent(DateTime ts, int increment)
		{
			string tracker = _settings.CustomTrackerName;
			if (String.IsNullOrEmpty(tracker))
				return;
			
			DataType datatype;
			
			// Any failure to find the tracker in the user's data clears the tracker name through
			// SetSettings, which also restarts band setup if linked.
			try {
				datatype = _authentication.CurrentUserSettings.data[tracker];
			} catch (Exception) {
				BuddyBand2Data settings = GetSettings();
				settings.CustomTrackerName = String.Empty;
				SetSettings(settings);
				return;
			}

			int datapos = System.Convert.ToInt16(datatype.SoapMetaData["datapos"]);
			int datatype1 = System.Convert.ToInt16(datatype.SoapMetaData["datatype"]);
			int devicetype = System.Convert.ToInt16(datatype.SoapMetaData["devicetype"]);

			// Reads the stored value for that day asynchronously, starting from 0 when the day or
			// tracker is absent. Example: stored 3 with increment 2 records 5. The write is made
			// on the main thread.
			this._upload.GetHealthDataAsync(ts.Date, ts.Date).ContinueWith((l) => {
				double value = 0.0;
				
				foreach (DayMetaData day in l.Result) {
					if (day.Date.Date == ts.Date) {
						if (day.MetaData.ContainsKey(tracker))
							value = day.MetaData[tracker];
						break;
					}
				}
				
				Device.BeginInvokeOnMainThread(() => {
					this._upload.RecordNewData(datatype1, devicetype, datapos, value + increment, ts.Date, datatype.NumericMetaData.Units);
				});
			});
		}

		/// <summary>
		/// For packets that use a sequence slot without a checked number: expected value advances
		/// by one, wrapping 255 to 0, but only once tracking has started.
		/// </summary>
		private void FakeSequenceNumber()
		{
			if (_last_seq >= 0)
				_last_seq = (_last_seq + 1) % 256;
		}

		/// <summary>
		/// Adopts the band's number without checking it, once tracking has started.
		/// </summary>
		private void UpdateSequenceNumber(int seq)
		{
			if (_last_seq >= 0)
				_last_seq = seq;
		}

		/// <summary>
		/// Example: last 255 and received 0 passes; last 4 and received 7 logs a mismatch, resyncs
		/// _last_seq to 7 and returns false.
		/// </summary>
		private bool checkSequenceNumber(int seq)
		{
			if (_last_seq < 0) {
				_last_seq = seq;
				return true;
			}

			_last_seq = (_last_seq + 1) % 256;
			if (seq != _last_seq) {
				_logger.Log("***** Sequence Number mismatch got {0} expected {1} *****", seq, _last_seq);
				_last_seq = seq;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Handles every notification from read_char. Each branch requires a matching status, first
		/// byte and, for handshake replies, length; any exception is logged and the packet dropped
		/// with state unchanged.
		/// </summary>
		public void dataReceived(Guid characteristic, byte[] data)
		{
			if (!characteristic.Equals(BuddyBand2Constants.read_char))
				return;
			
			try {
				// Kept so persistence below writes the timestamps only when this packet changed
				// them.
				DateTime old_last_timestamp = this._last_timestamp;
				DateTime old_last_event = this._last_event;
				
				if (Status == BuddyBand2Status.CHECK_VERSION && data.Length == 4 && data[0] == 0x40) {
					_logger.Log("received version {0} {1}", data[2], data[3]);
					FakeSequenceNumber();
					// A nonzero byte 2 in the version reply makes the service forget the band and
					// disconnect; otherwise byte 3 is the version and setup moves to the clock.
					if (data[2] != 0) {
						_current_band = System.Guid.Empty;
						_authentication.SetUserObject<Guid>(BuddyBand2Constants.Settings_UUID, _current_band);
						stopBluetooth();
						Status = BuddyBand2Status.NOT_CONNECTED;
						_logger.Log("Disconnected fromband");
					} else {
						this._version = data[3];
						SetupTime();
						Status = BuddyBand2Status.SETUP_TIME;
					}
				} else if (Status == BuddyBand2Status.SETUP_TIME && data.Length == 2 && data[0] == 0x82) {
					_logger.Log("Received Ack for Time");
					SetupUser();
					Status = BuddyBand2Status.SETUP_USER;
				} else if (Status == BuddyBand2Status.SETUP_USER && data.Length == 2 && data[0] == 0x81) {
					_logger.Log("Received Ack for User");
					SetupAlarm();
					Status = BuddyBand2Status.SETUP_ALARM;
				} else if (Status == BuddyBand2Status.RESETUP_TIME && data.Length == 2 && data[0] == 0x82) {
					_logger.Log("Received Ack for Time");
					SetupUser();
					Status = BuddyBand2Status.RESETUP_USER;
				} else if (Status == BuddyBand2Status.RESETUP_USER && data.Length == 2 && data[0] == 0x81) {
					_logger.Log("Received Ack for User");
					SetupAlarm();
					Status = BuddyBand2Status.RESETUP_ALARM;
				} else if (Status == BuddyBand2Status.SETUP_ALARM && data.Length == 2 && data[0] == 0x83) {
					_logger.Log("Received Ack for Alarm 1");
					Status = BuddyBand2Status.CONNECTED;
					StartStreaming();
					_upload.DeferUpdates();
					_defer_save = true;
					_settings_dirty = true;
				} else if (Status == BuddyBand2Status.RESETUP_ALARM && data.Length == 2 && data[0] == 0x83) {
					_logger.Log("Received Ack for Alarm 1");
					Status = BuddyBand2Status.CONNECTED;
				} else if ((Status == BuddyBand2Status.CONNECTED ||
				            Status == BuddyBand2Status.RESETUP_ALARM ||
                                            Status == BuddyBand2Status.RESETUP_TIME ||
                                            Status == BuddyBand2Status.RESETUP_USER) && data[0] == 0x44 && data.Length > 3) {
					// Hex dump of the payload, from the type byte onward, for the log only.
					string debug = String.Empty;
					for (int i = 2; i < data.Length; ++i)
						debug = String.Format("{0} {1:X2}", debug, data[i]);

					_logger.Log("Received data seq={0} len={1} {2}", data[1], data.Length - 2, debug);

					// A gap in the sequence, once a resume point exists, saves progress and
					// reconnects from scratch, so the rerun handshake restarts the stream from
					// _last_timestamp. Before any timestamp, a gap is ignored.
					if (!checkSequenceNumber(data[1]) && _last_timestamp != DateTime.MinValue) {
						_logger.Log("Restarting Data Stream");
                                                this._authentication.SetUserObject(BuddyBand2Constants.Settings_DataRecords, _records);
                                                if (this._last_timestamp != old_last_timestamp)
                                                        this._authentication.SetUserObject(BuddyBand2Constants.Settings_LastTimestamp, _last_timestamp);
                                                if (this._last_event != old_last_event)
                                                        this._authentication.SetUserObject(BuddyBand2Constants.Settings_LastEvent, _last_event);
                                                _logger.Log("Reconnecting");
                                                Status = BuddyBand2Status.CONNECTING;
                                                _bluetooth.connectDevice(_current_band, BuddyBand2Constants.svc1, null);
                                                return;
					} 

					if (_defer_save)
						_upload.DeferUpdates();

					// Type byte: 0x00 timestamp, 0x01 event, high nibble 4 steps, high nibble 8
					// sleep; other types still count toward the sequence.
					if (data[2] == 0x00)
						processTimestamp(data);
					else if (data[2] == 0x01)
						processEvent(data);
					else if ((data[2] & 0xF0) == 0x40)
						processSteps(data);
					else if ((data[2] & 0xF0) == 0x80)
						processSleep(data);
					
					// Saves after each packet only when uploads are not deferred.
					if (!_upload.AreUploadsDeferred()) {
						this._authentication.SetUserObject(BuddyBand2Constants.Settings_DataRecords, _records);
						if (this._last_timestamp != old_last_timestamp)
							this._authentication.SetUserObject(BuddyBand2Constants.Settings_LastTimestamp, _last_timestamp);
						if (this._last_event != old_last_event)
							this._authentication.SetUserObject(BuddyBand2Constants.Settings_LastEvent, _last_event);
					}
				} else if (data[0] == 0x47) {
					FakeSequenceNumber();
					_logger.Log("Summary Data");
					_logger.Log("<=2mph: {0}", data[2] + 256*data[3]);
					_logger.Log("<=2.5mph: {0}", data[4] + 256*data[5]);
					_logger.Log("<=3mph: {0}", data[6] + 256*data[7]);
					_logger.Log("<=4mph: {0}", data[8] + 256*data[9]);
					_logger.Log("<=4.5mph: {0}", data[10] + 256*data[11]);
					_logger.Log("<=5mph: {0}", data[12] + 256*data[13]);
					_logger.Log(">5mph: {0}", data[14] + 256*data[15]);
				} else if ((Status == BuddyBand2Status.CONNECTED ||
				            Status == BuddyBand2Status.RESETUP_ALARM ||
                                            Status == BuddyBand2Status.RESETUP_TIME ||
                                            Status == BuddyBand2Status.RESETUP_USER) && data[0] == 0x48) {
					UpdateSequenceNumber(data[1]);
					// End of stream: deferral stops, today's summary is sent back to the band, all
					// progress is saved, and events counted during the stream are flushed to
					// addEvent.
					_defer_save = false;
					int activity = _records.GetActivity(DateTime.Today);
					BasicSettings settings = _authentication.CurrentUserSettings;
			                double stride = settings.stride;
			                double weight = settings.weight;
					BuddyBand2Speeds speeds = _records.GetSpeedCounts(DateTime.Today, stride);
					int energy = _records.GetEnergy(DateTime.Today, weight, stride);
					SetSummary(speeds, activity);
					this._authentication.SetUserObject(BuddyBand2Constants.Settings_DataRecords, _records);
					this._authentication.SetUserObject(BuddyBand2Constants.Settings_LastTimestamp, _last_timestamp);
					this._authentication.SetUserObject(BuddyBand2Constants.Settings_LastEvent, _last_event);
					_logger.Log("Data stream finished {0} {1} {2}", energy, this._last_event, this._last_timestamp);
					_logger.Log("Records now {0}", _records);
					_settings_dirty = false;
					
					// Each stored day is added with its full count in one call.
					foreach (var e in _stored_events)
						addEvent(e.Key, e.Value);
					_stored_events.Clear();
				} else if (data[0] == 0x49) {
					UpdateSequenceNumber(data[1]);
					_logger.Log("Raw collection started");
				} else if (data[0] == 0x46) {
					_logger.Log("Summary Update Acknowledge");
				} else if (data[0] == 0x50) {
					UpdateSequenceNumber(data[1]);
					int steps = data[2] + 256*data[3];
					_logger.Log("Raw collection finished steps={0}", steps);
				} else if (data[0] == 0x51) {
					FakeSequenceNumber();
					// Byte 1 is the battery level, logged as out of 5; longer packets also carry
					// sleep mode and a 16-bit value, logged only.
					_logger.Log("Battery {0}/5", data[1]);
					if (data.Length >= 5)
						_logger.Log("Sleep Mode: {0} Last Value {1}", data[2], data[3] + 256 * data[4]);
					_battery = data[1];
				} else if (data[0] == 0x43) {
					checkSequenceNumber(data[1]);
					int seq = data[1];
					int index = 2;
					int count = 0;
					// Payload holds signed-byte triples; a trailing group of fewer than three
					// bytes is skipped.
					while (index + 3 <= data.Length) {
						_logger.Log("**DUMP {0}.{1} {2} {3} {4}", seq, count, u2s(data[index+0]), u2s(data[index+1]), u2s(data[index+2]));
						index += 3;
						count++;
					}
				} else if (data[0] == 0x42) {
					checkSequenceNumber(data[1]);
					int seq = data[1];
					// Payload from byte 2 is logged as UTF-8 text.
					string debug = System.Text.Encoding.UTF8.GetString(data, 2, data.Length-2);
					_logger.Log("DEBUG {0} {1}", seq, debug);
				} else
					_logger.Log("Received unknown data {0} {1} len={2}", data[0], data.Length > 1 ? data[1] : 0, data.Length);
			} catch (Exception e) {
				_logger.Log("Processing Data: {0}", e.Message);
			}	
		}
		
		/// <summary>
		/// Reads a byte as two's complement: 200 becomes -56, 127 stays 127.
		/// </summary>
		private static int u2s(byte v)
		{
			if (v < 128)
				return v;
			else
				return v - 256;
		}

		//
		// Timer
		//
		public void OnTimer()
		{
			// When CONNECTED, saves progress once the uploads are no longer deferred and something
			// is marked dirty.
			if (Status == BuddyBand2Status.CONNECTED) {
				if (!_upload.AreUploadsDeferred() && _settings_dirty) {
					_settings_dirty = false;
					this._authentication.SetUserObject(BuddyBand2Constants.Settings_DataRecords, this._records);
					this._authentication.SetUserObject(BuddyBand2Constants.Settings_LastTimestamp, _last_timestamp);
					this._authentication.SetUserObject(BuddyBand2Constants.Settings_LastEvent, _last_event);
					_logger.Log("Saved Settings {0} {1}", _last_event, _last_timestamp);
				}
			} else if (Status == BuddyBand2Status.CHECK_VERSION) {
				// Each setup state counts down and then resends its own command, which rearms the
				// counter, so an unanswered step repeats every RETRY_TICKS ticks.
				if (_counter > 0)
					_counter--;
				else
					RequestVersion();
			} else if (Status == BuddyBand2Status.SETUP_ALARM || Status == BuddyBand2Status.RESETUP_ALARM) {
				if (_counter > 0)
					_counter--;
				else
					SetupAlarm();
			} else if (Status == BuddyBand2Status.SETUP_TIME || Status == BuddyBand2Status.RESETUP_TIME) {
				if (_counter > 0)
					_counter--;
				else
					SetupTime();
			} else if (Status == BuddyBand2Status.SETUP_USER || Status == BuddyBand2Status.RESETUP_USER) {
				if (_counter > 0)
					_counter--;
				else
					SetupUser();
			} else if (Status == BuddyBand2Status.RECONNECT1) {
				if (_counter > 0)
					_counter--;
				else {
					Status = BuddyBand2Status.RECONNECT2;
					_counter = BuddyBand2Constants.RECONNECT2_TICKS;
				}
			} else if (Status == BuddyBand2Status.RECONNECT2) {
				if (_counter > 0)
					_counter--;
				else {
					Status = BuddyBand2Status.CONNECTING;
					_bluetooth.connectDevice(_current_band, BuddyBand2Constants.svc1, null);
				}
			}
		}

		public void PingBuddyBand2()
		{
		}

		/// <summary>
		/// Today's energy from stored records for the current user's weight and stride; 0 when
		/// settings or records are missing.
		/// </summary>
		public int GetCalories()
		{
			BasicSettings settings = _authentication.CurrentUserSettings;
			if (settings == null || _records == null)
				return 0;
			
			double stride = settings.stride;
			double weight = settings.weight;
			int energy = _records.GetEnergy(DateTime.Today, weight, stride);

			return energy;
		}

		public int GetLatestActivityTime()
		{
			if (_records == null)
				return 0;

			// Today's activity from stored records; 0 when there are none.
			return _records.GetActivity(DateTime.Today);
		}

		public void SendDisconnectMessage()
		{
			// Only broadcasts; the connection itself is not touched.
			MessagingCenter.Send<IBuddyBand2>(this,Messages.BuddyBand2Disconnect);
		}

		public void SendUpdateMessage()
		{
			MessagingCenter.Send<IBuddyBand2>(this,Messages.BuddyBand2Update);
		}
		
		public bool IsConnected()
		{
			// True in every setup, resetup and reconnect-wait state as well as CONNECTED.
			return Status != BuddyBand2Status.NOT_CONNECTED && Status != BuddyBand2Status.CONNECTING;
		}
	}
}
