/*
 * Takes one reading from the paired monitor. It finds the monitor by scan or connects by stored
 * UUID, answers its challenge with the stored password, sends the time, and collects measurement
 * records until the monitor disconnects. On a disconnect after at least one record, the last
 * record is stored if it is no older than one minute before this state began; otherwise the TooOld
 * state is shown. Any other disconnect, or an abort from the screen, leads to Failed. The screen's
 * timeout runs from state start until connection or until the state ends.
 */
using System;
using System.Collections.Generic;
using SelviTro;

namespace Miberio
{
    class BluetoothBloodPressure3State_Read : BluetoothBloodPressure3State
    {
        enum Substate { SCANNING, CONNECT, GOT_CHALLENGE, WAIT_FOR_CHALLENGE, SENT_TIME, WAIT_FOR_DATA,  WAIT_FOR_MORE_DATA }

        Substate substate_;

        void SetSubstate(Substate s)
        {
            substate_ = s;
            Log("Entered substate {0}", s);
        }

        double bp_sys_;
        double bp_dia_;
        double bp_pulse_;
        double bp_mean_art_;


        DateTime bp_timestamp_;
        DateTime start_timestamp_;

        public BluetoothBloodPressure3State_Read(BluetoothBloodPressure3 model) : base(model, "Connect to monitor")
        {
            Image = "";
            TopText = "";
            BottomText = "";
            // OnAbort is handed to the screen as its abort callback.
            Content = new BloodPressure3Reading(BloodPressure3Constants.INSTRUCTION_S, BloodPressure3Constants.WARNING_S, OnAbort);
        }

        public override void StateStarted()
        {
            (Content as BloodPressure3Reading).StartTimeout();
            start_timestamp_ = DateTime.Now;
            seen_other_ = false;
            // The scan path checks the advertised name against the account id. The direct path
            // relies on the stored UUID and passes only svc1.
            if ((StateMachine as BluetoothBloodPressure3).READ_VIA_SCAN)
            {
                SetSubstate(Substate.SCANNING);
                StateMachine.Bluetooth.startScanning();
            }
            else
            {
                StateMachine.Bluetooth.connectDevice(StateMachine.CurrentDevice.UUID, BloodPressure3Constants.svc1);
                SetSubstate(Substate.CONNECT);
            }
        }

        public override void StateEnded()
        {
            (Content as BloodPressure3Reading).StopTimeout();
        }

        public override void OnBluetoothDeviceConnected()
        {
            if (substate_ == Substate.CONNECT)
            {
                (Content as BloodPressure3Reading).StopTimeout();
                StateMachine.Bluetooth.startNotifying(BloodPressure3Constants.read2_char);
                StateMachine.Bluetooth.startNotifying(BloodPressure3Constants.read1_char);
                SetSubstate(Substate.WAIT_FOR_CHALLENGE);
            }
        }

        private void OnAbort()
        {
            Log("Abort signal from UI");
            // Ignores an abort that arrives after this state has been left.
            if (State == (StateMachine as BluetoothBloodPressure3).State_Read)
            {
                StateMachine.Bluetooth.resetToIdle();
                State = (StateMachine as BluetoothBloodPressure3).State_Failed;
            }
        }

        private bool seen_other_ = false;

        public override void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
        {
            if (substate_ == Substate.SCANNING)
            {
                if (!services.CheckForService(BloodPressure3Constants.primary_svc)) return;
                // Only names starting with "0" are considered here, while pairing looks for "1".
                if (string.IsNullOrEmpty(name) || !name.StartsWith("0")) return;
                byte[] accountid = new byte[4];
                uint2bytes(StateMachine.CurrentDevice.AccountID, accountid, 0);
                // The expected name suffix is the four account id bytes as uppercase hex, in the
                // order uint2bytes wrote them; bytes 00 01 51 80 give "00015180".
                string devname = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", accountid[0], accountid[1], accountid[2], accountid[3]);
                // A name ending in eight zeros from the paired UUID goes straight to WrongUser.
                // From another monitor, or with a foreign suffix, only the screen is warned and
                // scanning goes on.
                if (name.EndsWith("00000000"))
                {
                    if (uuid == StateMachine.CurrentDevice.UUID)
                    {
                        State = (StateMachine as BluetoothBloodPressure3).State_WrongUser;
                        return;
                    }
                    else
                    {
                        seen_other_ = true;
                        (Content as BloodPressure3Reading).WrongUser();
                    }
                }
                else if (!name.EndsWith(devname))
                {
                    seen_other_ = true;
                    (Content as BloodPressure3Reading).WrongUser();
                }
                else
                {
                    // Connects only when the suffix matches this account.
                    StateMachine.Bluetooth.connectDevice(uuid, BloodPressure3Constants.svc1, BloodPressure3Constants.svc2);
                    SetSubstate(Substate.CONNECT);
                }
            }
        }

