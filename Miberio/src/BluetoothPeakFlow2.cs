using System.Collections.Generic;

using SelviTro;
using System;
using static Miberio.CommonApp;
using static Miberio.SpiroConstants;

using Newtonsoft.Json.Linq;
using System.Text;
using Xamarin.Forms;
using Miberio;

namespace Miberio
{
    /// <summary>
    /// State machine for the spirometer link: connects, sets clock and user profile, stores the
    /// predicted FVC, optionally imports stored tests, then guides new blows and saves them.
    /// </summary>
    public class BluetoothPeakFlow2 : BluetoothStateMachine
    {
        Guid device_uuid_;
        string device_;
        int age_;
        int height_;
        bool male_;
        int weight_;
        bool smoker_;

        States.BluetoothCheck State_BluetoothCheck;
        States.Error State_Error;
        States.Connected State_Connected;
        States.Connecting State_Connecting;
        States.Find State_Find;
        States.Scan State_Scan;
        States.HowTo State_HowTo;
        States.OldReadings State_OldReadings;
        States.PrepForReading State_PrepForReading;
        States.TakeReading State_TakeReading;

        /// <summary>
        /// Bytes of the packet being assembled; null means no packet is open, so bytes arriving
        /// before the first byte with the top bit set are dropped.
        /// </summary>
        List<byte> buffer_;
        /// <summary>
        /// Foreground timer ticks left before an open packet is flushed; reset to 2 on every byte
        /// so a packet split across notifications is only flushed after a quiet gap.
        /// </summary>
        int ticks_;

        public bool AllowHistoricalReadings { get; private set; }
        public bool StopOnDesiredGrade { get; private set; }
        public bool Autosaved { get; private set; }

        /// <summary>
        /// Once this many blows are recorded, the session stops asking for another blow.
        /// </summary>
        public int MaxBlowRequests { get; private set; } = 8;

        public int SessionGapSeconds { get; private set; } = 300; // 5 minutes between sessions

        /// <summary>
        /// Grades are single letters compared through SpiroConstants; readings graded below this
        /// letter are not saved.
        /// </summary>
        public char MinGradeToSave { get; private set; } = 'F';
        /// <summary>
        /// Reaching this grade ends the session or marks it for saving, depending on
        /// StopOnDesiredGrade.
        /// </summary>
        public char DesiredGrade { get; private set; } = 'C';

        private DataModel DataModel { get; set; }

        public string CurrentDevice
        {
            get
            {
                return device_;
            }

            set
            {
                device_ = value;
                // Persisted at once so the next launch can reconnect to the same meter without
                // scanning.
                DataModel.SetParameter("user-peakflow2-device", device_);
            }
        }

        public BluetoothPeakFlow2(IStateMachineDelegate d) : base(CommonApp.CurrentCommonApp.getThreadService(), CommonApp.CurrentCommonApp.getLogger(), CommonApp.CurrentCommonApp.getBluetoothManager(), "Peak Flow", d, true)
        {
            DataModel = CommonApp.CurrentCommonApp.getDataModel();
            device_ = DataModel.GetParameter("user-peakflow2-device");

            State_BluetoothCheck = new States.BluetoothCheck(this);
            State_Error = new States.Error(this);
            State_Connected = new States.Connected(this);
            State_Connecting = new States.Connecting(this);
            State_Find = new States.Find(this);
            State_Scan = new States.Scan(this);
            State_HowTo = new States.HowTo(this);
            State_OldReadings = new States.OldReadings(this);
            State_TakeReading = new States.TakeReading(this);
            State_PrepForReading = new States.PrepForReading(this);

            // Profile values are captured once at construction; a height or weight changed later
            // in this session is not sent to the meter or used for the "might not be yours" check.
            height_ = (int)DataModel.GetLatestNumericValueForType("Height");
            male_ = DataModel.GetParameter("user-gender", "M") == "M";
            // With no stored birth date the default is now, which gives an age of 0.
            age_ = DataModel.GetDateParameter("user-dateofbirth", DateTime.Now).AsAge();
            smoker_ = false;
            weight_ = (int)DataModel.GetLatestNumericValueForType("Weight");

            State = State_BluetoothCheck;
        }

        public override void RunInForeground(Action a)
        {
            Device.BeginInvokeOnMainThread(a);
        }

        /// <summary>
        /// The session ended on the idle countdown; Autosaved stays false so callers can tell this
        /// from a normal finish.
        /// </summary>
        public void TimedOut()
        {
            Autosaved = false;
            base.Done();
        }

        public override void Done()
        {
            Autosaved = true;
            base.Done();
        }

        public override void Shutdown()
        {
            // Base shutdown runs first; the current blow pane is then saved so readings already
            // fetched are kept when the screen is closed mid-session.
            base.Shutdown();

            if (State_TakeReading != null)
            {
                State_TakeReading.Save();
            }

            State_Scan = null;
            State_BluetoothCheck = null;
            State_Error = null;
            State_Connected = null;
            State_Connecting = null;
            State_Find = null;
        }

        void flushBuffer()
        {
            // buffer_ is cleared before dispatch so a handler that triggers more input starts a
            // fresh packet and never re-enters the same one.
            var packet = buffer_;
            if (packet == null)
                return;

            buffer_ = null;
            var state = State as States.PeakFlow2State;
            if (state == null)
                return;

            // A frame is one type byte (top bit set), payload bytes, then one checksum byte; fewer
            // than 2 bytes cannot hold type and checksum.
            int count = packet.Count;
            if (count < 2)
            {
                state.Log("Packet too short");
                return;
            }

            byte type = packet[0];
            byte cs = packet[count - 1];
            var payload = new byte[count - 2];
            packet.CopyTo(1, payload, 0, count - 2);

            // Checksum is the 7-bit sum of the type and payload bytes. Example: type 0xF3 (0x73)
            // plus payload 0x00 gives a checksum of 0x73.
            ushort sum = (ushort)(type & 0x7f);
            foreach (byte b in payload)
                sum += (ushort)(b & 0x7f);
            sum &= 0x7f;

            // Waveform frames (0xE2) are accepted even when the checksum does not match.
            if (cs != (byte)sum && type != 0xe2)
            {
                state.Log("Checksum error");
                return;
            }

            state.dumpMessage(payload, $"received type {type:X2}");
            state.PacketReceived(type, payload);
        }

