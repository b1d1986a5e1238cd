/*
 * Drives a Bluetooth pulse oximeter through a chain of states that check Bluetooth, prompt the
 * user, scan, connect, collect readings and report failure. One BluetoothPulseOx3 machine owns all
 * the states, and each state reaches it through StateMachine. The collecting state rebuilds frames
 * from notification fragments and pulls SpO2, pulse, perfusion and waveform bytes from them. It
 * feeds those to a PulseOx3Animation and averages the readings over a timed run that the user
 * starts. The averages go into the shared DataModel under the "pulseox/biolight" source, and
 * BluetoothPulseOx3View owns the machine and shuts it down whenever control leaves it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Vernacular;
using SelviTro;
using System.Dynamic;

using Xamarin.Forms;
using NGraphics;
using XColor = Xamarin.Forms.Color;


namespace Miberio
{
    /// <summary>
    /// Entry state: waits for the Bluetooth stack to be running, then moves to Setup.
    /// </summary>
    public class Ox3State_BluetoothCheck : BluetoothCheckStatusState<BluetoothPulseOx3>
    {
        override public void OnBluetoothRunning()
        {
            State = StateMachine.State_Setup;
        }

        public Ox3State_BluetoothCheck(BluetoothPulseOx3 model) : base(model)
        {
        }
    }

    /// <summary>
    /// Common base for the device states; any disconnection, after base handling, sends the machine
    /// to Failed.
    /// </summary>
    public class BluetoothPulseOx3State : GenericBluetoothState<BluetoothPulseOx3>
    {
        override public void OnBluetoothDeviceDisconnected()
        {
            base.OnBluetoothDeviceDisconnected();
            State = StateMachine.State_Failed;
        }

        public BluetoothPulseOx3State(BluetoothPulseOx3 model, string name) : base(model,name)
        {
            
        }
    }



    /// <summary>
    /// Instruction screen: Next goes to Waiting to start scanning, and Change hands control back so
    /// another device type can be chosen.
    /// </summary>
    public class PulseOx3State_Setup : BluetoothPulseOx3State
    {
        override public void OnButton2()
        {
            State = StateMachine.State_Waiting;
        }

        override public void OnButton1()
        {
            // Goes through the machine to the view, which shuts the machine down before running
            // its choose action.
            StateMachine.Change();
        }
        public PulseOx3State_Setup(BluetoothPulseOx3 model) : base(model, "Setup")
        {
            TopText = Catalog.GetString("Turn on the Pulse Oximeter3");
            BottomText = Catalog.GetString("Place your finger in the Pulse Oximeter and press the button to switch it on. Once on tap Next. If you have a different kind of device, tap Change");
            Button2Label = Catalog.GetString("Next");
            Button1Label = Catalog.GetString("Change");
            Image = "pulseox3_01.png";
        }
    }

    /// <summary>
    /// Scans for the device and connects to the first advertisement whose name matches exactly.
    /// </summary>
    public class PulseOx3State_Waiting : BluetoothPulseOx3State
    {
        override public void StateStarted()
        {
            base.StateStarted();

            BottomText = Catalog.GetString("If the display is upside down, click the button.");
            // Scanning restarts each time this state is entered, including returns from Connecting
            // and Failed.
            StateMachine.Bluetooth.startScanning();
        }



        override public void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
        {
            if (name != null && name == "BLT_M70C")
            {
                // Connects with svc1 so that read_char is available for notifications once
                // Connecting sees the device connected.
                StateMachine.Bluetooth.connectDevice(uuid, PulseOx3Constants.svc1);
                State = StateMachine.State_Connecting;
            }
        }

        public PulseOx3State_Waiting(BluetoothPulseOx3 model) : base(model, "Waiting")
        {
            TopText = Catalog.GetString("Looking for your pulse oximeter");
            BottomText = Catalog.GetString("If the display is upside down, click the button on the Pulse Oximeter.");
            Image = "pulseox3_01.png";
        }
    }

    /// <summary>
    /// On success it subscribes to read_char and moves to Collecting; a failed connect goes back to
    /// Waiting to scan again.
    /// </summary>
    public class PulseOx3State_Connecting : BluetoothPulseOx3State
    {
        override public void OnBluetoothDeviceConnected()
        {
            base.OnBluetoothDeviceConnected();
            // Notifications are enabled before Collecting starts, since every reading arrives
            // through OnBluetoothDataReceived.
            StateMachine.Bluetooth.startNotifying(PulseOx3Constants.read_char);
            State = StateMachine.State_Collecting;
        }


        override public void OnBluetoothDeviceNotConnected()
        {
            State = StateMachine.State_Waiting;
        }

        public PulseOx3State_Connecting(BluetoothPulseOx3 model) : base(model, "Connecting")
        {
            TopText = Catalog.GetString("Connecting to your pulse oximeter");
            BottomText = Catalog.GetString("If the display is upside down, click the button.");
            Image = "pulseox3_01.png";
        }
    }

    /// <summary>
    /// Shows live readings and, after the user taps Start, gathers readings for TotalCollectionTime
    /// seconds before saving their averages.
    /// </summary>
    public class PulseOx3State_Collecting : BluetoothPulseOx3State
    {
        /// <summary>
        /// Equals DateTime.MinValue whenever no timed run is in progress; every collecting check
        /// keys off that value.
        /// </summary>
        DateTime _collection_start;

        /// <summary>
        /// Count, extremes and sums for the current run, reset by StartCollecting.
        /// </summary>
        double _data_count;
        double _data_min_spo2, _data_min_pulse;
        double _data_max_spo2, _data_max_pulse;
        double _data_total_spo2, _data_total_pulse;

        /// <summary>
        /// _buffer holds the payload of the frame being rebuilt and _bytes_to_go the payload bytes
        /// still missing; zero means the next notification must begin a new frame.
        /// </summary>
        byte[] _buffer;
        int _bytes_to_go;



        override public void StateEnded()
        {
            base.StateEnded();
            (Content as PulseOx3Animation).stopAnimation();

        }

        override public void StateStarted()
        {
            base.StateStarted();

            // Drops any half-built frame so a new session never appends to bytes from an earlier
            // one.
            _buffer = null;
            _bytes_to_go = 0;
            ResetToStart();
            (Content as PulseOx3Animation).startAnimation();
        }


        /// <summary>
        /// Returns to the idle pre-Start screen; also used to restart when the reading is lost
        /// during a run.
        /// </summary>
        public void ResetToStart()
        {
            TopText = Catalog.GetString("Waiting to start the test");
            BottomText = Catalog.GetString("Look at the line, and get your finger seated comfortably so the pulse is nice and regular.  Click 'Start' to record your value.");
            Button1Label = null;
            Button2Label = Catalog.GetString("Start");
            (Content as PulseOx3Animation).startAnimation();

            _collection_start = DateTime.MinValue;
            // Stops the countdown timer so OnTimer no longer refreshes the text.
            StopTimer();
        }


        /// <summary>
        /// Remaining seconds, truncated toward zero by the int cast: with 15 s total and 3.4 s
        /// elapsed, 11.6 gives 11. From 14 s elapsed onward it gives 0 or less, which
        /// OnChunkReceived treats as the end of the run.
        /// </summary>
        public int SecondsToGo()
        {
            var elapsed = DateTime.Now - _collection_start;
            return (int)(BluetoothPulseOx3.TotalCollectionTime - elapsed.TotalSeconds);
        }


        /// <summary>
        /// The countdown shows only while a run is active; Catalog picks the plural form from n.
        /// </summary>
        public void UpdateBottomLine()
        {
            if (_collection_start != DateTime.MinValue)
            {
                int n = SecondsToGo();

                string s = string.Format(
                    Catalog.GetPluralString(
                        "Keep Nice and Calm\n{0} second to go",
                        "Keep Nice and Calm\n{0} seconds to go",
                        n), n);
                BottomText = s;
            }
        }

        override public void OnButton2()
        {
            StartCollecting();
        }

        override public void OnButton1()
        {
            StopTimer();
            Done();
        }

        /// <summary>
        /// Min starts far above any reading and max at zero, so the first reading replaces both.
        /// </summary>
        public void StartCollecting()
        {
            TopText = Catalog.GetString("Collecting Data");
            _data_count = 0;
            _data_min_pulse = _data_min_spo2 = 10000;
            _data_max_pulse = _data_max_spo2 = 000;
            _data_total_pulse = _data_total_spo2 = 0;
            _collection_start = DateTime.Now;
            Button2Label = null;
            Button1Label = Catalog.GetString("Abandon Test");
            // Starts the one-second countdown that OnTimer keeps requesting.
            StartTimer(1);
            // Writes the countdown at once instead of waiting a second for the first tick.
            UpdateBottomLine();
        }

        /// <summary>
        /// A frame begins with 0xAA and a length byte giving the payload size, and the payload may
        /// span several notifications. Example: with data[1] = 50 and 20-byte notifications, the
        /// first copies 18 bytes and leaves 32. The second copies 20 at offset 18 and leaves 12,
        /// and a 12-byte notification completes the frame.
        /// </summary>
        override public void OnBluetoothDataReceived(Guid characteristic, byte[] data)
        {
            dumpMessage (data, "received data");

            if (data == null || data.Length == 0)
            {
                //
                // Sometimes we get a zero length packet on iOS.  Ignore.
                //
                return;
            }

            if (_bytes_to_go == 0)
            {
                // We haven't received the start of a packet.
                if (data[0] != 0xAA || data.Length < 2)
                {
                    // With no frame pending, a fragment that lacks the marker is dropped.
                    Log("Bogus first packet");
                    return;
                }

                // data[1] counts payload bytes only; a zero length, or a first fragment carrying
                // more than that length, is rejected.
                int packet_length = data[1];
                if (packet_length == 0 || data.Length - 2 > packet_length)
                {
                    Log("Packet too large");
                    _bytes_to_go = 0;
                    return;
                }

                // The two header bytes are skipped, so only payload goes into _buffer.
                _bytes_to_go = packet_length;
                _buffer = new byte[_bytes_to_go];
                Array.Copy(data, 2, _buffer, 0, data.Length - 2);
                _bytes_to_go -= (data.Length - 2);
            }
            else
            {
                // We are waiting for more bytes.
                if (data.Length > _bytes_to_go)
                {
                    // A continuation longer than what is missing discards the whole partial frame,
                    // and the next notification must start a fresh one.
                    Log("Packet too large");
                    _bytes_to_go = 0;
                    return;
                }

                // Appends at _buffer.Length - _bytes_to_go, the first slot still empty.
                Array.Copy(data, 0, _buffer, _buffer.Length - _bytes_to_go, data.Length);
                _bytes_to_go -= data.Length;
            }

            // Still waiting for more payload.
            if (_bytes_to_go > 0)
                return;

            Log("Complete Packet type: {0:X2}", _buffer[0]);

            // Only frames whose first payload byte is 0x41 are handled; other types are logged and
            // ignored.
            if (_buffer[0] != 0x41)
            {
                return;
            }

            if (_buffer.Length < 46)
            {
                Log("SpO2 Packet too short");
                return;
            }

            // prest counts bytes past the first 46; the loop below reads that many waveform
            // samples.
            int prest = _buffer.Length - 46;

            // A nonzero status byte marks the reading as unusable, so zeros are passed on. That
            // shows "--" and, during a run, restarts it.
            if (_buffer[2] != 0)
            {
                // bit 0: no finger detected in the device
                // bit 1: pulse and spo2 values decreased noticeably
                // bit 2: The pulse oximeter has been in spo2 search status for more than 30 seconds;
                // bit 3: Pulsation was detected after in search status
                // bit 4: The pulse oximeter detected defective sensor
                // bit 5: The pulse oximeter is in spo2 search status
                bool any = (_buffer[2] & (1 << 0)) != 0;
                bool decreased = (_buffer[2] & (1 << 1)) != 0;
                bool too_long = (_buffer[2] & (1 << 2)) != 0;
                bool seen_pulsation = (_buffer[2] & (1 << 3)) != 0;
                bool is_error = (_buffer[2] & (1 << 4)) != 0;
                bool is_search = (_buffer[2] & (1 << 5)) != 0;
                Log("Status: disconnected:{0} decreased_spo2:{1} search_too_long:{2} pulsation_detected:{3} probe_error:{4} searching:{5}"
                    , any, decreased, too_long, seen_pulsation, is_error, is_search);
                OnChunkReceived(0, 0, 0, null);
            }
            else
            {
                // Fixed payload offsets: pulse at 35, SpO2 at 34 and perfusion at 33 in tenths, so
                // 23 becomes 2.3.
                int pulse = _buffer[35];
                int spo2 = _buffer[34];
                double perf = _buffer[33] / 10.0;
                // The code treats these byte values as no reading and passes zeros instead.
                if (pulse == 255 || spo2 == 127)
                {
                    OnChunkReceived(0, 0, 0, null);
                }
                else
                {
                    OnChunkReceived(pulse, spo2, perf, _buffer);
                }
            }

            if (prest > 0)
            {
                // Example: a 52-byte payload gives prest 6 and reads indices 45 to 50. The low 7
                // bits of each byte are scaled to 0..1, and the frame's first sample passes reset
                // true to the animation.
                for (int i = 0; i < prest; ++i)
                {
                    double p = (double)((_buffer[45 + i] & 0x7F) / (double)127);
                    (Content as PulseOx3Animation).addPleth( (double)p, i==0);
                }
            }
        }

        /// <summary>
        /// Each tick refreshes the countdown and asks for the next one-second timer; it never ends
        /// the run, which happens only when a reading arrives.
        /// </summary>
        override public void OnTimer()
        {
            UpdateBottomLine();
            StartTimer(1);
        }

        /// <summary>
        /// Every reading, usable or not, updates the display; collection logic runs only while a
        /// timed run is active.
        /// </summary>
        public void OnChunkReceived(int pulse, int spo2, double perf, byte[] raw)
        {
            //
            // Update the animation
            //
            (Content as PulseOx3Animation).setValues(pulse, spo2, perf);

            // A lost SpO2 reading during a run abandons it and returns to the Start screen.
            if (spo2 == 0 && _collection_start != DateTime.MinValue)
            {
                ResetToStart();
            }
            else if (_collection_start != DateTime.MinValue)
            { 
                // Readings count until the remaining time reaches zero, and the first reading
                // after that finishes the run.
                if (SecondsToGo() > 0)
                {
                    // We have the data!
                    double p = pulse;
                    double s = spo2;

                    ++_data_count;
                    if (p < _data_min_pulse)
                        _data_min_pulse = p;
                    if (p > _data_max_pulse)
                        _data_max_pulse = p;

                    if (s < _data_min_spo2)
                        _data_min_spo2 = s;
                    if (s > _data_max_spo2)
                        _data_max_spo2 = s;

                    _data_total_spo2 += s;
                    _data_total_pulse += p;
                }
                else
                {
                    // With fewer than 10 counted readings the run goes to Failed and nothing is
                    // stored.
                    if (_data_count < 10)
                    {
                        State = StateMachine.State_Failed;
                    }
                    else
                    {
                        // Example: 12 readings whose SpO2 values total 1164 give an average of 97.
                        double avg_spo2 = _data_total_spo2 / _data_count;
                        double avg_pulse = _data_total_pulse / _data_count;
                        Log("Average SpO2={0} Pulse={1}", avg_spo2, avg_pulse);

                        DateTime now = DateTime.Now;
                        string source = "pulseox/biolight";
                        // Stored as one record with equal start and end times, a new Guid, and
                        // field names matching those the view reports in Done.
                        StateMachine.DataModel.SetData(source, Guid.NewGuid(), now, now, null,
                            new Dictionary<string, object>()
                             {
                                {"Oxygen", avg_spo2 },
                                {"Pulse", avg_pulse }
                             }
                             );

                        Done();

                    }
                }
            }
        }



        /// <summary>
        /// The animation is created once and reused each time the state starts and stops.
        /// </summary>
        public PulseOx3State_Collecting(BluetoothPulseOx3 model) : base(model, "Collecting")
        {
            Content = new PulseOx3Animation();
        }
    }



    /// <summary>
    /// Returns Bluetooth to idle on entry, and Next goes back to Waiting for a fresh scan.
    /// </summary>
    public class PulseOx3State_Failed : BluetoothPulseOx3State
    {
        override public void StateStarted()
        {
            base.StateStarted();
            StateMachine.Bluetooth.resetToIdle();
        }

        override public void OnButton2()
        {
            State = StateMachine.State_Waiting;
        }

        public PulseOx3State_Failed(BluetoothPulseOx3 model) : base(model, "Failed")
        {
            TopText = Catalog.GetString("Collection Failed");
            BottomText = Catalog.GetString("Collection failed.  Press Next to try again.");
            Button2Label = Catalog.GetString("Next");
            Image = "pulseox3_01.png";
        }
    }

















    /// <summary>
    /// Identifiers for the device's service and characteristics; svc1 is the descriptor passed when
    /// connecting and lists only read_char.
    /// </summary>
    public class PulseOx3Constants
    {
        public static Guid svc = "FFE0".AsGuid();
        public static Guid write_char = "FFE2".AsGuid();
        public static Guid read_char = "FFE1".AsGuid();
        public static ServiceDescriptor svc1 = new ServiceDescriptor()
        {
            Service = svc,
            Characteristics = new Guid[] {
                read_char
            }
        };
    }

    /// <summary>
    /// Holds one instance of each state; the machine switches state by assigning State to one of
    /// these fields.
    /// </summary>
    public class BluetoothPulseOx3 : BluetoothStateMachine
    {
        public DataModel DataModel { get; private set; }

        public BluetoothPulseOx3State State_Setup;
        public BluetoothPulseOx3State State_Waiting;
        public BluetoothPulseOx3State State_Connecting;
        public BluetoothPulseOx3State State_WaitForPulse;


        public PulseOx3State_Collecting State_Collecting;

        public BluetoothPulseOx3State State_Paused;
        public BluetoothPulseOx3State State_Failed;

        public Ox3State_BluetoothCheck State_BluetoothCheck;

        /// <summary>
        /// Length of the timed run in seconds, read by SecondsToGo.
        /// </summary>
        public static int TotalCollectionTime = 15; // 15 seconds for extended time test.

        public BluetoothPulseOx3(IStateMachineDelegate d) : base(CommonApp.CurrentCommonApp.getThreadService(),
                                                                CommonApp.CurrentCommonApp.getLogger(),
                                                                CommonApp.CurrentCommonApp.getBluetoothManager(),
                                                                "Pulse Ox 2",
                                                                d,
                                                                true
                                                                )
        {

            DataModel = CommonApp.CurrentCommonApp.getDataModel();
            State_Setup = new PulseOx3State_Setup(this);
            State_Waiting = new PulseOx3State_Waiting(this);
            State_Connecting = new PulseOx3State_Connecting(this);
            State_Collecting = new PulseOx3State_Collecting(this);
            State_Failed = new PulseOx3State_Failed(this);


            State_BluetoothCheck = new Ox3State_BluetoothCheck(this);

            // Starts in the Bluetooth check, which leads to Setup once Bluetooth is running.
            State = State_BluetoothCheck;
        }

        /// <summary>
        /// Forwards Change only when the delegate is a BluetoothPulseOx3View; with any other
        /// delegate nothing happens.
        /// </summary>
        public void Change()
        {
            var d = GetDelegate() as BluetoothPulseOx3View; ;
            if (d != null)
            {
                d.Change();
            }
        }

        /// <summary>
        /// Posts the action to the Xamarin.Forms main thread.
        /// </summary>
        public override void RunInForeground(Action a)
        {
            Device.BeginInvokeOnMainThread(a);
        }
    }

    /// <summary>
    /// Hosts the machine with itself as delegate and turns the machine's endings into the callbacks
    /// passed in.
    /// </summary>
    public class BluetoothPulseOx3View : StateMachineView
    {
        private BluetoothPulseOx3 state_machine_;
        private Action<IList<String>, String> done_action_;
        private Action choose_action_;

        public BluetoothPulseOx3View(Action<IList<string>, string> done_action, Action choose_again_action)
        {
            state_machine_ = new BluetoothPulseOx3(this);
            done_action_ = done_action;
            choose_action_ = choose_again_action;
            DefaultTitle = Catalog.GetString("Pulse Oximeter3");
        }
        public void Change()
        {
            // The machine is shut down before control passes to the chooser.
            state_machine_.Shutdown();
            choose_action_();
        }

        public override void Done()
        {
            state_machine_.Shutdown();
            // Reports the stored field names and source, matching what Collecting writes.
            done_action_(new List<string>() { "Oxygen", "Pulse" }, "pulseox/biolight");
        }

        protected override void OnRemoved()
        {
            base.OnRemoved();
            // The machine is also shut down when the view is removed, not only on Done or Change.
            state_machine_.Shutdown();
        }
    }

}
