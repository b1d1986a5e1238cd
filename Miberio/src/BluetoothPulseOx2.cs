/*
 * Drives a Bluetooth pulse oximeter through check, scan, connect and measurement states, then
 * saves the averaged oxygen and pulse readings. BluetoothPulseOx2 owns one instance of each state
 * it builds and holds the current State. Each state reacts to Bluetooth callbacks, buttons and
 * timer ticks by assigning State to another. The usual path is Bluetooth check, Waiting
 * (scanning), Connecting, then Collecting, where notifications on read_char feed numeric readings
 * and waveform samples. A disconnect in any of these states lands in Failed, whose Next returns to
 * Waiting. Collecting also serves as the data source for PulseOx2Animation, and the view wraps the
 * machine and reports completion to its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Miberio;
using SelviTro;

using Xamarin.Forms;

namespace Miberio
{
    // Everythign but Generic Bluetooth is specific to PulseOx2

    public class PulseOx2Constants
    {
        /// <summary>
        /// Service and characteristic identifiers used to connect to the device and subscribe to
        /// it; svc1 below pairs them for connectDevice.
        /// </summary>
        public static Guid svc = "CDEACB80-5235-4C07-8846-93A37EE6B86D".AsGuid();
        public static Guid read_char = "CDEACB81-5235-4C07-8846-93A37EE6B86D".AsGuid();

        // PulseOx specific stuff
        public static int PulseOxDeviceType = 7;
        public static int PulseOxDataPos_SPO2 = 1;
        public static int PulseOxDataPos_Pulse = 2;
        public static int PulseOxDataPos_SPO2_MIN = 3;
        public static int PulseOxDataPos_SPO2_MAX = 4;
        public static int PulseOxDataPos_Pulse_MIN = 5;
        public static int PulseOxDataPos_Pulse_MAX = 6;

        /// <summary>
        /// Groups the service with the single characteristic the connection asks for; Waiting
        /// passes this descriptor to connectDevice.
        /// </summary>
        public static ServiceDescriptor svc1 = new ServiceDescriptor() { 
            Service = svc, 
            Characteristics = new Guid[] { read_char } 
        };
    }

    public class Ox2State_BluetoothCheck : BluetoothCheckStatusState<BluetoothPulseOx2>
    {
        public Ox2State_BluetoothCheck(BluetoothPulseOx2 model)
            : base(model, null)
        {
        }

        /// <summary>
        /// Goes straight to scanning once Bluetooth is running, so this path does not pass through
        /// the Setup instructions screen.
        /// </summary>
        public override void OnBluetoothRunning()
        {
            State = StateMachine.State_Waiting;
        }
    };

    public class BluetoothPulseOx2State : GenericBluetoothState<BluetoothPulseOx2>
    {
        public BluetoothPulseOx2State(BluetoothPulseOx2 model, string name)
            : base(model, name)
        {
        }

        /// <summary>
        /// Inherited by every concrete state below: a disconnect at any step, including
        /// mid-collection, runs the base handling first and then moves to Failed.
        /// </summary>
        public override void OnBluetoothDeviceDisconnected()
        {
            base.OnBluetoothDeviceDisconnected();
            State = StateMachine.State_Failed;
        }
    }

    public class PulseOx2State_Setup : BluetoothPulseOx2State
    {
        public PulseOx2State_Setup(BluetoothPulseOx2 model)
            : base(model, "Setup")
        {
            this.TopText = Vernacular.Catalog.GetString("Turn on the Pulse Oximeter", null);
            this.BottomText = Vernacular.Catalog.GetString("Place your finger in the Pulse Oximeter and press the button to switch it on. Once on tap next. If you have a different kind of device, tap Change", null);
            Button1Label = Vernacular.Catalog.GetString("Next", null);
            // Button 2 offers a way back to device selection through the machine's Change, which
            // forwards to the view.
            Button2Label = "Change";
            Image = "pulseox2_01.png";
        }

        public override void OnButton1()
        {
            State = StateMachine.State_Waiting;
        }

        public override void OnButton2()
        {
            StateMachine.Change();
        }
    };

    public class PulseOx2State_Waiting : BluetoothPulseOx2State
    {
        public PulseOx2State_Waiting(BluetoothPulseOx2 model)
            : base(model, "Waiting")
        {
            this.TopText = Vernacular.Catalog.GetString("Looking for your pulse oximeter", null);
            this.BottomText = Vernacular.Catalog.GetString("If the display is upside down, click the button on the Pulse Oximeter.", null);
            Image = "pulseox2_01.png";
        }

        public override void StateStarted()
        {
            base.StateStarted();
            // Replaces the longer constructor text each time the state starts, just before
            // scanning begins.
            BottomText = Vernacular.Catalog.GetString("If the display is upside down, click the button.", null);
            StateMachine.Bluetooth.startScanning();
        }

        public override void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services, Byte[] manufacturer, int rssi)
        {
            // Only the listed advertised names are accepted; any other device is ignored and
            // scanning carries on. A device with no name is ignored too.
            if (name == null || (!name.Contains("My Oximeter") && !name.StartsWith("A8 Pulse Oximeter 2")))
                return;
            // Requests a connection using the svc1 descriptor, then moves to Connecting to wait
            // for the outcome.
            StateMachine.Bluetooth.connectDevice(uuid, PulseOx2Constants.svc1, null, null);
            State = StateMachine.State_Connecting;
        }
    };

    public class PulseOx2State_Connecting : BluetoothPulseOx2State
    {
        public PulseOx2State_Connecting(BluetoothPulseOx2 model)
            : base(model, "Connecting")
        {
            this.TopText = Vernacular.Catalog.GetString("Connecting to your pulse oximeter", null);
            this.BottomText = Vernacular.Catalog.GetString("If the display is upside down, click the button.", null);
            Image = "pulseox2_01.png";

        }

        public override void OnBluetoothDeviceConnected()
        {
            base.OnBluetoothDeviceConnected();
            // Subscribes to read_char before entering Collecting, so its notifications arrive in
            // Collecting's OnBluetoothDataReceived.
            StateMachine.Bluetooth.startNotifying(PulseOx2Constants.read_char);
            State = StateMachine.State_Collecting;
        }

        public override void OnBluetoothDeviceNotConnected()
        {
            // A failed connection goes back to Waiting rather than to Failed; Waiting's
            // StateStarted then starts a new scan without a user tap.
            State = StateMachine.State_Waiting;
        }
    };

    /// <summary>
    /// Holds the latest reading, a ring buffer of waveform samples and the running totals for one
    /// timed measurement. It exposes them to PulseOx2Animation through PulseOx2AnimationSource.
    /// </summary>
    public class PulseOx2State_Collecting : BluetoothPulseOx2State, PulseOx2AnimationSource
    {
        public int getSpo2() { return _last_spo2; }
        public int getPulse() { return _last_pulse; }
        public float getPerf() { return _last_perf; }

        /// <summary>
        /// Offset 0 is the newest sample, and larger offsets go back in time; an offset at or
        /// beyond the number of samples received returns 0. With PlethBufferSize 1024 and 1030
        /// samples received, offset 0 reads slot (1030-0-1)%1024 = 5.
        /// </summary>
        public double getPleth(uint offset) {
            if (offset >= _pleth_count) {
                return 0;
            } else {
                return _pleth[(_pleth_count - offset - 1) % BluetoothPulseOx2.PlethBufferSize];
            }
        }

        /// <summary>
        /// Caps the count at the buffer size, because older samples have been overwritten; the
        /// drawing loop only asks for offsets below this value.
        /// </summary>
        public uint getPlethCount() {
            if (_pleth_count > BluetoothPulseOx2.PlethBufferSize) {
                return BluetoothPulseOx2.PlethBufferSize;
            } else {
                return _pleth_count;
            }
        }

        /// <summary>
        /// Ring buffer indexed by _pleth_count modulo its size; _pleth_count keeps growing past the
        /// size while writes wrap around.
        /// </summary>
        protected double[] _pleth = new double[BluetoothPulseOx2.PlethBufferSize];

        /// <summary>
        /// DateTime.MinValue here marks that no collection is running; ResetToStart sets it, and
        /// StartCollecting replaces it with the start time.
        /// </summary>
        DateTime _collection_start;
        double _data_count;
        double _data_min_spo2;
        double _data_min_pulse;
        double _data_max_spo2;
        double _data_max_pulse;
        double _data_total_spo2;
        double _data_total_pulse;

        protected int _last_pulse = 0;
        protected int _last_spo2 = 0;
        protected float _last_perf = 0;
        protected uint _pleth_count = 0;

        public PulseOx2State_Collecting(BluetoothPulseOx2 model)
            : base(model, "Collecting")
        {
            Content = new PulseOx2Animation(this);
        }

        public override void StateStarted()
        {
            base.StateStarted();
            // Clears the waveform count on each entry so an earlier session's trace is not drawn,
            // then puts the state into its waiting-to-start form.
            _pleth_count = 0;
            ResetToStart();
        }

        public void ResetToStart()
        {
            TopText = Vernacular.Catalog.GetString("Waiting to start the test", null);
            BottomText = Vernacular.Catalog.GetString("Look at the line, and get your finger seated comfortably so the pulse is nice and regular.  Click 'Start' to record your value.", null);
            Button2Label = null;
            Button1Label = Vernacular.Catalog.GetString("Start", null);

            // Zeroing the last reading makes the animation show "--" until the next reading
            // arrives.
            _last_spo2 = _last_pulse = 0;
            _collection_start = DateTime.MinValue;
            StopTimer();
        }

        public int SecondsToGo()
        {
            // Example: with TotalCollectionTime 15 and 4.7 seconds elapsed, 15 - 4.7 = 10.3, which
            // truncates to 10. The result reaches 0, then goes negative once time is up.
            var td = DateTime.Now - _collection_start;
            return (int)(BluetoothPulseOx2.TotalCollectionTime - td.TotalSeconds);
        }

        public void UpdateBottomLine()
        {
            // Skips the countdown while no collection is running, which leaves the instruction
            // text set by ResetToStart in place.
            if (_collection_start != DateTime.MinValue) {
                var togo = SecondsToGo();
                BottomText = String.Format(Vernacular.Catalog.GetPluralString("Keep Nice and Calm\n{0} second to go", "Keep Nice and Calm\n{0} seconds to go", togo, null),
                                 new object[] { togo });
            }
        }

        void RefreshAnimation()
        {
            ((PulseOx2Animation)Content).Invalidate();
        }

        public override void OnButton1()
        {
            StartCollecting();
        }

        public override void OnButton2()
        {
            StopTimer();
            Done();
        }

        public void StartCollecting()
        {
            TopText = Vernacular.Catalog.GetString("Collecting Data", null);
            _data_count = 0;
            // Min starts above any accepted reading and max starts at 0, so the first sample sets
            // both.
            _data_min_pulse = _data_min_spo2 = 10000;
            _data_max_pulse = _data_max_spo2 = 0;
            _data_total_pulse = _data_total_spo2 = 0;
            _collection_start = DateTime.Now;
            Button1Label = null;
            Button2Label = Vernacular.Catalog.GetString("Abandon Test", null);
            // The one-second timer only refreshes the countdown text. The measurement ends in
            // OnChunkReceived, when a reading arrives after the time is up.
            StartTimer(1);
            UpdateBottomLine();
            RefreshAnimation();
        }

        public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
        {
            int len = data.Length;
            // Four-byte packets with 01 in the low two bits of the first byte carry a reading.
            // Bytes 1 to 3 are SpO2, pulse and perfusion in tenths, so a perfusion byte of 25
            // gives 2.5.
            if (len == 4 && (data[0] & 0x03) == 0x01) {
                byte data_spo2 = data[1]; // reasonable range is 0 .. 100 (%)
                byte data_pulse = data[2]; // reasonable range 25 .. 250 (bpm)
                byte data_perf = data[3]; // 0.1 ... 20%
                int pulse = data_pulse;
                int spo2 = data_spo2;
                float perf = (float)data_perf;
                perf /= 10;
                // Any value outside the accepted ranges zeroes all three; for example, SpO2 30
                // with pulse 70 yields 0/0/0, which OnChunkReceived treats as a lost signal.
                if (spo2 < 35 || spo2 > 100 || pulse < 25 || pulse > 250) {
                    pulse = 0;
                    spo2 = 0;
                    perf = 0;
                }
                OnChunkReceived(pulse, spo2, perf);
                return;
            } else if(len > 0 && (data[0] & 0x03) == 0x00) {
                for (int i = 1; i < len; ++i) {
                    _pleth[_pleth_count % BluetoothPulseOx2.PlethBufferSize] = data[i] / 127.0;
                    _pleth_count++;
                }
                RefreshAnimation();
                return;
            }
        }

        public override void OnTimer()
        {
            UpdateBottomLine();
            // Calls StartTimer again after each tick, so the countdown keeps refreshing until
            // ResetToStart or Abandon stops it.
            StartTimer (1);
        }

        public void OnChunkReceived(int pulse, int spo2, float perf)
        {
            _last_spo2 = spo2;
            _last_pulse = pulse;
            _last_perf = perf;

            // Losing the signal mid-measurement throws away the partial run and returns to the
            // Start prompt.
            if (spo2 == 0 && _collection_start != DateTime.MinValue) {
                ResetToStart();
                return;
            }

            // Before Start is pressed, readings only update the display and are not counted.
            if (_collection_start == DateTime.MinValue) {
                RefreshAnimation();
                return;
            }

            // While time remains, each reading updates the count, the totals and the min/max
            // values.
            if (SecondsToGo() > 0) {
                // still collecting
                double dp = (double)pulse;
                double ds = (double)spo2;
                ++_data_count;
                if (dp < _data_min_pulse) _data_min_pulse = dp;
                if (dp > _data_max_pulse) _data_max_pulse = dp;
                if (ds < _data_min_spo2) _data_min_spo2 = ds;
                if (ds > _data_max_spo2) _data_max_spo2 = ds;
                _data_total_spo2 += ds;
                _data_total_pulse += dp;
                RefreshAnimation();
                return;
            } 
            // Fewer than 10 readings in the window counts as a failed run, which also keeps the
            // averages below from dividing by zero.
            if (_data_count < 10) {
                State = StateMachine.State_Failed;
                return;
            }
            // Example: 20 readings with an SpO2 total of 1940 save 97.0 as Oxygen.
            double average_spo2 = _data_total_spo2 / _data_count;
            double average_pulse = _data_total_pulse / _data_count;
            var now = DateTime.Now;
            string answer_key = "pulseox/jumper";
            // Stored under the same key and field names that the view hands to done_action_, with
            // a new Guid and now passed for both time arguments.
            StateMachine.DataModel.SetData (answer_key, Guid.NewGuid (), now, now, null, new Dictionary<string, object> {
                { "Oxygen", average_spo2 },
                { "Pulse", average_pulse },
            }, true);
            Done();
        }
    }

    public class PulseOx2State_Failed : BluetoothPulseOx2State
    {
        public PulseOx2State_Failed(BluetoothPulseOx2 model)
            : base(model, "Failed")
        {
            this.TopText = Vernacular.Catalog.GetString("Collection Failed", null);
            this.BottomText = Vernacular.Catalog.GetString("Collection failed.  Press Next to try again.", null);
            Button1Label = Vernacular.Catalog.GetString("Next", null);
            Image = "pulseox2_01.png";
        }

        public override void StateStarted()
        {
            base.StateStarted();
            // Returns the Bluetooth manager to idle on entry, so pressing Next starts Waiting's
            // scan from an idle link.
            StateMachine.Bluetooth.resetToIdle();
        }

        public override void OnButton1()
        {
            State = StateMachine.State_Waiting;
        }
    };

    public class BluetoothPulseOx2 : BluetoothStateMachine
    {
        public BluetoothPulseOx2State State_Setup;
        public BluetoothPulseOx2State State_Waiting;
        public BluetoothPulseOx2State State_Connecting;
        public BluetoothPulseOx2State State_WaitForPulse;
        public PulseOx2State_Collecting State_Collecting;
        public BluetoothPulseOx2State State_Paused;
        public BluetoothPulseOx2State State_Failed;
        public Ox2State_BluetoothCheck State_BluetoothCheck;

        // Total length of reading
        public static int TotalCollectionTime = 15;

        /// <summary>
        /// Capacity of the waveform ring buffer: 1024 samples, which is also the most that
        /// getPlethCount reports.
        /// </summary>
        public static uint PlethBufferSize = 0x400;

        public DataModel DataModel { get; private set; }

        public BluetoothPulseOx2(IStateMachineDelegate d)
            : base (CommonApp.CurrentCommonApp.getThreadService(), CommonApp.CurrentCommonApp.getLogger(), 
                CommonApp.CurrentCommonApp.getBluetoothManager(), "Pulse Ox 2", d, true)
        {
            DataModel = CommonApp.CurrentCommonApp.getDataModel();
            State_Setup = new PulseOx2State_Setup(this);
            State_Waiting = new PulseOx2State_Waiting(this);
            State_Connecting = new PulseOx2State_Connecting(this);
            State_Collecting = new PulseOx2State_Collecting(this);
            State_Failed = new PulseOx2State_Failed (this);
            State_BluetoothCheck = new Ox2State_BluetoothCheck(this);

            // The Bluetooth check is the first state; it moves to Waiting once Bluetooth is
            // running.
            State = State_BluetoothCheck;
        }

        public void Change()
        {
            BluetoothPulseOx2View v = GetDelegate() as BluetoothPulseOx2View;
            if (v != null)
                v.Change ();
        }

        public override void RunInForeground(System.Action a) {
            Device.BeginInvokeOnMainThread(a);
        }
    };

    public class BluetoothPulseOx2View : StateMachineView
    {
        BluetoothPulseOx2 state_machine_;

        System.Action<IList<string>, string> done_action_;
        System.Action choose_action_;

        public BluetoothPulseOx2View (System.Action<IList<string>, string> done_action, System.Action choose_again_action)
        {
            state_machine_ = new BluetoothPulseOx2(this);
            done_action_ = done_action;
            choose_action_ = choose_again_action;
            DefaultTitle = Vernacular.Catalog.GetString("Pulse Oximeter", null);
        }

        public void Change ()
        {
            // Shuts the machine down before handing control back for another device choice.
            state_machine_.Shutdown ();
            choose_action_ ();
        }

        public override void Done ()
        {
            state_machine_.Shutdown ();
            // These field names and this key match what Collecting writes through SetData.
            done_action_(new List<string> { "Oxygen", "Pulse" }, "pulseox/jumper");
        }

        protected override void OnRemoved ()
        {
            base.OnRemoved ();
            // Also shuts the machine down when the view is removed, which covers exits that bypass
            // Done and Change.
            state_machine_.Shutdown ();
        }
    }
}