        protected override void OnTimerForeground()
        {
            // Counts down once per foreground timer tick; reaching zero means no bytes arrived for
            // two ticks, so the open packet is treated as complete.
            if (ticks_ > 0)
            {
                ticks_--;
                if (ticks_ == 0)
                    flushBuffer();
            }

            base.OnTimerForeground();
        }

        public override void deviceDisconnectedForeground()
        {
            // A half-built packet from the old link must not be joined to bytes from the next
            // connection.
            buffer_ = null;
            base.deviceDisconnectedForeground();
        }

        public override void dataReceivedForeground(Guid characteristic, byte[] data)
        {
            foreach (byte b in data)
            {
                // Only type bytes have the top bit set, so one marks the end of the previous
                // packet and the start of a new one.
                if (b >= 0x80)
                {
                    flushBuffer();
                    buffer_ = new List<byte>();
                }

                if (buffer_ != null)
                {
                    buffer_.Add(b);
                    ticks_ = 2;
                }
            }

            // A notification shorter than 20 bytes is taken as the end of a packet, so it is
            // flushed now instead of waiting for the timer.
            if (data.Length < 20)
            {
                flushBuffer();
                ticks_ = 0;
            }
        }

        abstract class States
        {
            protected States()
            {
            }

            public class PeakFlow2State : GenericBluetoothState<BluetoothPeakFlow2>
            {
                public string HintText { get; set; }
                public PeakFlow2State(BluetoothPeakFlow2 model) : base(model)
                {
                    Image = "peakflow_generic.png";
                }

                public override void OnBluetoothDeviceDisconnected()
                {
                    base.OnBluetoothDeviceDisconnected();
                    // Any unexpected link loss sends the user to the error screen; states that
                    // handle reconnection override this.
                    State = StateMachine.State_Error;
                }

                /// <summary>
                /// Fills the last byte with the 7-bit sum of all earlier bytes; the type byte is
                /// included, unlike in flushBuffer where it is masked. The array must be at least 1
                /// byte long.
                /// </summary>
                void checksum(byte[] b)
                {
                    int l = b.Length;
                    ushort cs = 0;
                    for (int i = 0; i < l - 1; i++)
                        cs += (ushort)(b[i] & 0x7f);
                    b[l - 1] = (byte)(cs & 0x7f);
                }

                /// <summary>
                /// Reads a 14-bit little-endian value from two 7-bit bytes. Example: bytes 0x10,
                /// 0x02 give 0x10 | (0x02 &lt;&lt; 7) = 272.
                /// </summary>
                int get16(byte[] b, int i)
                {
                    return (b[i] & 0x7f) | ((b[i + 1] & 0x7f) << 7);
                }


                protected void sendPing()
                {
                    StateMachine.Bluetooth.writeCharacteristic(pfchar_w, new byte[2] { 0x80, 0x00 });
                }

                protected void sendUnknownPing()
                {
                    StateMachine.Bluetooth.writeCharacteristic(pfchar_w, new byte[2] { 0x82, 0x02 });
                }

                protected void requestPredictedValues()
                {
                    StateMachine.Bluetooth.writeCharacteristic(pfchar_w, new byte[2] { 0x94, 0x14 });
                }

                protected void requestSampleCount()
                {
                    StateMachine.Bluetooth.writeCharacteristic(pfchar_w, new byte[2] { 0x90, 0x10 });
                }

                protected void requestWaveform()
                {
                    // The two-byte commands above already end in their checksum; this one carries
                    // an extra zero byte before it.
                    StateMachine.Bluetooth.writeCharacteristic(pfchar_w, new byte[3] { 0x92, 0x00, 0x12 });
                }

                protected void requestDelete()
                {
                    StateMachine.Bluetooth.writeCharacteristic(pfchar_w, new byte[2] { 0x93, 0x13 });
                }


                protected void requestEnd(bool delete)
                {
                    var p = new byte[4];
                    p[0] = 0x91;
                    // The same 0x91 command as requestReading; 0x7E or 0x7F in place of the index
                    // ends the transfer, and 0x7F also asks the meter to delete its data.
                    p[1] = (byte)(delete ? 0x7f : 0x7e);
                    p[2] = 0x01;
                    checksum(p);
                    StateMachine.Bluetooth.writeCharacteristic(pfchar_w, p);
                }

                protected void requestReading(bool first)
                {
                    var p = new byte[4];
                    p[0] = 0x91;
                    // 0 asks for the first stored test and 1 for the next one; the meter keeps its
                    // own position in the list.
                    p[1] = (byte)(first ? 0x00 : 0x01);
                    p[2] = 0x01;
                    checksum(p);
                    StateMachine.Bluetooth.writeCharacteristic(pfchar_w, p);
                }

                protected void sendSetClock()
                {
                    DateTime t = DateTime.Now;
                    var p = new byte[10];
                    p[0] = 0x83;
                    // Every field has to fit in 7 bits, so the year is sent as an offset from 2000
                    // and milliseconds are split into two 7-bit halves. Example: 999 ms is sent as
                    // 0x67, 0x07.
                    p[1] = (byte)(t.Year - 2000);
                    p[2] = (byte)t.Month;
                    p[3] = (byte)t.Day;
                    p[4] = (byte)t.Hour;
                    p[5] = (byte)t.Minute;
                    p[6] = (byte)t.Second;
                    p[7] = (byte)(t.Millisecond & 0x7f);
                    p[8] = (byte)((t.Millisecond >> 7) & 0x7f);
                    checksum(p);
                    StateMachine.Bluetooth.writeCharacteristic(pfchar_w, p);
                }

