/*
 * Keeps one wristband paired to the logged-in user over Bluetooth, configures it, and turns its
 * step reports into stored hourly records and uploads. The private Status property drives a state
 * machine shared by every method. ConnectToBand starts a connection, deviceConnected writes the
 * time, and each dataSent callback writes the next block (user, LEDs, alarms) until the state is
 * CONNECTED. From then on the periodic timer pings the step characteristic, and dataReceived
 * parses each reply into _records. Disconnects move the state to RECONNECT1, and the timer or a
 * foreground message retries the connection.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public class BuddyBandService : Interfaces.IBuddyBand, Interfaces.IBluetoothDelegate
    {
        /// <summary>
        /// Id of the band the service is bound to; Guid.Empty means no band, and it is persisted
        /// under Settings_UUID whenever it changes.
        /// </summary>
        Guid                       _current_band = Guid.Empty;
        Model.Entities.BuddyBandData _settings = new Model.Entities.BuddyBandData();

        Interfaces.IBluetoothCore                   _bluetooth;
        Interfaces.IAuthenticationService           _authentication;
        SimpleTimer                             _timer;
        /// <summary>
        /// Backing store for Status; assign through the property so changes are logged and
        /// broadcast.
        /// </summary>
        Interfaces.BuddyBandStatus                  _status;
        /// <summary>
        /// Hourly step records for the current user, reloaded in the constructor and saved back
        /// after every accepted step packet.
        /// </summary>
        Model.Entities.BuddyBandDataRecords         _records;
        /// <summary>
        /// Hour stamp of the last step packet handled. It starts at 1970 so the first real packet
        /// never matches it and always triggers a follow-up read.
        /// </summary>
        DateTime                                _last_value;
        Interfaces.IBluetoothManager                _bluetooth_manager;
        Interfaces.IHealthDataService               _upload;
        Core.Interfaces.ILogger                     _logger;

        //---------------------------------------------------------------------------
        public BuddyBandService (Interfaces.IBluetoothManager bt, Interfaces.IAuthenticationService auth, Interfaces.IHealthDataService upload)
        {
            // Loads the stored settings and records, passing fresh objects as fallbacks, then
            // starts the poll timer and subscribes to user and foreground messages. ConnectUp runs
            // last, after every field it touches has been set.
            _logger = DependencyService.Get<Core.Interfaces.ILogger>();
            _upload = upload;
            _bluetooth = null;
            _bluetooth_manager = bt;
            _authentication = auth;
            _status = Interfaces.BuddyBandStatus.NOT_CONNECTED;
            _timer = new SimpleTimer();
            _current_band = Guid.Empty;

            // The service keeps the same _settings and _records objects after user-change
            // messages; only the band id is re-read by ConnectUp.
            _settings = _authentication.GetUserObject<Model.Entities.BuddyBandData>(BuddyBandConstants.Settings_Configuration, new Model.Entities.BuddyBandData());
            _records = _authentication.GetUserObject<Model.Entities.BuddyBandDataRecords>(BuddyBandConstants.Settings_DataRecords, new Model.Entities.BuddyBandDataRecords());
            _last_value = new DateTime(1970, 1, 1, 0, 0, 0);

            _timer.PeriodicTimer(TimeSpan.FromSeconds(BuddyBandConstants.POLL_INTERVAL), ()=>
                {
                    OnTimer();
                }    
            );

            MessagingCenter.Subscribe<Interfaces.IAuthenticationService>(this, Messages.UserContextChangedMessage, (s) =>
                {
                    ConnectUp();
                },
                null
            );

            MessagingCenter.Subscribe<Interfaces.IAuthenticationService>(this, Messages.UserSettingsChangedMessage, (s) =>
                {
                    ConnectUp();
                },
                null
            );

            MessagingCenter.Subscribe<Interfaces.IAuthenticationService>(this, Messages.AppWillEnterForeground, (s) =>
                {
                    OnEnterForeground();
                },
                null
            );

            ConnectUp();
        }

        //---------------------------------------------------------------------------
        private Interfaces.BuddyBandStatus Status
        {
            get {
                return _status;
            }
            set {
                // A change is logged and BuddyBandStatusChanged is sent only when the value really
                // differs, so setting the same state twice broadcasts nothing.
                if (_status != value) {
                    _logger.Log ("BuddyBand service status {0} -> {1}", Enum.GetName (typeof (Interfaces.BuddyBandStatus), _status), Enum.GetName (typeof (Interfaces.BuddyBandStatus), value));
                    _status = value;
                    MessagingCenter.Send<Interfaces.IBuddyBand>(this, Messages.BuddyBandStatusChanged);
                }
            }
        }

        //---------------------------------------------------------------------------
        private void ConnectUp()
        {
            // A logged-out user maps to Guid.Empty, which tears the connection down. Otherwise the
            // user's stored band id is used, or default(Guid), which also disconnects.
            if (! _authentication.IsLoggedin ()) {
                ConnectToBand (Guid.Empty);
            } else {
                ConnectToBand (_authentication.GetUserObject<Guid>(BuddyBandConstants.Settings_UUID, default(Guid)));
            }
        }

        //---------------------------------------------------------------------------
        public Guid GetCurrentBand()
        {
            return _current_band;
        }

        //---------------------------------------------------------------------------
        void startBluetooth()
        {
            // An open core is reset to idle and reused rather than reopened, so at most one core
            // is held, with this service as its delegate.
            if (_bluetooth != null) {
                _bluetooth.resetToIdle ();
            } else {
                _bluetooth = _bluetooth_manager.openBluetooth ("BuddyBand Service", this);
            }
        }

        //---------------------------------------------------------------------------
        void stopBluetooth()
        {
            // Nulling the field makes the next startBluetooth open a fresh core.
            if (_bluetooth != null) {
                _bluetooth.closeBluetooth ();
                _bluetooth = null;
            }
        }

        //---------------------------------------------------------------------------
        public void ConnectToBand(Interfaces.IBluetoothCore handle)
        {
            // Adopts a connection another component already holds. The band id comes from the
            // handle and is persisted. There is no same-band check here, unlike the Guid overload.
            // Setting CONNECTING lets deviceConnected start the setup writes.
            startBluetooth();

            _current_band = handle.getConnectedDevice ();
            Status = Interfaces.BuddyBandStatus.CONNECTING;
            _authentication.SetUserObject<Guid> (BuddyBandConstants.Settings_UUID, _current_band);

            _bluetooth.takeOverHandle (handle, true);
        }

        //---------------------------------------------------------------------------
        public void ConnectToBand(Guid band)
        {
            // Asking for the band already bound is a no-op, even while it is reconnecting, so
            // repeated user messages cause no churn. The new id is saved before connecting. For
            // example, passing Guid.Empty while a band is bound closes Bluetooth and sets
            // NOT_CONNECTED.
            if (_current_band.Equals (band)) {
                return;
            }
            _logger.Log("Doing bluetooth connect");
            _current_band = band;
            _authentication.SetUserObject<Guid>(BuddyBandConstants.Settings_UUID, _current_band);

            if (! _current_band.Equals (Guid.Empty)) {
                startBluetooth ();
                Status = Interfaces.BuddyBandStatus.CONNECTING;
                _bluetooth.connectDevice (_current_band, BuddyBandConstants.svc1, null);

            } else {                  
                stopBluetooth();
                Status = Interfaces.BuddyBandStatus.NOT_CONNECTED;
            }
        }

        //---------------------------------------------------------------------------
        public Interfaces.BuddyBandStatus GetStatus()
        {
            return Status;
        }

        //---------------------------------------------------------------------------
        public Model.Entities.BuddyBandData GetSettings()
        {
            // Callers receive a copy, so editing it has no effect until it is passed back to
            // SetSettings.
            return this._settings.Copy ();
        }

        //---------------------------------------------------------------------------
        public void SetSettings(Model.Entities.BuddyBandData new_settings)
        {
            // Equal settings change nothing. New ones are copied, persisted and announced. If the
            // band is already CONNECTED, the whole setup chain reruns from the time write so the
            // LEDs and alarms are sent again. During setup, later steps read _settings when they
            // run, so they pick up the new values.
            if (_settings.Equals (new_settings)) {
                return;
            }

            _settings = new_settings.Copy ();
            _authentication.SetUserObject<Model.Entities.BuddyBandData>(BuddyBandConstants.Settings_Configuration, _settings);
            MessagingCenter.Send<Interfaces.IBuddyBand>(this, Messages.BuddyBandStatusChanged);
            if (Status == Interfaces.BuddyBandStatus.CONNECTED) {
                Status = Interfaces.BuddyBandStatus.SETUP_TIME;
                SetupTime ();
            }
        }

        //---------------------------------------------------------------------------
        void SetupTime()
        {
            // Six bytes: year minus 2000, month, day, hour, minute, second, all in local time. The
            // write's dataSent callback advances the chain to SETUP_USER.
            byte[] _time = new byte [6];
            DateTime d = DateTime.Now;

            _time [0] = (byte)(d.Year - 2000); 
            _time [1] = (byte)d.Month; 
            _time [2] = (byte)d.Day; 
            _time [3] = (byte)d.Hour; 
            _time [4] = (byte)d.Minute; 
            _time [5] = (byte)d.Second;

            _bluetooth.writeCharacteristic (BuddyBandConstants.time_char, _time);
        }
        //---------------------------------------------------------------------------
        void SetupLeds()
        {
            // Twelve bytes in three groups of four: low colour in bytes 0-3, medium in 4-7, high
            // in 8-11. In each group the first byte is set for any colour but OFF, and one of the
            // next three is picked by colour. For example, medium GREEN sets bytes 4 and 6.
            byte[] _leds = new byte [12];

            for (var i = 0; i < 12; ++i) {
                _leds [i] = 0;
            }
            switch (_settings.HighColor) {
                case Model.Entities.BuddyBandColor.OFF:
                    break;
                case Model.Entities.BuddyBandColor.RED:
                    _leds [8] = 1; _leds [9] = 1;
                    break;
                case Model.Entities.BuddyBandColor.GREEN:
                    _leds [8] = 1; _leds [10] = 1;
                    break;
                case Model.Entities.BuddyBandColor.BLUE:
                    _leds [8] = 1; _leds [11] = 1;
                    break;
            }
            switch (_settings.MediumColor) {
                case Model.Entities.BuddyBandColor.OFF:
                    break;
                case Model.Entities.BuddyBandColor.RED:
                    _leds [4] = 1; _leds [5] = 1;
                    break;
                case Model.Entities.BuddyBandColor.GREEN:
                    _leds [4] = 1; _leds [6] = 1;
                    break;
                case Model.Entities.BuddyBandColor.BLUE:
                    _leds [4] = 1; _leds [7] = 1;
                    break;
            }
            switch (_settings.LowColor) {
                case Model.Entities.BuddyBandColor.OFF:
                    break;
                case Model.Entities.BuddyBandColor.RED:
                    _leds [0] = 1; _leds [1] = 1;
                    break;
                case Model.Entities.BuddyBandColor.GREEN:
                    _leds [0] = 1; _leds [2] = 1;
                    break;
                case Model.Entities.BuddyBandColor.BLUE:
                    _leds [0] = 1; _leds [3] = 1;
                    break;
            }

            _bluetooth.writeCharacteristic(BuddyBandConstants.leds_char, _leds);
        }

        //---------------------------------------------------------------------------
        void SetupUser()
        {
            // The byte array here is local; the _settings field is not touched in this method.
            byte[] _settings = new byte[6];

            Model.Entities.BasicSettings my_settings = _authentication.CurrentUserSettings;           
            int age = Convert.ToInt16(my_settings.age);        
            int weight = Convert.ToInt16(my_settings.weight);
            // Weight and age are clamped to the BuddyBandConstants limits before being narrowed to
            // single bytes.
            if (weight > BuddyBandConstants.MAX_WEIGHT)
            {
                weight = BuddyBandConstants.MAX_WEIGHT;
            }
            if (weight < BuddyBandConstants.MIN_WEIGHT)
              {
                weight = BuddyBandConstants.MIN_WEIGHT;
              }
            if (age > BuddyBandConstants.MAX_AGE)
              {
                age = BuddyBandConstants.MAX_AGE;
              }
            if (age < BuddyBandConstants.MIN_AGE)
              {
                age = BuddyBandConstants.MIN_AGE;
              }

            // The step target is sent little-endian in two bytes, so only its low 16 bits reach
            // the band. For example, 10000 = 0x2710 gives lsb 0x10 and msb 0x27.
            int steps = Convert.ToInt32(my_settings.step_target);
            int lsb = (steps >> 0) & 0xff;
            int msb = (steps >> 8) & 0xff;

            _settings[0] = (byte)System.Convert.ToUInt16(my_settings.height);
            _settings[1] = (byte)weight;
            // Byte 2 is 0 for male and 1 otherwise.
            _settings[2] = (byte)(my_settings.ismale ? 0 : 1);
            _settings[3] = (byte)age;
            _settings[4] = (byte)lsb;
            _settings[5] = (byte)msb;        
            _bluetooth.writeCharacteristic(BuddyBandConstants.user_char, _settings);
        }
        //---------------------------------------------------------------------------
        void SetupAlarms()
        {
            // Sixteen bytes: minute and hour pairs for three alarms, then ten zero bytes. Bit 0x80
            // of the minute byte marks the alarm as enabled. For example, an enabled alarm at 7:30
            // gives minute byte 30 | 0x80 = 158 and hour byte 7.
            byte[] _alarm = new byte [16];

            int alarm1_minute = _settings.Alarm1Time.Minutes;
            int alarm1_hour = _settings.Alarm1Time.Hours;

            int alarm2_minute = _settings.Alarm2Time.Minutes;
            int alarm2_hour = _settings.Alarm2Time.Hours;

            int alarm3_minute = _settings.Alarm3Time.Minutes;
            int alarm3_hour = _settings.Alarm3Time.Hours;

            if (_settings.Alarm1Enable) {
                alarm1_minute |= 0x80;
            }
            if (_settings.Alarm2Enable) {
                alarm2_minute |= 0x80;
            }
            if (_settings.Alarm3Enable) {
                alarm3_minute |= 0x80;
            }
            _alarm[0] = (byte) alarm1_minute;
            _alarm[1] = (byte) alarm1_hour;
            _alarm[2] = (byte) alarm2_minute;
            _alarm[3] = (byte) alarm2_hour;
            _alarm[4] = (byte) alarm3_minute;
            _alarm[5] = (byte) alarm3_hour;
            _alarm[6] = 0;
            _alarm[7] = 0;
            _alarm[8] = 0;
            _alarm[9] = 0;
            _alarm[10] = 0;
            _alarm[11] = 0;
            _alarm[12] = 0;
            _alarm[13] = 0;
            _alarm[14] = 0;
            _alarm[15] = 0;

            _bluetooth.writeCharacteristic(BuddyBandConstants.alarm_char, _alarm);
        }

        //---------------------------------------------------------------------------
        public void deviceDiscovered (Guid identifier, string name, Guid[] services, byte[] manufacturer, int rssi)
        {
        }

        //---------------------------------------------------------------------------
        public void discoveryFailed ()
        {
        }

        //---------------------------------------------------------------------------
        public void deviceConnected ()
        {
            // Only a pending connect starts setup, so a connect event in any other state leaves
            // the state machine alone.
            if (Status == Interfaces.BuddyBandStatus.CONNECTING) {
                Status = Interfaces.BuddyBandStatus.SETUP_TIME;
                SetupTime ();
            }
        }

        //---------------------------------------------------------------------------
        public void deviceNotConnected ()
        {
            // Unless the service is idle, a failed connect enters RECONNECT1, and OnTimer or
            // OnEnterForeground then retries.
            if (Status == Interfaces.BuddyBandStatus.NOT_CONNECTED) {
                return;            
            }
            Status = Interfaces.BuddyBandStatus.RECONNECT1;
        }

        //---------------------------------------------------------------------------
        public void deviceDisconnected ()
        {
            // Handled the same way as a failed connect: a drop outside NOT_CONNECTED starts the
            // reconnect wait.
            if (Status == Interfaces.BuddyBandStatus.NOT_CONNECTED) {
                return;
            }
            Status = Interfaces.BuddyBandStatus.RECONNECT1;
        }

        //---------------------------------------------------------------------------
        public void dataReceived (Guid characteristic, byte[] data)
        {
            // Only step characteristic replies are parsed; the band's other characteristics are
            // ignored here.
            if (! characteristic.Equals (BuddyBandConstants.step_char)) {
                return;
            }

            // The parser reads up to index 12, so packets shorter than 13 bytes are dropped.
            if (data == null || data.Length < 13) {
                _logger.Log("[BuddyBandData] Ignored data - packet too short");
                return;
            }

            // Byte 0 is the hour, bytes 1 and 2 are day and month counted from zero, and byte 3 is
            // the year offset from 2000.
            int year = (int)data [3] + 2000;
            int month = (int)data [2] + 1;
            int day = (int)data [1] + 1;
            int hour = (int)data [0] + 0;
            // The month checks come first, so DaysInMonth is reached only with a month from 1 to
            // 12 and cannot throw. Invalid stamps are logged and dropped.
            if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth (year, month) || hour < 0 || hour > 23) {
                _logger.Log("[BuddyBandData] Ignored data - invalid date");
                return;
            }
            // Both counts are little-endian: the daily total uses bytes 10-12 as 24 bits, and the
            // hourly count uses bytes 4-5. For example, bytes 4-5 of 0x10, 0x27 give 10000 steps.
            int total_steps = (int)data [10] + 256 * (int)data [11] + 65536 * (int)data [12];
            int hour_steps = (int)data [4] + 256 * (int)data [5];
            DateTime today = DateTime.Today;
            DateTime week_ago = today.Subtract(TimeSpan.FromDays (10));
            int hour_now = System.DateTime.Now.Hour;

            DateTime dt_day = new DateTime(year, month, day);
            DateTime dt_hour = new DateTime (year, month, day, hour, 0, 0);

            _logger.Log("-----------------\n[BuddyBandData] Received data: {0}-{1}-{2}:{3} hourly={4} daily={5} CURRENT cumulative={6}", year, month, day, hour, hour_steps, total_steps, _records.GetSteps(dt_day));
            _logger.Log("[BuddyBandData] [_records] Initial {0}", _records.ToString());
            // Packets dated more than ten days before today are not stored. The upload below still
            // runs, using whatever _records already holds for that day.
            if (DateTime.Compare(dt_day, week_ago) < 0) {                
                _logger.Log("[BuddyBandData] Ignored data - time out of range");
            } else {
                // The hourly count goes under its day and hour, old entries are cleaned, and the
                // records are saved back to user storage.
                _records.AddSteps(dt_day, hour, hour_steps);
                _logger.Log("[BuddyBandData] [_records] After AddSteps {0}", _records.ToString());
                _records.Clean();
                _logger.Log("[BuddyBandData] [_records] After Clean {0}", _records.ToString());
                _authentication.SetUserObject<Model.Entities.BuddyBandDataRecords>(BuddyBandConstants.Settings_DataRecords, _records);
                _logger.Log("[BuddyBandData] [_records] After _authentication {0}", _records.ToString());
            }
            _logger.Log("[BuddyBandData] {0}-{1}-{2}:{3} hourly={4} daily={5} NEW cumulative={6}\n-----------------", year, month, day, hour, hour_steps, total_steps, _records.GetSteps(dt_day));
            // The daily figure sent is read back from _records, not taken from the packet's own
            // total.
            _upload.RecordNewData(Interfaces.BackendDataTypes.STEPS, BuddyBandConstants.BuddyBandDeviceType, BuddyBandConstants.BuddyBand_Steps, _records.GetSteps (dt_day), dt_day, "steps");
            _upload.RecordNewRawData(Interfaces.BackendDataTypes.STEPS, BuddyBandConstants.BuddyBandDeviceType, System.Text.Encoding.UTF8.GetBytes(_records.GetStepsForUpload(dt_day)), dt_day);

            // When a reply carries an hour stamp different from the last one, another read of the
            // step characteristic is issued. A reply repeating the last hour ends the chain until
            // the next ping.
            if (_last_value.Equals (dt_hour)) {
                return;
            }
            _last_value = dt_hour;            
            _bluetooth.readCharacteristic (BuddyBandConstants.step_char);
        }

        //---------------------------------------------------------------------------
        public void dataSent (Guid characteristic)
        {
            // Each completed write advances setup one step: time, then user, then LEDs, then
            // alarms, then CONNECTED with an immediate step read. Write confirmations in any other
            // state are ignored.
            if (Status == Interfaces.BuddyBandStatus.SETUP_TIME) {
                Status = Interfaces.BuddyBandStatus.SETUP_USER;
                SetupUser (); 
            } else if (Status == Interfaces.BuddyBandStatus.SETUP_USER) {
                Status = Interfaces.BuddyBandStatus.SETUP_LEDS;
                SetupLeds(); 
            } else if (Status == Interfaces.BuddyBandStatus.SETUP_LEDS) {
                Status = Interfaces.BuddyBandStatus.SETUP_ALARM;            
                SetupAlarms();
            } else if (Status == Interfaces.BuddyBandStatus.SETUP_ALARM) {
                Status = Interfaces.BuddyBandStatus.CONNECTED;
                PingBuddyBand();
            }
        }

        //---------------------------------------------------------------------------
        public void OnEnterForeground()
        {
            // Returning to the foreground skips the remaining reconnect wait and retries at once.
            if (Status == Interfaces.BuddyBandStatus.RECONNECT1 || Status == Interfaces.BuddyBandStatus.RECONNECT2) {
                Status = Interfaces.BuddyBandStatus.CONNECTING;
                _bluetooth.connectDevice (_current_band, BuddyBandConstants.svc1, null);
            }
        }
        //---------------------------------------------------------------------------
        public void OnTimer()
        {
            // While CONNECTED, each tick polls steps. After a drop, the first tick moves
            // RECONNECT1 to RECONNECT2 and the next tick reconnects. The retry therefore comes one
            // to two POLL_INTERVAL periods after the disconnect.
            if (Status == Interfaces.BuddyBandStatus.CONNECTED) {
                PingBuddyBand ();
            } else if (Status == Interfaces.BuddyBandStatus.RECONNECT1) {
                Status = Interfaces.BuddyBandStatus.RECONNECT2;
            } else if (Status == Interfaces.BuddyBandStatus.RECONNECT2) {
                Status = Interfaces.BuddyBandStatus.CONNECTING;
                _bluetooth.connectDevice (_current_band, BuddyBandConstants.svc1, null);
            }
        }

        //---------------------------------------------------------------------------
        public void PingBuddyBand()
        {
            // The state check keeps pings from reading during setup or reconnect, even when called
            // directly.
            if (Status == Interfaces.BuddyBandStatus.CONNECTED) {                
                _bluetooth.readCharacteristic (BuddyBandConstants.step_char);
            }
        }
    }
}
