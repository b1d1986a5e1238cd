/*
 * Drives a Bluetooth blood pressure monitor through a chain of screen states, each created once by
 * BluetoothBloodPressureViewModel and reused. Pairing scans for the monitor's service, connects
 * and enables notifications. It then reads a password and saves it with the device UUID, sends a
 * time packet, answers a challenge, sends a second time packet and the Send22 packet, and counts a
 * disconnect as success. Reading reconnects to the saved UUID and repeats the challenge, time and
 * Send22 exchange. It then takes systolic, diastolic and pulse values from a data notification. A
 * disconnect after data leads to the results screen; a disconnect without data leads to the error
 * screen. The paired device is kept as JSON in Settings.
 */
using System;
using Miberio.Helpers;
using Miberio.Interfaces;
using Miberio.Core.Interfaces;
using Miberio.Core.ViewModels;
using static SelviTro.BluetoothExtensions;
using Newtonsoft.Json;

namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// Identifies the paired monitor: its Bluetooth UUID and the 32-bit password read during
    /// pairing. Both are persisted together as JSON.
    /// </summary>
    public class BloodPressureDevice
    {
        public BloodPressureDevice()
        {
        }

        public Guid UUID { get; set; }

        /// <summary>
        /// This value is XORed byte by byte with each challenge the monitor sends.
        /// </summary>
        public uint Password { get ; set ; }

        /// <summary>
        /// Null becomes string.Empty. The CurrentDevice setter stores that, so assigning null
        /// clears the saved device.
        /// </summary>
        public static string ToJSON(BloodPressureDevice device)
        {
            if (device == null)
                return string.Empty;
            return JsonConvert.SerializeObject(device);
        }

        /// <summary>
        /// Any exception during deserialization yields null, so an unreadable saved value is
        /// treated as no paired device and sends the user into pairing.
        /// </summary>
        public static  BloodPressureDevice FromJSON(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<BloodPressureDevice>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }


    /// <summary>
    /// Start screen for each run. The labels are chosen only once, when the view model builds this
    /// object. OnButton1 checks CurrentDevice again at press time, so the route still follows the
    /// current saved device.
    /// </summary>
    class BluetoothBloodPressureState_Setup : BluetoothBloodPressureState
    {
        public BluetoothBloodPressureState_Setup(BluetoothBloodPressureViewModel model) : base(model, "Setup")
        {
            TopText = "Prepare your monitor";
            Image = "bloodpressure_prepare.jpg";
            if (model.CurrentDevice==null)
            {
                Button1Label = "Next";
                Button1Style = "Next";
                BottomText = "Please switch your monitor off and on again, then press next";
            }
            else
            {
                BottomText = "Please switch your monitor off and on again, then press next.\nIf you want to use a different device than before, press Change.";
                Button1Label = "Next";
                Button1Style = "Next";
                Button2Label = "Change";
                Button2Style = "Back";
            }
        }

        /// <summary>
        /// The Bluetooth layer is reset to idle so a new pairing or reading begins without a
        /// leftover connection or scan.
        /// </summary>
        public override void StateStarted ()
        {
            Model.Bluetooth.resetToIdle ();
        }

        /// <summary>
        /// With no saved device the user must pair first. Otherwise the app skips straight to the
        /// reading steps.
        /// </summary>
        public override void OnButton1 ()
        {
            if (Model.CurrentDevice==null)
            {
                State = Model.State_Pair_WaitingForPress;
            }
            else
            {
                State = Model.State_Read_Strap;
            }
        }

        /// <summary>
        /// Re-pairing overwrites the saved device once Pair_Waiting reads the new password.
        /// </summary>
        public override void OnButton2 ()
        {
            State = Model.State_Pair_WaitingForPress;
        }
    }

    /// <summary>
    /// Scans until a device advertises the blood pressure service, then connects to it.
    /// </summary>
    class BluetoothBloodPressureState_Pair_WaitingForPress : BluetoothBloodPressureState
    {
        public BluetoothBloodPressureState_Pair_WaitingForPress(BluetoothBloodPressureViewModel model) : base(model, "Pair Wait for Device")
        {
            Image = "bloodpressure_setup.jpg";
            TopText = "Setting up your monitor";
            BottomText = "We need to identify your monitor.  Press and hold the pair button until the display shows as above.";
        }

        public override void StateStarted ()
        {
            base.StateStarted ();
            Model.Bluetooth.startScanning ();
        }

        /// <summary>
        /// Devices that don't advertise the blood pressure service are ignored and scanning goes
        /// on. The first matching device is connected using the svc1 service descriptor.
        /// </summary>
        public override void OnBluetoothDiscovered (Guid uuid, string Name, Guid[] services)
        {
            if (!services.CheckForService (BloodPressureContants.svc))
                return;
            Model.Bluetooth.connectDevice (uuid, BluetoothBloodPressureViewModel.svc1, null);
        }

        /// <summary>
        /// A failed connection restarts the scan, so the user can simply press the pair button
        /// again.
        /// </summary>
        public override void OnBluetoothDeviceNotConnected ()
        {
            base.OnBluetoothDeviceNotConnected ();
            Model.Bluetooth.startScanning ();
        }

        /// <summary>
        /// Notifications are enabled on three characteristics before the state changes, so the
        /// monitor's replies can arrive while Pair_Waiting is current.
        /// </summary>
        public override void OnBluetoothDeviceConnected ()
        {
            Model.Bluetooth.startNotifying (BloodPressureContants.read1_char);
            Model.Bluetooth.startNotifying (BloodPressureContants.read2_char);
            Model.Bluetooth.startNotifying (BloodPressureContants.write1_char);
            State = Model.State_Pair_Waiting;
        }
    }

    /// <summary>
    /// Waits for the monitor to send its password. It falls back to the scanning state on timeout
    /// or disconnect.
    /// </summary>
    class BluetoothBloodPressureState_Pair_Waiting : BluetoothBloodPressureState
    {
        public BluetoothBloodPressureState_Pair_Waiting(BluetoothBloodPressureViewModel model) : base(model, "Pair Waiting for Password")
        {
            TopText = "Setting up your monitor";
            BottomText = "Waiting for your monitor to communicate";
            Image = "bloodpressure_setup.jpg";
        }

        public override void StateStarted ()
        {
            base.StateStarted ();
            // If OnTimer fires before a password arrives, pairing starts over from scanning.
            StartTimer (5);
        }

        public override void OnTimer ()
        {
            State = Model.State_Pair_WaitingForPress;
        }

        public override void OnBluetoothDeviceDisconnected ()
        {
            State = Model.State_Pair_WaitingForPress;
        }

        /// <summary>
        /// The password is bytes 1 to 4, least significant first. Byte 0 is not used here. For
        /// example, bytes [_, 0x01, 0x02, 0x03, 0x04] give 0x04030201.
        /// </summary>
        public override void OnReadPassword (byte[] bytes)
        {
            uint t0 = (uint) bytes [1];
            uint t1 = (uint) bytes [2];
            uint t2 = (uint) bytes [3];
            uint t3 = (uint) bytes [4];
            uint pass = (t0 << 0) | (t1 << 8) | (t2 << 16) | (t3 << 24);
            // The device is saved at once, under the UUID of the connection in use, so the
            // challenge step and every later reading can load it from Settings.
            Model.CurrentDevice = new BloodPressureDevice () { UUID=Model.Bluetooth.getConnectedDevice (), Password = pass } ;
            // This counts whole seconds since 1 January 2000 in local time, cast to uint, and
            // sends them least significant byte first. For example, diff 0x1A2B3C4D goes out as
            // 0x4D, 0x3C, 0x2B, 0x1A.
            DateTime startDT = new DateTime (2000, 1, 1);
            DateTime nowDT = DateTime.Now;
            uint diff = (uint) (nowDT - startDT).TotalSeconds;
            byte[] packet = new byte [5];
            diff = diff;
            t0 = (diff >> 0) & 0xff;
            t1 = (diff >> 8) & 0xff;
            t2 = (diff >> 16) & 0xff;
            t3 = (diff >> 24) & 0xff;
            // Leading byte 33 is followed by the four time bytes.
            packet [0] = 33;
            packet [1] = (byte)t0;
            packet [2] = (byte)t1;
            packet [3] = (byte)t2;
            packet [4] = (byte)t3;
            Model.Bluetooth.writeCharacteristic (BloodPressureContants.write2_char, packet);
        }

        /// <summary>
        /// Any completed write advances the state. The characteristic argument is not checked.
        /// </summary>
        public override void OnBluetoothDataSent (Guid characteristic)
        {
            State = Model.State_Pair_Waiting1;
        }
    }

    /// <summary>
    /// Answers the monitor's challenge with the password saved in the previous step.
    /// </summary>
    class BluetoothBloodPressureState_Pair_Waiting1 : BluetoothBloodPressureState
    {
        public BluetoothBloodPressureState_Pair_Waiting1(BluetoothBloodPressureViewModel model) : base(model, "Pair Waiting for Challenge")
        {
            TopText = "Setting up your monitor";
            BottomText = "Waiting for your monitor to communicate";
            Image = "bloodpressure_setup.jpg";
        }

        public override void StateStarted ()
        {
            base.StateStarted ();
            StartTimer (5);
        }

        public override void OnTimer ()
        {
            State = Model.State_Pair_WaitingForPress;
        }

        public override void OnBluetoothDeviceDisconnected ()
        {
            State = Model.State_Pair_WaitingForPress;
        }

        /// <summary>
        /// Each password byte, lowest first, is XORed with challenge bytes 1 to 4. For example,
        /// password 0x04030201 with challenge bytes 0x10, 0x20, 0x30, 0x40 gives 0x11, 0x22, 0x33,
        /// 0x44, sent after leading byte 32.
        /// </summary>
        public override void OnReadChallenge (byte[] bytes)
        {
            uint pass = Model.CurrentDevice.Password;
            uint t0 = (pass >> 0) & 0xff;
            uint t1 = (pass >> 8) & 0xff;
            uint t2 = (pass >> 16) & 0xff;
            uint t3 = (pass >> 24) & 0xff;
            byte[] packet = new byte [5];
            packet [0] = 32 ;
            packet [1] = (byte) (t0 ^ bytes [1]);
            packet [2] = (byte) (t1 ^ bytes [2]);
            packet [3] = (byte) (t2 ^ bytes [3]);
            packet [4] = (byte) (t3 ^ bytes [4]);
            Model.Bluetooth.writeCharacteristic (BloodPressureContants.write2_char, packet);
        }

        public override void OnBluetoothDataSent (Guid characteristic)
        {
            State = Model.State_Pair_Waiting2;
        }
    }

    /// <summary>
    /// Sends the current time with leading byte 2 as soon as the state starts. It stays until the
    /// monitor disconnects.
    /// </summary>
    class BluetoothBloodPressureState_Pair_Waiting2 : BluetoothBloodPressureState
    {
        public BluetoothBloodPressureState_Pair_Waiting2(BluetoothBloodPressureViewModel model) : base(model, "Pair Setting Time")
        {
            TopText = "Setting up your monitor";
            BottomText = "Waiting for your monitor to communicate";
            Image = "bloodpressure_setup.jpg";
        }

        public override void StateStarted ()
        {
            DateTime startDT = new DateTime (2000, 1, 1);
            DateTime nowDT = DateTime.Now;
            uint diff = (uint) (nowDT - startDT).TotalSeconds;
            byte[] packet = new byte [5];
            diff = diff;
            uint t0 = (diff >> 0) & 0xff;
            uint t1 = (diff >> 8) & 0xff;
            uint t2 = (diff >> 16) & 0xff;
            uint t3 = (diff >> 24) & 0xff;
            packet [0] = 2 ;
            packet [1] = (byte)t0;
            packet [2] = (byte)t1;
            packet [3] = (byte)t2;
            packet [4] = (byte)t3;
            Model.Bluetooth.writeCharacteristic (BloodPressureContants.write2_char, packet);
        }

        /// <summary>
        /// A completed write is answered with the Send22 packet.
        /// </summary>
        public override void OnBluetoothDataSent (Guid characteristic)
        {
            Model.Send22 ();
        }

        /// <summary>
        /// In this state a disconnect counts as a finished pairing, not a failure. No timeout leads
        /// back to scanning.
        /// </summary>
        public override void OnBluetoothDeviceDisconnected ()
        {
            State = Model.State_Pair_Confirm;
        }
    }

    /// <summary>
    /// Next returns to Setup. Because a device is now saved, Setup's Next leads to the strap-on
    /// screen.
    /// </summary>
    class BluetoothBloodPressureState_Pair_Confirm : BluetoothBloodPressureState
    {
        public BluetoothBloodPressureState_Pair_Confirm(BluetoothBloodPressureViewModel model) : base(model, "Strap on Monitor")
            {
            TopText = "Monitor is ready";
            BottomText = "Your monitor has been setup and is ready to use. Press next to take a reading.";
            Button1Label = "Next";
            Button1Style = "Next";
            Image = "bloodpressure_ready.jpg";
            }

        public override void OnButton1 ()
        {
            State = Model.State_Setup;
        }
    }

    /// <summary>
    /// Only shows instructions. Next starts the connection attempt.
    /// </summary>
    class BluetoothBloodPressureState_Read_Strap : BluetoothBloodPressureState
    {
        public BluetoothBloodPressureState_Read_Strap(BluetoothBloodPressureViewModel model) : base(model, "Strap on Monitor")
            {
            TopText = "Strap on your monitor";
            BottomText = "Strap on the monitor as shown in the picture, then press next";
            Button1Label = "Next";
            Button1Style = "Next";
            Image = "bloodpressure_strapon.jpg";
            }

        public override void OnButton1 ()
        {
            State = Model.State_Read_Waiting;
        }
    }

    /// <summary>
    /// Connects straight to the saved UUID without scanning. It is reached only through Setup with
    /// a saved device, so CurrentDevice is not null here.
    /// </summary>
    class BluetoothBloodPressureState_Read_Waiting : BluetoothBloodPressureState
    {
        public BluetoothBloodPressureState_Read_Waiting(BluetoothBloodPressureViewModel model) : base(model, "Connect to monitor")
            {
            TopText = "Read your blood pressure";
            BottomText = "Press either of the reading buttons on the monitor";
            Image = "bloodpressure_read.jpg";
            }

        public override void StateStarted ()
        {
            base.StateStarted ();
            Model.Bluetooth.connectDevice (Model.CurrentDevice.UUID, BluetoothBloodPressureViewModel.svc1, null);
        }

        /// <summary>
        /// Enables the same notifications as pairing before moving on to the challenge exchange.
        /// </summary>
        public override void OnBluetoothDeviceConnected ()
        {
            Model.Bluetooth.startNotifying (BloodPressureContants.read1_char);
            Model.Bluetooth.startNotifying (BloodPressureContants.read2_char);
            Model.Bluetooth.startNotifying (BloodPressureContants.write1_char);
            State = Model.State_Read_Reading1;
        }
    }

    /// <summary>
    /// Answers the challenge with the saved password, using the same XOR scheme as pairing.
    /// </summary>
    class BluetoothBloodPressureState_Read_Reading1 : BluetoothBloodPressureState
    {
        public BluetoothBloodPressureState_Read_Reading1(BluetoothBloodPressureViewModel model) : base(model, "Wait for Challenge")
            {
            TopText = "Reading blood pressure";
            BottomText = string.Empty;
            IsBusy = true;
            Image = "bloodpressure_reading.jpg";
            }

        public override void OnReadChallenge (byte[] bytes)
        {
            uint pass = Model.CurrentDevice.Password;
            uint t0 = (pass >> 0) & 0xff;
            uint t1 = (pass >> 8) & 0xff;
            uint t2 = (pass >> 16) & 0xff;
            uint t3 = (pass >> 24) & 0xff;
            byte[] packet = new byte [5];
            packet [0] = 32 ;
            packet [1] = (byte) (t0 ^ bytes [1]);
            packet [2] = (byte) (t1 ^ bytes [2]);
            packet [3] = (byte) (t2 ^ bytes [3]);
            packet [4] = (byte) (t3 ^ bytes [4]);
            Model.Bluetooth.writeCharacteristic (BloodPressureContants.write2_char, packet);
        }

        public override void OnBluetoothDataSent (Guid characteristic)
        {
            State = Model.State_Read_Reading2;
        }
    }

    /// <summary>
    /// Sends the same leading-byte-2 time packet as Pair_Waiting2, at the moment the state starts.
    /// </summary>
    class BluetoothBloodPressureState_Read_Reading2 : BluetoothBloodPressureState
    {
        public BluetoothBloodPressureState_Read_Reading2(BluetoothBloodPressureViewModel model) : base(model, "Send Time")
            {
            TopText = "Reading blood pressure";
            BottomText = string.Empty;
            IsBusy = true;
            Image = "bloodpressure_reading.jpg";
            }

        public override void StateStarted ()
        {
            DateTime startDT = new DateTime (2000, 1, 1);
            DateTime nowDT = DateTime.Now;
            uint diff = (uint) (nowDT - startDT).TotalSeconds;
            byte[] packet = new byte [5];
            diff = diff;
            uint t0 = (diff >> 0) & 0xff;
            uint t1 = (diff >> 8) & 0xff;
            uint t2 = (diff >> 16) & 0xff;
            uint t3 = (diff >> 24) & 0xff;
            packet [0] = 2 ;
            packet [1] = (byte)t0;
            packet [2] = (byte)t1;
            packet [3] = (byte)t2;
            packet [4] = (byte)t3;
            Model.Bluetooth.writeCharacteristic (BloodPressureContants.write2_char, packet);
        }

        public override void OnBluetoothDataSent (Guid characteristic)
        {
            State = Model.State_Read_Reading3;
        }
    }

    /// <summary>
    /// Sends the Send22 packet, then waits for the measurement once that write completes.
    /// </summary>
    class BluetoothBloodPressureState_Read_Reading3 : BluetoothBloodPressureState
    {
        public BluetoothBloodPressureState_Read_Reading3(BluetoothBloodPressureViewModel model) : base(model, "Send Disconnect")
        {
            TopText = "Reading blood pressure";
            BottomText = string.Empty;
            IsBusy = true;
            Image = "bloodpressure_reading.jpg";
        }

        public override void StateStarted ()
        {
            Model.Send22 ();
        }

        public override void OnBluetoothDataSent (Guid characteristic)
        {
            State = Model.State_Read_Reading4;
        }
    }

    /// <summary>
    /// Waits for the measurement notification. The outcome is decided only when the monitor
    /// disconnects.
    /// </summary>
    class BluetoothBloodPressureState_Read_Reading4 : BluetoothBloodPressureState
    {
        bool _have_reading;
        public BluetoothBloodPressureState_Read_Reading4(BluetoothBloodPressureViewModel model) : base(model, "Wait for Reading")
        {
            TopText = "Reading blood pressure";
            BottomText = string.Empty;
            IsBusy = true;
            Image = "bloodpressure_reading.jpg";
        }

        /// <summary>
        /// The flag is cleared on each entry because this state object is reused across readings.
        /// </summary>
        public override void StateStarted ()
        {
            base.StateStarted ();
            _have_reading = false;
        }

        /// <summary>
        /// Systolic is byte 1, diastolic byte 3 and pulse byte 11, each a single byte (0 to 255).
        /// The recorded date is DateTime.Today, which is midnight of the current day, not a time
        /// taken from the packet.
        /// </summary>
        public override void OnReadData (byte[] bytes)
        {
            uint t0 = (uint) bytes [7];
            uint t1 = (uint) bytes [8];
            uint t2 = (uint) bytes [9];
            uint t3 = (uint) bytes [10];
            uint time = (t0 << 0) | (t1 << 8) | (t2 << 16) | (t3 << 24);
            time = time;
            double systolic = (double) bytes [1];
            double diastolic = (double) bytes [3];
            double pulse = (double) bytes [11];
            var now = DateTime.Today;
            // Both pressures are recorded under BLOODPRESSURE with their own data positions. Pulse
            // is recorded under PULSEOX with the pulse device type.
            Model.HealthData.RecordNewData(BackendDataTypes.BLOODPRESSURE, BloodPressureContants.BloodPressureDeviceType, BloodPressureContants.BloodPressureDataPos_Systolic, systolic, now, "mmHg");
            Model.HealthData.RecordNewData(BackendDataTypes.BLOODPRESSURE, BloodPressureContants.BloodPressureDeviceType, BloodPressureContants.BloodPressureDataPos_Diastolic, diastolic, now, "mmHg");
            Model.HealthData.RecordNewData(BackendDataTypes.PULSEOX, BloodPressureContants.PulseDeviceType, BloodPressureContants.PulseDataPos_Pulse, pulse, now, "bpm");
            // The results screen is filled before the state changes, so the values are in place
            // when Done starts. The unit flag passes the inverse of the user's ismetric setting.
            Model.State_Done.Setup (new string[]{"Systolic", "Diastolic", "Pulse"}, new object[]{systolic, diastolic, pulse}, new string[]{string.Empty, string.Empty, "bpm"}, new int[]{0, 0, 0}, new string[]{"Blood pressure", "Blood pressure", "Pulse rate"}, new string[]{"bloodpressure_resulticon", "bloodpressure_resulticon", "bloodpressure_pulseicon"}, !Model.Authentication.CurrentUserSettings.ismetric, Model.Authentication.CurrentUserSettings.height_units, Model.Authentication.CurrentUserSettings.weight_units);
            _have_reading = true;
        }

        /// <summary>
        /// A disconnect with no data notification before it is reported as a failure.
        /// </summary>
        public override void OnBluetoothDeviceDisconnected ()
        {
            if (_have_reading)
            {
                State = Model.State_Done;
            }
            else
            {
                State = Model.State_Failed;
            }
        }
    }

    /// <summary>
    /// Next returns to Setup, which resets Bluetooth and restarts the flow.
    /// </summary>
    class BluetoothBloodPressureState_Failed : BluetoothBloodPressureState
    {
        public BluetoothBloodPressureState_Failed(BluetoothBloodPressureViewModel model) : base(model, "Failed")
        {
            TopText = "There was an error.";
            BottomText = "Press next to try again.";
            Button1Label = "Next";
            Button1Style = "Next";
            Image = "bloodpressure_ready.jpg";
        }

        public override void OnButton1 ()
        {
            State = Model.State_Setup;
        }
    }

    /// <summary>
    /// Results screen. Its rows are supplied by Read_Reading4 through Setup.
    /// </summary>
    class BluetoothBloodPressureState_Done : ResultsState
    {
        public BluetoothBloodPressureState_Done(BluetoothBloodPressureViewModel model) : base(model, "Done")
        {
        }
    }

    /// <summary>
    /// The device type and data position numbers are passed to RecordNewData to label stored
    /// values. The Guids are built from short ids through AsGuid.
    /// </summary>
    public class BloodPressureContants
    {
        public BloodPressureContants ()
        {
        }

        public static int BloodPressureDeviceType = 10;
        public static int BloodPressureDataPos_Systolic = 5;
        public static int BloodPressureDataPos_Diastolic = 6;
        public static int PulseDeviceType = 7;
        public static int PulseDataPos_Pulse = 2;

        public static Guid svc = SelviTro.BluetoothExtensions.AsGuid ("7809");
        public static Guid read1_char = SelviTro.BluetoothExtensions.AsGuid ("8A82");
        public static Guid read2_char = SelviTro.BluetoothExtensions.AsGuid ("8a91");
        public static Guid read3_char = SelviTro.BluetoothExtensions.AsGuid ("8a90");
        public static Guid write1_char = SelviTro.BluetoothExtensions.AsGuid ("8a92");
        public static Guid write2_char = SelviTro.BluetoothExtensions.AsGuid ("8a81");
    }

    /// <summary>
    /// Builds every state once and starts at Setup. The saved device lives in Settings, not in this
    /// object.
    /// </summary>
    public class BluetoothBloodPressureViewModel : BluetoothForegroundViewModel
    {
        public BluetoothBloodPressureState State_Setup;
        public BluetoothBloodPressureState State_Pair_WaitingForPress;
        public BluetoothBloodPressureState State_Pair_Waiting;
        public BluetoothBloodPressureState State_Pair_Waiting1;
        public BluetoothBloodPressureState State_Pair_Waiting2;
        public BluetoothBloodPressureState State_Pair_Confirm;
        public BluetoothBloodPressureState State_Read_Strap;
        public BluetoothBloodPressureState State_Read_Waiting;
        public BluetoothBloodPressureState State_Read_Reading1;
        public BluetoothBloodPressureState State_Read_Reading2;
        public BluetoothBloodPressureState State_Read_Reading3;
        public BluetoothBloodPressureState State_Read_Reading4;
        public BluetoothBloodPressureState State_Failed;
        public ResultsState State_Done;

        public BluetoothBloodPressureViewModel (IBluetoothManager bt, INavigator nav, IAuthenticationService auth, IHealthDataService upload) : base(bt, nav, auth, upload, "Blood Pressure")
        {
            State_Setup = new BluetoothBloodPressureState_Setup (this);
            State_Pair_WaitingForPress = new BluetoothBloodPressureState_Pair_WaitingForPress (this);
            State_Pair_Waiting = new BluetoothBloodPressureState_Pair_Waiting (this);
            State_Pair_Waiting1 = new BluetoothBloodPressureState_Pair_Waiting1 (this);
            State_Pair_Waiting2 = new BluetoothBloodPressureState_Pair_Waiting2 (this);
            State_Pair_Confirm = new BluetoothBloodPressureState_Pair_Confirm (this);
            State_Read_Strap = new BluetoothBloodPressureState_Read_Strap (this);
            State_Read_Waiting = new BluetoothBloodPressureState_Read_Waiting (this);
            State_Read_Reading1 = new BluetoothBloodPressureState_Read_Reading1 (this);
            State_Read_Reading2 = new BluetoothBloodPressureState_Read_Reading2 (this);
            State_Read_Reading3 = new BluetoothBloodPressureState_Read_Reading3 (this);
            State_Read_Reading4 = new BluetoothBloodPressureState_Read_Reading4 (this);
            State_Failed = new BluetoothBloodPressureState_Failed (this);
            State_Done = new BluetoothBloodPressureState_Done (this);
            // CurrentState is assigned last, after every state exists. That runs Setup's
            // StateStarted and resets Bluetooth.
            CurrentState = State_Setup;
            HelpKey = "help_bpmonitor";
        }

        #region Properties

        /// <summary>
        /// No copy is cached. Every read deserializes the Settings value again, and every write
        /// replaces it.
        /// </summary>
        public BloodPressureDevice CurrentDevice {
            get
            {
                return BloodPressureDevice.FromJSON (Settings.BloodPressureDevice);
            }

            set
            {
                Settings.BloodPressureDevice = BloodPressureDevice.ToJSON (value);
            }
        }

        #endregion

        /// <summary>
        /// Five bytes: 34 first, and the rest left at zero from array initialization.
        /// </summary>
        public void Send22()
        {
            byte[] packet = new byte [5];
            packet [0] = 34;
            Bluetooth.writeCharacteristic(BloodPressureContants.write2_char, packet);
        }

        /// <summary>
        /// The service and five characteristics passed to connectDevice in both the pairing and the
        /// reading flows.
        /// </summary>
        public static ServiceDescriptor svc1 = new ServiceDescriptor{ Service = BloodPressureContants.svc, Characteristics = new Guid[]{ BloodPressureContants.read1_char, BloodPressureContants.read2_char, BloodPressureContants.read3_char, BloodPressureContants.write1_char, BloodPressureContants.write2_char } };
    }
}