                protected void sendParameters(int age_y, int height_cm, int weight_kg, bool male, bool smoker, SpiroResult.ReferenceStandard std)
                {
                    var p = new byte[9];
                    p[0] = 0x8b;
                    // Bit 7 of height goes to bit 2 of this byte and bit 7 of weight to bit 3, so
                    // both can go above 127. Example: height 180 cm gives p[1] = 0x04 and p[4] =
                    // 52.
                    p[1] = (byte)((((height_cm & 0x80) >> 5) | ((weight_kg & 0x80) >> 4)));
                    p[2] = (male ? (byte)0 : (byte)1);
                    // Age is sent as 7 bits only, so any age above 127 wraps.
                    p[3] = (byte)((age_y & 0x7f));
                    p[4] = (byte)((height_cm & 0x7f));
                    p[5] = (byte)((weight_kg & 0x7f));
                    p[6] = (byte)(std);
                    p[7] = (byte)(smoker ? 1 : 0);
                    checksum(p);
                    StateMachine.Bluetooth.writeCharacteristic(pfchar_w, p);
                }


                /// <summary>
                /// Parses the payload for each response type and hands the values to the virtual
                /// on* hooks; states override only the hooks they need.
                /// </summary>
                public virtual void PacketReceived(byte type, byte[] payload)
                {
                    switch (type)
                    {
                        // Responses

                        case 0xf0:
                            doPingResponse(payload);
                            break;

                        case 0xf2:
                            doUnknownReponse(payload);
                            break;

                        case 0xf3:
                            doClockReponse(payload);
                            break;

                        case 0xe4:
                            doPredictedValuesResponse(payload);
                            break;

                        case 0xe0:
                            doSampleCountReponse(payload);
                            break;

                        case 0xe1:
                            doReading(payload);
                            break;

                        case 0xe2:
                            doWaveform(payload);
                            break;

                        case 0xe3:
                            doDeleteReponse(payload);
                            break;

                        case 0xfb:
                            doSetParmsReponse(payload);
                            break;

                        default:
                            Log("Unknown packet type {0:X2}", type);
                            break;
                    }
                }

                protected void doPingResponse(byte[] payload)
                {
                    if (payload.Length != 0)
                    {
                        Log("Malformed Ping response, len={0}", payload.Length);
                        return;
                    }

                    Log("Ping response");
                    onPingReponse();
                }

                protected void doClockReponse(byte[] payload)
                {
                    if (payload.Length != 1)
                    {
                        Log("Malformed Set Clock response, len={0}", payload.Length);
                        return;
                    }

                    // A zero status byte means the meter accepted the command; this is the same
                    // for the delete and set-parameters replies.
                    bool ok = payload[0] == 0;
                    Log("Clock response: {0}", ok);

                    onClockReponse(ok);
                }

                protected void doUnknownReponse(byte[] payload)
                {
                    if (payload.Length != 6)
                    {
                        Log("Malformed Unknwown Ping response, len={0}", payload.Length);
                        return;
                    }

                    int i = payload[3];
                    int j = payload[4];
                    int k = payload[5];
                    Log("Unknown ping response, i={0},j={1},k={2}", i, j, k);
                    onUnknownResponse(i, j, k);
                }

                protected void doDeleteReponse(byte[] payload)
                {
                    if (payload.Length != 1)
                    {
                        Log("Malformed Delete Data response, len={0}", payload.Length);
                        return;
                    }

                    bool ok = payload[0] == 0;
                    Log("Delete response: {0}", ok);
                    onDeleteReponse(ok);
                }


                protected void doSetParmsReponse(byte[] payload)
                {
                    if (payload.Length != 1)
                    {
                        Log("Malformed Set Parameters response, len={0}", payload.Length);
                        return;
                    }

                    bool ok = payload[0] == 0;
                    Log("Set Parms response: {0}", ok);
                    onSetParmsReponse(ok);
                }

                protected void doSampleCountReponse(byte[] payload)
                {
                    if (payload.Length != 8)
                    {
                        Log("Malformed Get Sample Count response, len={0}", payload.Length);
                        return;
                    }

                    // Only the first two of the eight payload bytes are read, as a 14-bit count.
                    int count = get16(payload, 0);
                    Log("Sample Count = {0}", count);
                    onSampleCountReponse(count);
                }

                protected void doReading(byte[] payload)
                {
                    if (payload.Length != 42)
                    {
                        Log("Malformed Reading, len={0}", payload.Length);
                        return;
                    }

                    // An index byte of 0x7E or higher marks the end of the stored list, not a
                    // test, and the rest of the frame is ignored.
                    if (payload[0] >= 0x7e)
                    {
                        Log("End of data");
                        onEndOfData();
                        return;
                    }

                    var spiro = new SpiroResult();
                    // Stored test number; states compare it with sample counts to skip old tests
                    // and find the last one.
                    int n = get16(payload, 2);

                    spiro.mtype = payload[1];
                    // The meter timestamp is taken as local time; a month or day of 0 from the
                    // meter would make this constructor throw.
                    spiro.ts = new DateTime(payload[4] + 2000, payload[5], payload[6], payload[7], payload[8], payload[9], DateTimeKind.Local);
                    spiro.male = payload[10] == 0;
                    spiro.age = payload[11];
                    spiro.height = get16(payload, 12);
                    spiro.std = (SpiroResult.ReferenceStandard)payload[14];
                    spiro.drug = payload[15] != 0;
                    // Volumes come in units of 0.01 L, the ratio in units of 0.1, and PEF in 0.01
                    // L/s, which the factor 60 turns into L/min. Example: 500 gives 5.00 L/s,
                    // which is 300 L/min.
                    spiro.fvc = get16(payload, 16) / 100.0;
                    spiro.fev1 = get16(payload, 20) / 100.0;
                    spiro.fev1_fvc = get16(payload, 22) / 10.0;
                    spiro.pef = 60 * get16(payload, 28) / 100.0;
                    spiro.fef25 = get16(payload, 30) / 100.0;
                    spiro.fef50 = get16(payload, 32) / 100.0;
                    spiro.fef75 = get16(payload, 34) / 100.0;
                    spiro.fef2575 = get16(payload, 36) / 100.0;
                    spiro.peft = get16(payload, 38);
                    spiro.evo = get16(payload, 40);

                    Log("Reading: n={0} {1}", n, spiro);

                    onReading(n, spiro);
                }