        private uint challenge_;

        public override void OnTimer()
        {
            if (substate_ == Substate.GOT_CHALLENGE)
            {
                byte[] toSend = new byte[5] { 32, 0, 0, 0, 0 };
                // This is the same XOR answer as in pairing, using the stored password. A new
                // challenge that arrives before the 2 second timer fires replaces challenge_.
                uint response = StateMachine.CurrentDevice.Password ^ challenge_;
                toSend[0] = 32;
                uint2bytes(response, toSend, 1);
                StateMachine.Bluetooth.writeCharacteristic(BloodPressure3Constants.write1_char, toSend);
                dumpMessage(toSend, string.Format("write response passwd {0:X8}", StateMachine.CurrentDevice.Password));
                ResponseAcked(false);
            }
        }

        public override void OnReadChallenge(byte[] bytes)
        {
            if (substate_ == Substate.WAIT_FOR_CHALLENGE || substate_ == Substate.GOT_CHALLENGE)
            {
                SetSubstate(Substate.GOT_CHALLENGE);
                challenge_ = bytes2uint(bytes, 1);
                StartTimer(2);
            }
        }

        public override void OnReadData(byte[] bytes)
        {
            if (substate_ == Substate.WAIT_FOR_DATA || substate_ == Substate.WAIT_FOR_MORE_DATA)
            {
                // Values are little-endian 16-bit pairs; bytes 0x78, 0x00 give 120.
                bp_sys_ = bytes[1] + (bytes[2] << 8);
                bp_dia_ = bytes[3] + (bytes[4] << 8);
                bp_mean_art_ = bytes[5] + (bytes[6] << 8);
                // Seconds since Epoch start at offset 7; a value of 86400 puts the timestamp one
                // day after it.
                uint secs = bytes2uint(bytes, 7);
                bp_pulse_ = bytes[11] + (bytes[12] << 8);
                int movement = 255 - bytes[13];
                bp_timestamp_ = (StateMachine as BluetoothBloodPressure3).Epoch.AddSeconds((double)secs);
                // Each record overwrites the previous values, so the last one received is the one
                // stored.
                SetSubstate(Substate.WAIT_FOR_MORE_DATA);
                Log("Reading {0}/{1} pulse {2} at {3}", bp_sys_, bp_dia_, bp_pulse_, bp_timestamp_);
                // may turn up more
            }
        }

        public override void OnBluetoothDataSent(Guid characteristic) 
        {  
            if (substate_ == Substate.GOT_CHALLENGE) ResponseAcked(true);
            else if (substate_ == Substate.SENT_TIME) TimeAcked(true);
        }
   
        private void TimeAcked(bool from_stack)
        {
            if (from_stack == StateMachine.ACK_FROM_STACK)
            {
                SetSubstate(Substate.WAIT_FOR_DATA);
            }
        }

        private void ResponseAcked(bool from_stack)
        {
            if (from_stack == StateMachine.ACK_FROM_STACK)
            {
                // Once the response is accepted, the time is sent, and data is then expected.
                SendTime();
                SetSubstate(Substate.SENT_TIME);
                TimeAcked(false);
            }
        }

        public override void OnBluetoothDeviceDisconnected()
        {
            if (substate_ == Substate.WAIT_FOR_MORE_DATA)
            {
                // Example: a start at 10:00:00 sets the limit at 09:59:00; a record stamped
                // 09:58:30 goes to TooOld, and one stamped 09:59:30 is stored.
                DateTime measurement_time = start_timestamp_.AddMinutes(-1);
                
                if (bp_timestamp_ < measurement_time)
                {
                    // record isnt new
                    State = (StateMachine as BluetoothBloodPressure3).State_TooOld;
                }
                else
                {
                    // The key is the same prefix the view reports in Done, followed by the stored
                    // serial number.
                    string key = string.Format("{0}/{1}", "bloodpressure/bloodpressure3", StateMachine.CurrentDevice.SerialNo);
                    (StateMachine as BluetoothBloodPressure3).DataModel.SetData(key, Guid.NewGuid(), bp_timestamp_, bp_timestamp_,
                                                       null, new Dictionary<string, object>()
                                                       {
                                                           {"Systolic-Blood-Pressure", bp_sys_},
                                                           {"Diastolic-Blood-Pressure", bp_dia_},
                                                           {"Pulse", bp_pulse_}
                                                       });
                    Done();
                }
            }
            else
            {
                // A disconnect in any substate other than WAIT_FOR_MORE_DATA means no record
                // arrived, and it counts as failure.
                State = (StateMachine as BluetoothBloodPressure3).State_Failed;
            }        
        }
    }
}
