using System;
using System.Collections.Generic;

namespace SelviTro
{
    /// <summary>
    /// The state machine of one band-like Bluetooth device (the BuddyBand2 or a PuffClicker slot):
    /// it holds the device's settings, the wearer's vitals, what the band has told (version,
    /// battery, hardware id, raw data) and the stream position, and runs the States on one
    /// foreground lock. Subclasses say where the settings live and how records are named.
    /// </summary>
    public abstract class BuddyBand2LikeDevice : BluetoothStateMachine, IBuddyBand2
    {
        /// <summary>
        /// Start of the seconds count inside the records' Guids. The tree does not name the day;
        /// the Unix epoch is taken.
        /// </summary>
        public static readonly DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly object foreground_ = new object();
        private string source_;

        public DataModelBase DataModel { get; private set; }
        public EventBatcher Batcher { get; private set; }
        public BuddyBand2Settings Settings { get; private set; }
        public BuddyBand2Vitals Vitals { get; private set; }
        public BuddyBand2RawDataSet RawDataSet { get; set; }

        public int Version { get; set; }
        public int Battery { get; set; }
        /// <summary>
        /// The stream's 8-bit packet counter; -1 until the next packet gives the base.
        /// </summary>
        public int Sequence { get; set; }
        public DateTime TimeStamp { get; set; }
        public DateTime LastData { get; set; }
        public DateTime SleepMode { get; set; }

        public long UserId { get { return DataModel.GetUserId(DataModelBase.DEF_USER, false); } }
        public Guid Device { get { return Settings.BluetoothID; } }

        public States.IDLE State_IDLE;
        public States.WAITING State_WAITING;
        public States.CONNECTING State_CONNECTING;
        public States.CONNECTING_AUTHED State_CONNECTING_AUTHED;
        public States.CONNECTING_POWERED State_CONNECTING_POWERED;
        public States.CONNECTING_REAL State_CONNECTING_REAL;
        public States.CHECK_VERSION State_CHECK_VERSION;
        public States.ALIGN_STREAM State_ALIGN_STREAM;
        public States.FETCH_ID State_FETCH_ID;
        public States.SETUP_TIME State_SETUP_TIME;
        public States.SETUP_USER State_SETUP_USER;
        public States.SETUP_ALARM State_SETUP_ALARM;
        public States.SETUP_EXTRA1 State_SETUP_EXTRA1;
        public States.SETUP_SHAKER State_SETUP_SHAKER;
        public States.SYNCHRONISING State_SYNCHRONISING;
        public States.SYNCHRONISING2 State_SYNCHRONISING2;
        public States.SUMMARY State_SUMMARY;
        public States.TRACKING State_TRACKING;
        public States.RESETUP_TIME State_RESETUP_TIME;
        public States.RESETUP_USER State_RESETUP_USER;
        public States.RESETUP_ALARM State_RESETUP_ALARM;
        public States.RESETUP_EXTRA1 State_RESETUP_EXTRA1;
        public States.RESETUP_SHAKER State_RESETUP_SHAKER;

        public BuddyBand2LikeDevice(DataModelBase model, IThread thread, ILogger logger, IBluetoothManager bt, string name, bool lockout)
            : base(thread, logger, bt, name, null, lockout)
        {
            DataModel = model;
            Batcher = new EventBatcher(model);
            Settings = new BuddyBand2Settings();
            Sequence = -1;
            Version = -1;
            Battery = -1;
            TimeStamp = LastData = SleepMode = DateTime.MinValue;

            State_IDLE = new States.IDLE(this);
            State_WAITING = new States.WAITING(this);
            State_CONNECTING = new States.CONNECTING(this);
            State_CONNECTING_AUTHED = new States.CONNECTING_AUTHED(this);
            State_CONNECTING_POWERED = new States.CONNECTING_POWERED(this);
            State_CONNECTING_REAL = new States.CONNECTING_REAL(this);
            State_CHECK_VERSION = new States.CHECK_VERSION(this);
            State_ALIGN_STREAM = new States.ALIGN_STREAM(this);
            State_FETCH_ID = new States.FETCH_ID(this);
            State_SETUP_TIME = new States.SETUP_TIME(this);
            State_SETUP_USER = new States.SETUP_USER(this);
            State_SETUP_ALARM = new States.SETUP_ALARM(this);
            State_SETUP_EXTRA1 = new States.SETUP_EXTRA1(this);
            State_SETUP_SHAKER = new States.SETUP_SHAKER(this);
            State_SYNCHRONISING = new States.SYNCHRONISING(this);
            State_SYNCHRONISING2 = new States.SYNCHRONISING2(this);
            State_SUMMARY = new States.SUMMARY(this);
            State_TRACKING = new States.TRACKING(this);
            State_RESETUP_TIME = new States.RESETUP_TIME(this);
            State_RESETUP_USER = new States.RESETUP_USER(this);
            State_RESETUP_ALARM = new States.RESETUP_ALARM(this);
            State_RESETUP_EXTRA1 = new States.RESETUP_EXTRA1(this);
            State_RESETUP_SHAKER = new States.RESETUP_SHAKER(this);
        }