                protected void doWaveform(byte[] payload)
                {
                    if (payload.Length < 4)
                    {
                        Log("Malformed Reading, len={0}", payload.Length);
                        return;
                    }

                    int n = get16(payload, 0);
                    int points = get16(payload, 2);
                    // Each point takes 8 bytes after the 4-byte header, so 10 points need at least
                    // 84 payload bytes.
                    if (payload.Length < 4 + 8 * points)
                    {
                        Log("Malformed Reading, len={0}, points={1}", payload.Length, points);
                        return;
                    }

                    var waveform = new List<double[]>(points);
                    for (int i = 0; i < points; i++)
                    {
                        // The first byte of each group holds bit 7 for the next seven bytes; the
                        // 7-bit protocol needs this to carry full 8-bit values.
                        byte b1 = payload[4 + 8 * i];
                        byte v1 = (byte)(payload[4 + 8 * i + 1] | ((b1 & 0x01) << 7));
                        byte v2 = (byte)(payload[4 + 8 * i + 2] | (((b1 & 0x02) >> 1) << 7));
                        byte v3 = (byte)(payload[4 + 8 * i + 3] | (((b1 & 0x04) >> 2) << 7));
                        byte v4 = (byte)(payload[4 + 8 * i + 4] | (((b1 & 0x08) >> 3) << 7));
                        byte v5 = (byte)(payload[4 + 8 * i + 5] | (((b1 & 0x10) >> 4) << 7));

                        byte v6 = (byte)(payload[4 + 8 * i + 6] | (((b1 & 0x20) >> 5) << 7));
                        byte v7 = (byte)(payload[4 + 8 * i + 7] | (((b1 & 0x40) >> 6) << 7));

                        // Volume is 24 bits in units of 0.1 mL, flow is 16 bits in mL/s, and
                        // extrapolated volume is 16 bits in mL. Example: f = 2000 gives 120 L/min.
                        uint v = ((uint)v1) | (((uint)v2) << 8) | (((uint)v3) << 16);
                        ushort f = (ushort)(v4 | (v5 << 8));
                        ushort g = (ushort)(v6 | (v7 << 8));

                        double vv = v / 10000.0;    // Volume in L
                        double ff = 60.0 * f / 1000.0; // Flow in L/min
                        double gg = g / 1000.0;     // Extrapolated Volume in L

                        waveform.Add(new double[3] { vv, ff, gg });
                    }

                    onWaveform(n, waveform);
                }

                protected void doPredictedValuesResponse(byte[] payload)
                {
                    if (payload.Length != 21)
                    {
                        Log("Malformed Get Predicted Values response, len={0}", payload.Length);
                        return;
                    }

                    // Byte 0 is not read; the values follow from byte 1 with the same scaling as a
                    // stored test.
                    double fvc = get16(payload, 1) / 100.0;
                    double fev1 = get16(payload, 3) / 100.0;
                    double pef = 60 * get16(payload, 5) / 100.0;
                    double fev1_fvc = get16(payload, 7) / 10.0;
                    double fef25 = get16(payload, 9) / 100.0;
                    double fef50 = get16(payload, 11) / 100.0;
                    double fef75 = get16(payload, 13) / 100.0;
                    double fef2575 = get16(payload, 15) / 100.0;
                    double fev3 = get16(payload, 17) / 100.0;
                    double fev6 = get16(payload, 19) / 100.0;

                    Log("Predicted Values: fvc={0}, fev1={1}, pef={2}, fev1_fvc={3}, fef25={4}, fef50={5}, fef75={6}, fef2575={7}, fev3={8}, fev6={9}",
                        fvc, fev1, pef, fev1_fvc, fef25, fef50, fef75, fef2575, fev3, fev6);

                    onPredictedValuesResponse(fvc, fev1, pef, fev1_fvc, fef25, fef50, fef75, fef2575, fev3, fev6);
                }

                protected virtual void onPingReponse()
                {
                }

                protected virtual void onClockReponse(bool ok)
                {
                }

                protected virtual void onDeleteReponse(bool ok)
                {
                }

                protected virtual void onSetParmsReponse(bool ok)
                {
                }

                protected virtual void onSampleCountReponse(int count)
                {
                }

                protected virtual void onReading(int n, SpiroResult r)
                {
                }

                protected virtual void onEndOfData()
                {
                }

                protected virtual void onWaveform(int n, List<double[]> waveform)
                {
                }

                protected virtual void onPredictedValuesResponse(double fvc, double fev1, double pef, double fev1_fvc, double fef25, double fef50, double fef75, double fef2575, double fev3, double fev6)
                {
                }

                protected virtual void onUnknownResponse(int i, int j, int k)
                {
                }
            }

            public class BluetoothCheck : BluetoothCheckStatusState<BluetoothPeakFlow2>
            {
                public BluetoothCheck(BluetoothPeakFlow2 model) : base(model)
                {
                }

                public override void OnBluetoothRunning()
                {
                    // With no meter remembered, the user goes through the pairing guide and a
                    // fresh scan.
                    if (string.IsNullOrEmpty(StateMachine.CurrentDevice))
                    {
                        State = StateMachine.State_HowTo;
                        return;
                    }

                    // Meters advertise as this prefix plus their identifier, so the stored
                    // identifier is enough to rebuild the full name.
                    var name = $"PULMO80A{StateMachine.CurrentDevice}";
                    var uuid = StateMachine.Bluetooth.getPairedDeviceByName(name);
                    if (uuid == Guid.Empty)
                    {
                        State = StateMachine.State_Find;
                    }
                    else
                    {
                        StateMachine.device_uuid_ = uuid;
                        StateMachine.Bluetooth.connectDevice(uuid, svc1);
                        State = StateMachine.State_Connecting;
                    }
                }
            }

            public class Error : PeakFlow2State
            {
                public Error(BluetoothPeakFlow2 model) : base(model)
                {
                    TopText = Vernacular.Catalog.GetString("Can't connect to the Spirometer.");
                    BottomText = Vernacular.Catalog.GetString("Please make sure the batteries are charged and the meter isn't being used by any other device.");
                    Button1Label = Vernacular.Catalog.GetString("Try Again");
                    Image = "device_fvc_spiro";
                }

                public override void OnButton1()
                {
                    State = StateMachine.State_Find;
                }
            }

            public class HowTo : PeakFlow2State
            {
                public HowTo(BluetoothPeakFlow2 model) : base(model)
                {
                    TopText = "";
                    BottomText = "";
                    Image = "";
                    Button1Label = Vernacular.Catalog.GetString("Cancel");
                    Button2Label = Vernacular.Catalog.GetString("Begin");
                    Content = new PeakFlow2HowTo();
                }

                public override void OnButton1()
                {
                    CommonApp.CurrentCommonApp.Pop();
                }

                public override void OnButton2()
                {
                    // The stored device is cleared first so a cancelled scan does not leave the
                    // old meter selected.
                    StateMachine.Bluetooth.resetToIdle();
                    StateMachine.CurrentDevice = string.Empty;
                    State = StateMachine.State_Scan;
                }

                public override void StateStarted()
                {
                    base.StateStarted();
                }
            }

            public class Scan : PeakFlow2State
            {
                public Scan(BluetoothPeakFlow2 model) : base(model)
                {
                    TopText = "";
                    BottomText = "";
                    Image = "";
                    Content = new PeakFlow2Search();
                }

                public void PeakFlow2Selected(DiscoveredPeakFlow2 device)
                {
                    TopText = Vernacular.Catalog.GetString("Connecting...");
                    StateMachine.CurrentDevice = device.Identifier;
                    StateMachine.device_uuid_ = device.Guid;

                    StateMachine.Bluetooth.resetToIdle();
                    StateMachine.Bluetooth.connectDevice(device.Guid, svc1);
                    State = StateMachine.State_Connecting;
                }

                public override void StateStarted()
                {
                    base.StateStarted();
                    StateMachine.Bluetooth.startScanning();
                }

                public override void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
                {
                    if (!name.StartsWith("PULMO80A", StringComparison.Ordinal))
                        return;

                    // A new slide is built for every discovery, so it shows only the meter found
                    // most recently.
                    Content = new PeakFlow2DiscoverySlide(PeakFlow2Selected);
                    TopText = "";
                    BottomText = "";
                    HintText = "";
                    Image = null;
                    (Content as PeakFlow2DiscoverySlide).AddPeakFlow(new DiscoveredPeakFlow2()
                    {
                        Identifier = name.Substring(8),
                        Rssi = rssi,
                        Guid = uuid,
                        DeviceName = "Spirometer @Home",
                        Icon = "device_fvc_spiro",
                    });
                }
            }

            public class Find : PeakFlow2State
            {
                string paired_name_;

                public Find(BluetoothPeakFlow2 model) : base(model)
                {
                    TopText = "";
                    BottomText = "";
                    Image = "";
                    Content = new PeakFlow2Reconnect(PeakFlow2Reconnect.ReconnectStates.SEARCHING, StateMachine.CurrentDevice);
                }


                public override void StateStarted()
                {
                    base.StateStarted();
                    StateMachine.Bluetooth.startScanning();
                    paired_name_ = $"PULMO80A{StateMachine.CurrentDevice}";
                }

                public override void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
                {
                    // Only the exact remembered meter is accepted; other spirometers nearby are
                    // ignored.
                    if (name != paired_name_)
                        return;

                    StateMachine.device_uuid_ = uuid;
                    StateMachine.Bluetooth.connectDevice(uuid, svc1);
                    State = StateMachine.State_Connecting;
                }
            }

            public class Connecting : PeakFlow2State
            {
                public Connecting(BluetoothPeakFlow2 model) : base(model)
                {
                    HintText = null;
                }

                public override void StateStarted()
                {
                    TopText = "";
                    BottomText = "";
                    Image = "";
                    Content = new PeakFlow2Reconnect(PeakFlow2Reconnect.ReconnectStates.CONNECT, "");
                    // If no connection is made within 30 seconds, the attempt restarts from idle
                    // and the timer is set again, so this retries without limit.
                    StartTimer(30);
                }

                public override void OnBluetoothDeviceConnected()
                {
                    base.OnBluetoothDeviceConnected();

                    StopTimer();
                    // Notifications must be on before Connected sends its first command, or the
                    // clock reply would never arrive.
                    StateMachine.Bluetooth.startNotifying(pfchar_r);
                    State = StateMachine.State_Connected;
                }

                public override void OnTimer()
                {
                    StateMachine.Bluetooth.resetToIdle();
                    StateMachine.Bluetooth.connectDevice(StateMachine.device_uuid_, svc1);
                    StartTimer(30);
                }
            }

            public class Connected : PeakFlow2State
            {
                public Connected(BluetoothPeakFlow2 model) : base(model)
                {
                    TopText = "";
                    BottomText = "";
                    Image = "";
                    Content = new PeakFlow2Reconnect(PeakFlow2Reconnect.ReconnectStates.SETUP, "");
                }

                public override void StateStarted()
                {
                    TopText = "";
                    BottomText = "";
                    Image = "";
                    Content = new PeakFlow2Reconnect(PeakFlow2Reconnect.ReconnectStates.CLOCK, "");
                    // Setup runs in a fixed order, each step started by the previous reply: clock,
                    // then user parameters, then predicted values. The ok flags are not checked.
                    sendSetClock();
                }

                protected override void onClockReponse(bool ok)
                {
                    TopText = "";
                    BottomText = "";
                    Image = "";
                    Content = new PeakFlow2Reconnect(PeakFlow2Reconnect.ReconnectStates.USER, "");
                    sendParameters(StateMachine.age_, StateMachine.height_, StateMachine.weight_, StateMachine.male_, StateMachine.smoker_, SpiroResult.ReferenceStandard.ERS);
                }

                void updateFvcTarget(double new_fvc_target)
                {
                    NumericItem old = StateMachine.DataModel.GetLatestNumericItemForType("FVC-Target");
                    // A change below 0.01 L is ignored so the same target is not stored again on
                    // every connection.
                    if (old != null && Math.Abs(old.Value - new_fvc_target) < 0.01)
                        return;

                    var numerics = new Dictionary<string, object>()
                    {
                        {"FVC-Target", new_fvc_target},
                    };
                    var now = DateTime.Now;
                    StateMachine.DataModel.SetData(SourceFromId(StateMachine.CurrentDevice), Guid.NewGuid(), now, now, null, numerics);
                }