        // Where the settings live, how records are named, what the device records.
        public abstract BuddyBand2Settings GetCurrentSettings();
        public abstract void SetWorkingSettings(BuddyBand2Settings settings);
        public abstract void ClearCurrentDevice();
        public abstract void StatusChanged();
        public abstract string CalculateSourceName();
        public abstract Guid GetStepsGuid(DateTime timestamp);
        public abstract Guid GetSleepGuid(DateTime timestamp);
        public abstract Guid GetCustomEventGuid(DateTime timestamp, int subsecond);
        public abstract Guid GetHardwareEventGuid(DateTime timestamp, int subsecond);
        public abstract bool IsSleepEnabled();
        public abstract bool IsStepsEnabled();
        public abstract void SetLastSyncTime(DateTime timestamp);

        /// <summary>
        /// Before each connection: what the band told is forgotten until it tells it again.
        /// </summary>
        public virtual void Reset()
        {
            Sequence = -1;
            Version = -1;
            Battery = -1;
            TimeStamp = DateTime.MinValue;
        }

        public void ResetData()
        {
            TimeStamp = DateTime.MinValue;
            LastData = DateTime.MinValue;
            SleepMode = DateTime.MinValue;
        }

        public override void RunInForeground(Action a)
        {
            // Timer ticks, Bluetooth callbacks and the owner's calls come on different threads;
            // they run one at a time.
            lock (foreground_)
            {
                a();
            }
        }

        protected override void StateStarted(DeviceState state)
        {
            base.StateStarted(state);
            StatusChanged();
        }

        /// <summary>
        /// The band is in boot or pair mode: the device stops until its settings change.
        /// </summary>
        public override void Done()
        {
            State = State_IDLE;
            base.Done();
        }

        public void Init()
        {
            RunInForeground(() =>
            {
                LoadSettings();
                State = Device == Guid.Empty ? State_IDLE : State_CONNECTING;
            });
        }

        public void TearDown()
        {
            RunInForeground(() =>
            {
                Batcher.FlushAndSignal();
                Shutdown();
            });
        }

        /// <summary>
        /// Rereads the settings: another device is connected afresh, the same one is set up again
        /// by its current state.
        /// </summary>
        public void UpdateSettings()
        {
            RunInForeground(() =>
            {
                Guid old_device = Device;
                LoadSettings();
                if (Device != old_device || State == State_IDLE)
                {
                    State = Device == Guid.Empty ? State_IDLE : State_CONNECTING;
                    return;
                }
                BB2State s = State as BB2State;
                if (s != null)
                {
                    s.OnSettingsChanged();
                }
            });
        }

        public void UpdateSummary(ISet<string> trackers, ISet<string> sources)
        {
            RunInForeground(() =>
            {
                BB2State s = State as BB2State;
                if (s != null)
                {
                    s.OnSummaryChanged();
                }
            });
        }

        /// <summary>
        /// The Bluetooth link takes the lockout when it is opened, so a connected device goes back
        /// through WAITING to open it again.
        /// </summary>
        public void SetLockout(bool lockout)
        {
            RunInForeground(() =>
            {
                if (lockout_ == lockout)
                {
                    return;
                }
                lockout_ = lockout;
                if (State is BluetoothDeviceState)
                {
                    State = State_WAITING;
                }
            });
        }

        /// <summary>
        /// The settings now on the band are kept as the working settings.
        /// </summary>
        public void SettingsUpdated()
        {
            SetWorkingSettings(Settings);
        }

        public void SetLastSyncTime()
        {
            SetLastSyncTime(DateTime.UtcNow);
        }

        public string GetSource()
        {
            if (source_ == null)
            {
                source_ = CalculateSourceName();
            }
            return source_;
        }

        public void SetHardwareId(byte[] id)
        {
            Settings.HardwareID = id;
            source_ = null;
        }

        protected byte[] GetHardwareID()
        {
            return Settings.HardwareID;
        }

        private void LoadSettings()
        {
            Settings = GetCurrentSettings() ?? new BuddyBand2Settings();
            Vitals = new BuddyBand2Vitals(DataModel);
            source_ = null;
        }

        // IBuddyBand2

        public BuddyBand2Status GetStatus()
        {
            IState s = State as IState;
            BuddyBand2RawDataSet raw = RawDataSet;
            BuddyBand2RawCollectionState raw_state = raw == null ? BuddyBand2RawCollectionState.NOT_COLLECTING
                : raw.IsOpen() ? BuddyBand2RawCollectionState.COLLECTING : BuddyBand2RawCollectionState.COLLECTED;
            return new BuddyBand2Status(s != null ? s.PublicState : BuddyBand2PublicState.NOT_CONNECTED, Version, Battery, raw_state,
                raw != null ? raw.date_started : default(DateTime));
        }

        public void Reboot()
        {
            RunInForeground(() =>
            {
                BB2State s = State as BB2State;
                if (s != null)
                {
                    s.Reboot();
                }
            });
        }

        /// <summary>
        /// A finished raw collection is handed to the logger with the step count and comment, then
        /// dropped.
        /// </summary>
        public void FileRaw(int steps, string comment)
        {
            RunInForeground(() =>
            {
                if (RawDataSet != null && !RawDataSet.IsOpen())
                {
                    Logger.FileRaw(steps, RawDataSet, comment);
                    RawDataSet = null;
                    StatusChanged();
                }
            });
        }

        public void SendNotification(int ancs)
        {
            RunInForeground(() =>
            {
                BB2State s = State as BB2State;
                if (s != null)
                {
                    s.SendNotification(ancs);
                }
            });
        }
    }
}