                protected override void onPredictedValuesResponse(double fvc, double fev1, double pef, double fev1_fvc, double fef25, double fef50, double fef75, double fef2575, double fev3, double fev6)
                {
                    updateFvcTarget(fvc);
                    if (StateMachine.AllowHistoricalReadings)
                    {
                        State = StateMachine.State_OldReadings;
                    }
                    else
                    {
                        State = StateMachine.State_PrepForReading;
                    }
                }

                protected override void onSetParmsReponse(bool ok)
                {
                    BottomText = Vernacular.Catalog.GetString("");
                    requestPredictedValues();
                }

                /// <summary>
                /// A drop during setup reconnects and repeats the whole setup instead of showing
                /// the error screen.
                /// </summary>
                public override void OnBluetoothDeviceDisconnected()
                {
                    Log("Bluetooth disconnected");
                    StateMachine.Bluetooth.resetToIdle();
                    StateMachine.Bluetooth.connectDevice(StateMachine.device_uuid_, svc1, null, null);
                    State = StateMachine.State_Connecting;
                }
            }

            public class OldReadings : PeakFlow2State
            {
                /// <summary>
                /// The INFLIGHT names mean a sample-count request is still unanswered; the pending
                /// Continue press is acted on only when its reply arrives, so no command overlaps
                /// it.
                /// </summary>
                enum Substate
                {
                    INITIAL,
                    READING,
                    WAIT_FOR_SAVE_PING_INFLIGHT,
                    WAIT_FOR_SAVE_NO_PING_INFLIGHT,
                    SAVE_PRESSED_PING_INFLIGHT,
                }

                int total_samples_;
                int current_reading_;
                StackLayout content_;
                DateTime last_sync_;
                int unsynced_readings_;
                SpiroCheckedGroupResultPane last_pane_;
                Substate substate_;

                public OldReadings(BluetoothPeakFlow2 model) : base(model)
                {
                    TopText = "";
                    BottomText = Vernacular.Catalog.GetString("");
                    Image = null;
                    Content = new PeakFlow2Fetch();
                }


                public override void StateStarted()
                {
                    (Content as PeakFlow2Fetch).ClearResults();

                    var json = StateMachine.DataModel.GetLatestJsonItemForSourceAndType(SourceFromId(StateMachine.CurrentDevice), "Spirometry");
                    if (json != null)
                    {
                        // Stored tests with a timestamp at or before the last saved spirometry
                        // record are skipped, so a second import does not duplicate them.
                        last_sync_ = json.StartDate.ToLocalTime();
                        (Content as PeakFlow2Fetch).SetText($"Last Synced {last_sync_.ToLocaleDateString(true, WeekDayFormat.NONE, MonthFormat.LONG)}");
                    }
                    else
                    {
                        last_sync_ = DateTime.MinValue;
                        (Content as PeakFlow2Fetch).SetText("Never synced");
                    }

                    last_pane_ = null;
                    requestSampleCount();
                    substate_ = Substate.INITIAL;
                }

                protected override void onSampleCountReponse(int count)
                {
                    switch (substate_)
                    {
                        case Substate.INITIAL:
                            (Content as PeakFlow2Fetch).SetText($"Last Synced {last_sync_.ToLocaleDateString(true, WeekDayFormat.NONE, MonthFormat.LONG)}\n{count} samples to fetch");
                            total_samples_ = count;
                            current_reading_ = 0;
                            if (total_samples_ > 0)
                            {
                                // Tests are fetched one at a time: reading, then its waveform,
                                // then the next reading, until total_samples_ have come in.
                                requestReading(true);
                                unsynced_readings_ = 0;
                                substate_ = Substate.READING;
                            }
                            else
                            {
                                State = StateMachine.State_PrepForReading;
                            }

                            break;

                        case Substate.SAVE_PRESSED_PING_INFLIGHT:
                            saveAndExit();
                            break;

                        case Substate.WAIT_FOR_SAVE_PING_INFLIGHT:
                            // While the user looks through the results, the meter is polled every
                            // 5 seconds with a sample-count request, which keeps the link active.
                            StartTimer(5);
                            substate_ = Substate.WAIT_FOR_SAVE_NO_PING_INFLIGHT;
                            break;
                    }
                }

                public override void OnTimer()
                {
                    switch (substate_)
                    {
                        case Substate.WAIT_FOR_SAVE_NO_PING_INFLIGHT:
                            requestSampleCount();
                            substate_ = Substate.WAIT_FOR_SAVE_PING_INFLIGHT;
                            break;
                    }
                }

                protected override void onReading(int n, SpiroResult r)
                {
                    current_reading_++;

                    if (r.ts <= last_sync_)
                    {
                        nextReading();
                        return;
                    }

                    // Tests more than SessionGapSeconds after the last one in the current pane
                    // start a new pane. Example: with 300 s, blows at 10:00 and 10:06 go to two
                    // panes.
                    if (last_pane_ == null || ((r.ts - last_pane_.getLastDate()).TotalSeconds > StateMachine.SessionGapSeconds))
                    {
                        last_pane_ = new SpiroCheckedGroupResultPane(r.ts, () => StateMachine.CurrentDevice);
                        (Content as PeakFlow2Fetch).SetResultsContent(last_pane_);
                    }

                    string prompt = null;
                    // A stored test whose profile differs from the user's (age by more than a
                    // year, sex or height) is flagged but can still be saved.
                    if (Math.Abs(r.age - StateMachine.age_) > 1 || r.male != StateMachine.male_ || r.height != StateMachine.height_)
                        prompt = "This reading might not be yours";
                    last_pane_.addResult(n, r, prompt);
                    unsynced_readings_++;

                    requestWaveform();
                }

                protected override void onWaveform(int n, List<double[]> waveform)
                {
                    last_pane_.addWaveform(n, waveform, StateMachine.DesiredGrade);
                    nextReading();
                }

                void nextReading()
                {
                    if (current_reading_ < total_samples_)
                        requestReading(false);
                    else
                    {
                        BottomText += $"\n{unsynced_readings_} unsynced reading";
                        requestEnd(false);
                    }
                }

                protected override void onEndOfData()
                {
                    TopText = "";
                    if (unsynced_readings_ == 0)
                    {
                        State = StateMachine.State_PrepForReading;
                    }
                    else
                    {
                        BottomText = "Select the readings you want to save and click the Continue button below";
                        Button1Label = "Continue";
                        substate_ = Substate.WAIT_FOR_SAVE_PING_INFLIGHT;
                        // This starts the keep-alive polling; Continue is then handled by
                        // OnButton1 according to whether a poll is pending.
                        requestSampleCount();
                    }
                }

                public override void OnBluetoothDeviceDisconnected()
                {
                    Log("Bluetooth disconnected");
                    StateMachine.Bluetooth.resetToIdle();
                    StateMachine.Bluetooth.connectDevice(StateMachine.device_uuid_, svc1, null, null);
                    State = StateMachine.State_Connecting;
                }

                void saveAndExit()
                {
                    foreach (View v in (Content as PeakFlow2Fetch).GetResultsContainer().Children)
                    {
                        var p = v as SpiroCheckedGroupResultPane;
                        if (p != null)
                            p.savePane(StateMachine.DataModel, StateMachine.MinGradeToSave);
                    }

                    State = StateMachine.State_PrepForReading;
                }

                public override void OnButton1()
                {
                    switch (substate_)
                    {
                        case Substate.WAIT_FOR_SAVE_PING_INFLIGHT:
                            substate_ = Substate.SAVE_PRESSED_PING_INFLIGHT;
                            break;

                        case Substate.WAIT_FOR_SAVE_NO_PING_INFLIGHT:
                            saveAndExit();
                            break;
                    }
                }
            }

            public class PrepForReading : PeakFlow2State
            {
                /// <summary>
                /// Sample count, then an end request, then ping polling every 2 seconds; button
                /// presses made while a ping is pending are applied when it is answered.
                /// </summary>
                enum Substate
                {
                    INITIAL,
                    INITIAL_BOGUS_END,
                    WAIT,
                    WAIT_PING_INFLIGHT,
                    SKIP_PRESSED_PING_INFLIGHT,
                    NEXT_PRESSED_PING_INFLIGHT,
                }

                Substate substate_;

                public PrepForReading(BluetoothPeakFlow2 model) : base(model)
                {
                    Image = "";
                    Content = new PeakFlow2CheckMode();
                }

                public override void StateStarted()
                {
                    Button1Label = null;
                    Button2Label = null;
                    substate_ = Substate.INITIAL;
                    requestSampleCount();
                }

                protected override void onSampleCountReponse(int count)
                {
                    // An end request is sent before anything else so the meter's read position is
                    // closed before a new blow.
                    requestEnd(false);
                    substate_ = Substate.INITIAL_BOGUS_END;
                }

                protected override void onEndOfData()
                {
                    Button1Label = "I can't do this";
                    Button2Label = "Yes";
                    substate_ = Substate.WAIT_PING_INFLIGHT;
                    sendPing();
                }

                public override void OnButton2()
                {
                    switch (substate_)
                    {
                        case Substate.WAIT:
                            doNext();
                            break;

                        case Substate.WAIT_PING_INFLIGHT:
                            substate_ = Substate.NEXT_PRESSED_PING_INFLIGHT;
                            break;
                    }
                }

                public override void OnButton1()
                {
                    switch (substate_)
                    {
                        case Substate.WAIT:
                            doSkip();
                            break;

                        case Substate.WAIT_PING_INFLIGHT:
                            substate_ = Substate.SKIP_PRESSED_PING_INFLIGHT;
                            break;
                    }
                }

                public override void OnTimer()
                {
                    switch (substate_)
                    {
                        case Substate.WAIT:
                            sendPing();
                            substate_ = Substate.WAIT_PING_INFLIGHT;
                            break;
                    }
                }

                protected override void onPingReponse()
                {
                    switch (substate_)
                    {
                        case Substate.WAIT_PING_INFLIGHT:
                            substate_ = Substate.WAIT;
                            StartTimer(2);
                            break;

                        case Substate.NEXT_PRESSED_PING_INFLIGHT:
                            doNext();
                            break;

                        case Substate.SKIP_PRESSED_PING_INFLIGHT:
                            doSkip();
                            break;
                    }
                }

                void doNext()
                {
                    State = StateMachine.State_TakeReading;
                }

                void doSkip()
                {
                    StateMachine.Done();
                }
            }

            public class TakeReading : PeakFlow2State
            {
                enum Substate
                {
                    INITIAL,
                    BOGUS_END,
                    WAIT,
                    WAIT_INFLIGHT,
                    WAIT_FETCH_BUTTON,
                    NEXTWAIT_INFLIGHT,
                    WAIT_FETCH_BUTTON_INFLIGHT,
                    READ,
                    SAVE,
                }

                Substate substate_;
                int new_sample_count_;
                PeakFlow2Blow content_;
                int countdown_;

                /// <summary>
                /// Sample count before the current blow; only tests numbered above it are fetched
                /// as new.
                /// </summary>
                int old_sample_count_ = -1;

                public TakeReading(BluetoothPeakFlow2 model) : base(model)
                {
                    Image = null;
                    content_ = new PeakFlow2Blow(
                        () => StateMachine.CurrentDevice, false,
                        OnButton1
                        );
                    Content = content_;
                }

                public override void StateStarted()
                {
                    BottomText = "";
                    Button1Label = "Abandon Test";
                    Image = "";
                    substate_ = Substate.INITIAL;
                    // countdown_ counts 2-second ticks, so halving turns the seconds returned by
                    // ReInitialise into ticks. Example: 300 s gives 150 ticks.
                    countdown_ = content_.ReInitialise(StateMachine.SessionGapSeconds, StateMachine.DataModel, StateMachine.MinGradeToSave) / 2;
                    requestSampleCount();
                    StartTimer(2);
                }

                public override void OnBluetoothDeviceDisconnected()
                {
                    // A disconnect after the session has ended, while waiting for the final save,
                    // is ignored.
                    if (substate_ != Substate.SAVE)
                    {
                        base.OnBluetoothDeviceDisconnected();
                        State = StateMachine.State_Error;
                    }
                }

                protected override void onSampleCountReponse(int count)
                {
                    Log("Sample Count is {0}", count);

                    switch (substate_)
                    {
                        case Substate.INITIAL:
                            old_sample_count_ = count;
                            requestEnd(false);
                            substate_ = Substate.BOGUS_END;
                            break;

                        case Substate.WAIT_INFLIGHT:
                            // A higher count means the meter recorded a new blow since the last
                            // check, so the user is offered a fetch.
                            if (count > old_sample_count_)
                            {
                                TopText = "";
                                BottomText = "";
                                Button1Label = "";
                                content_.ShowFetchPopup();
                                substate_ = Substate.WAIT_FETCH_BUTTON;
                            }
                            else
                            {
                                substate_ = Substate.WAIT;
                            }

                            break;

                        case Substate.WAIT_FETCH_BUTTON_INFLIGHT:
                            substate_ = Substate.WAIT_FETCH_BUTTON;
                            break;

                        case Substate.NEXTWAIT_INFLIGHT:
                            new_sample_count_ = count;
                            requestReading(true);
                            substate_ = Substate.READ;
                            break;
                    }
                }

                public override void OnTimer()
                {
                    if (countdown_ > 0)
                    {
                        countdown_--;
                        content_.SetTimerText(countdown_);
                        if (countdown_ == 0)
                        {
                            // The idle limit has been reached; the session ends, and the result of
                            // savePane decides between TimedOut and Done.
                            if (content_.savePane(StateMachine.DataModel, StateMachine.MinGradeToSave))
                                StateMachine.TimedOut();
                            else
                                StateMachine.Done();
                            return;
                        }
                    }

                    // The timer is one-shot and has to be set again on each tick to keep polling
                    // every 2 seconds.
                    StartTimer(2);

                    switch (substate_)
                    {
                        case Substate.INITIAL:
                            Log("Ping..");
                            requestSampleCount();
                            break;

                        case Substate.WAIT:
                            Log("Ping..");
                            requestSampleCount();
                            substate_ = Substate.WAIT_INFLIGHT;
                            break;

                        case Substate.WAIT_FETCH_BUTTON:
                            Log("Ping..");
                            requestSampleCount();
                            substate_ = Substate.WAIT_FETCH_BUTTON_INFLIGHT;
                            break;
                    }
                }

                public override void OnButton1()
                {
                    Button1Label = null;
                    switch (substate_)
                    {
                        case Substate.WAIT_FETCH_BUTTON_INFLIGHT:
                            TopText = "";
                            Button1Label = null;
                            content_.ShowFetching();
                            // The request already pending will deliver the count that starts the
                            // fetch, so no second request is sent here.
                            substate_ = Substate.NEXTWAIT_INFLIGHT;
                            break;

                        case Substate.WAIT_FETCH_BUTTON:
                            TopText = "";
                            Button1Label = null;
                            content_.ShowFetching();
                            substate_ = Substate.NEXTWAIT_INFLIGHT;
                            requestSampleCount();
                            break;

                        case Substate.WAIT_INFLIGHT:
                            content_.savePane(StateMachine.DataModel, StateMachine.MinGradeToSave);
                            StateMachine.Done();
                            break;

                        case Substate.WAIT:
                            content_.savePane(StateMachine.DataModel, StateMachine.MinGradeToSave);
                            StateMachine.Done();
                            break;

                        case Substate.SAVE:
                            content_.savePane(StateMachine.DataModel, StateMachine.MinGradeToSave);
                            StateMachine.Done();
                            break;
                    }
                }

                public void Save()
                {
                    content_.savePane(StateMachine.DataModel, StateMachine.MinGradeToSave);
                }

                protected override void onReading(int n, SpiroResult r)
                {
                    // Tests from before this blow are skipped by reading on until the new numbers
                    // are reached.
                    if (n <= old_sample_count_)
                    {
                        requestReading(false);
                        return;
                    }

                    content_.addResult(n, r, null);
                    requestWaveform();
                }

                protected override void onWaveform(int n, List<double[]> waveform)
                {
                    content_.addWaveform(n, waveform);

                    if (n < new_sample_count_)
                        requestReading(false);
                    else
                        requestEnd(false);
                }

                protected override void onEndOfData()
                {
                    // This is the reply to the end request sent at start, not the end of a fetch;
                    // it only starts polling for a new blow.
                    if (substate_ == Substate.BOGUS_END)
                    {
                        substate_ = Substate.WAIT_INFLIGHT;
                        requestSampleCount();
                        return;
                    }

                    Button1Label = "";

                    bool end = false;
                    bool save = false;
                    string improvement = content_.improvement;

                    // Reaching the desired grade either ends the session or, if it goes on, marks
                    // it for saving. Grade A and reaching MaxBlowRequests always end it.
                    if (SpiroConstants.gradeBetterThanOrEqual(content_.combined_grade, StateMachine.DesiredGrade))
                    {
                        if (StateMachine.StopOnDesiredGrade)
                        {
                            improvement = "";
                            end = true;
                        }
                        else
                        {
                            improvement = "";
                            save = true;
                        }
                    }

                    if (content_.combined_grade == 'A')
                        end = true;

                    if (content_.total_blows >= StateMachine.MaxBlowRequests)
                    {
                        improvement = "";
                        end = true;
                    }

                    TopText = improvement;

                    if (end)
                    {
                        content_.ShowStop();
                        substate_ = Substate.SAVE;
                    }
                    else
                    {
                        content_.ShowBlow();
                        Button1Label = "";
                        // The new count becomes the baseline so the next poll only reacts to a
                        // blow made after this one.
                        old_sample_count_ = new_sample_count_;
                        requestSampleCount();
                        substate_ = Substate.WAIT_INFLIGHT;
                        // The idle countdown restarts after each graded blow.
                        countdown_ = StateMachine.SessionGapSeconds / 2;
                    }
                }
            }
        }
    }
}
