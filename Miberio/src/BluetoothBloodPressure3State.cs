/*
 * Drives the screens and the Bluetooth exchange for a blood pressure monitor as a set of states
 * that share one BluetoothBloodPressure3 state machine. The check state and the setup state both
 * route on whether a device with a non-empty UUID is stored. Without one, the flow goes to HowTo
 * or Pair; with one, it goes to Setup or PutOnStrap. The shared base state turns incoming
 * characteristic notifications into per-message hooks and packs outgoing commands lowest byte
 * first. It also sends the flow to the failed state on disconnect unless a subclass overrides
 * that.
 */
using System;
using System.Text;
using System.Threading;

namespace Miberio
{
    /// <summary>
    /// Read-only record of one dose: all four values are fixed by the constructor and exposed only
    /// through getters.
    /// </summary>
    class DoseObject
    {
        private string guid;
        private DateTime date;
        string batchNick;
        string medName;

        public string Guid
        {
            get
            {
                return guid;
            }
        }

        public DateTime Date
        {
            get
            {
                return date;
            }
        }

        public string BatchNick
        {
            get
            {
                return batchNick;
            }
        }

        public string MedName
        {
            get
            {
                return medName;
            }
        }

        public DoseObject(string _guid, DateTime _date, string _batchNick, string _medName)
        {
            guid = _guid;
            date = _date;
            batchNick = _batchNick;
            medName = _medName;
        }
    }

    /// <summary>
    /// Stored details of a paired monitor. The routing checks below treat a UUID equal to
    /// Guid.Empty as no paired device, the same as a null device.
    /// </summary>
    public class BloodPressure3Device
    {
        public uint Password;
        public uint AccountID;
        public string SerialNo;
        public Guid UUID { get; set; }
    }

    public class BluetoothBloodPressure3State_BluetoothCheck : BluetoothCheckStatusState<BluetoothBloodPressure3>
    {
        /// <summary>
        /// Passes a null name to the base check state.
        /// </summary>
        public BluetoothBloodPressure3State_BluetoothCheck(BluetoothBloodPressure3 model) : 
            base(model, null)
        {
        }

        /// <summary>
        /// Runs once Bluetooth is reported on. A missing device or an empty UUID sends the user to
        /// the instructions first; otherwise the flow goes straight to setup.
        /// </summary>
        public override void OnBluetoothRunning()
        {
            if (StateMachine.CurrentDevice == null || StateMachine.CurrentDevice.UUID.Equals(Guid.Empty))
                State = StateMachine.State_HowTo;
            else
                State = StateMachine.State_Setup;
        }
    }

    public class BluetoothBloodPressure3State : GenericBluetoothState<BluetoothBloodPressure3>
    {
        public BluetoothBloodPressure3State(BluetoothBloodPressure3 model, String name) :
            base(model, name)
        {
        }

        /// <summary>
        /// The base reacts to the disconnect first, then every subclass that does not override this
        /// moves to the failed state.
        /// </summary>
        public override void OnBluetoothDeviceDisconnected()
        {
            base.OnBluetoothDeviceDisconnected();
            State = StateMachine.State_Failed;
        }

        /// <summary>
        /// Hooks for each kind of incoming message, empty here, so a message arriving in a state
        /// that does not override its hook is dropped after logging.
        /// </summary>
        public virtual void OnReadPassword(byte[] bytes)
        { }

        public virtual void OnReadChallenge(byte[] bytes)
        { }

        public virtual void OnReadData(byte[] bytes)
        { }

        public virtual void OnUserInfo(byte[] bytes)
        { }

        public virtual void OnSerialNumber(byte[] bytes)
        { }

        /// <summary>
        /// Reads four bytes starting at offset, lowest byte first, so the array must hold index
        /// offset+3. Example: 0x01,0x02,0x00,0x00 gives 1 + (2 &lt;&lt; 8) = 513.
        /// </summary>
        public uint bytes2uint(byte[] bytes, int offset)
        {
            byte b0 = bytes[offset + 0];
            byte b1 = bytes[offset + 1];
            byte b2 = bytes[offset + 2];
            byte b3 = bytes[offset + 3];
            uint u0 = (uint)b0;
            uint u1 = (uint)b1;
            uint u2 = (uint)b2;
            uint u3 = (uint)b3;

            return (u0 + (u1 << 8) + (u2 << 16) + (u3 << 24));
        }

        /// <summary>
        /// Inverse of bytes2uint: writes val into bytes[offset] to bytes[offset+3], lowest byte
        /// first, so 513 becomes 0x01,0x02,0x00,0x00.
        /// </summary>
        public void uint2bytes(uint val, byte[] bytes, int offset)
        {
            bytes[offset+0]=(byte)(val & 0x000000FF);
            bytes[offset+1]=(byte)((val & 0x0000FF00) >> 8);
            bytes[offset+2]=(byte)((val & 0x00FF0000) >> 16);
            bytes[offset+3]=(byte)((val & 0xFF000000) >> 24);
        }

        /// <summary>
        /// Sends a five-byte command whose first byte is 0x22 and whose other four bytes stay zero.
        /// </summary>
        public void Send22()
        {
            byte[] command = new byte[5];
            command[0]=0x22;
            StateMachine.Bluetooth.writeCharacteristic(BloodPressure3Constants.write1_char, command);
            dumpMessage(command, "sent");
        }

        public void SendTime()
        {
            // Seconds elapsed since StateMachine.Epoch, truncated to whole seconds.
            UInt32 time = (UInt32)(DateTime.Now - StateMachine.Epoch).TotalSeconds;
            byte[] command = new byte[5];
            uint b0 = time & 0xFFu;
            uint b1 = (time & 0xFF00u) >> 8;
            uint b2 = (time & 0xFF0000u) >> 16;
            uint b3 = (time & 0xFF000000u) >> 24;
            // Command byte 2, followed by the seconds lowest byte first, the same layout
            // uint2bytes would write at offset 1. Example: 300 s is 0x12C and is sent as
            // 2,0x2C,0x01,0x00,0x00.
            command[0]=2;
            command[1]=(byte)b0;
            command[2]=(byte)b1;
            command[3]=(byte)b2;
            command[4]=(byte)b3;
            
            StateMachine.Bluetooth.writeCharacteristic(BloodPressure3Constants.write1_char, command);
            dumpMessage(command, "sent time");
        }

        /// <summary>
        /// Routes each notification by characteristic, and on read1_char also by its first byte, so
        /// data must hold at least one byte there. A read1_char message with any other first byte
        /// reaches no hook.
        /// </summary>
        public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
        {
            dumpMessage(data, "received");
            if (characteristic.Equals(BloodPressure3Constants.read1_char))
            {
                if (data[0] == 0xA0)
                {
                    Log("Received password");
                    OnReadPassword(data);
                    return;
                }
                if (data[0] == 0xA1)
                {
                    Log("received challenge");
                    OnReadChallenge(data);
                    return;
                }
                if (data[0] == 0x83)
                {
                    Log("received user info");
                    OnUserInfo(data);
                    return;
                }
            }
            if (characteristic.Equals(BloodPressure3Constants.read2_char))
            {
                Log("Received Measurement");
                OnReadData(data);
            }
            if (characteristic.Equals(BloodPressure3Constants.di_serialno_char))
            {
                Log("Received Serial Number");
                OnSerialNumber(data);
            }
        }
    }

    class BluetoothBloodPressure3State_HowTo : BluetoothBloodPressure3State
    {
        public BluetoothBloodPressure3State_HowTo(BluetoothBloodPressure3 model) :
            base(model, "HowTo")
        {
            // Top text, image and bottom text stay empty; the BloodPressure3HowTo content carries
            // the instructions.
            TopText = "";
            Image = "";
            BottomText = "";
            Button1Label = Vernacular.Catalog.GetString("Cancel", "Button");
            Button2Label = Vernacular.Catalog.GetString("Next", "Button");
            Content = new BloodPressure3HowTo();
            SlidePadding = new Xamarin.Forms.Thickness(10.0, 0.0, 10.0, 10.0);
        }

        public override void OnButton2()
        {
            State = StateMachine.State_Setup;
        }

        /// <summary>
        /// Cancel leaves the flow by popping the page directly.
        /// </summary>
        public override void OnButton1()
        {
            CommonApp.CurrentCommonApp.PopDirect();
        }
    }

    class BluetoothBloodPressure3State_Setup : BluetoothBloodPressure3State
    {
        public BluetoothBloodPressure3State_Setup(BluetoothBloodPressure3 model) :
            base(model, "Setup")
        {
            TopText = "";
            Image = "";
            BottomText = "";
            Content = new BloodPressure3Prepare();
            SlidePadding = new Xamarin.Forms.Thickness(10.0, 0.0, 10.0, 10.0);
            if (model.CurrentDevice == null)
            {
                Button1Label = Vernacular.Catalog.GetString("Change Monitor", "Button");
                Button2Label = Vernacular.Catalog.GetString("Next", "Button");
            }
            else
            {
                Button1Label = Vernacular.Catalog.GetString("Change Monitor", "Button");
                Button2Label = Vernacular.Catalog.GetString("Next", "Button");
            }
        }

        /// <summary>
        /// Each time setup starts, the Bluetooth layer is reset to idle before any pairing or
        /// measuring step follows.
        /// </summary>
        public override void StateStarted()
        {
            StateMachine.Bluetooth.resetToIdle();
        }

        /// <summary>
        /// Next goes to pairing when no usable device is stored, and otherwise straight to the
        /// strap step.
        /// </summary>
        public override void OnButton2()
        {
                if (StateMachine.CurrentDevice == null || StateMachine.CurrentDevice.UUID.Equals(Guid.Empty))
                    State = StateMachine.State_Pair;
                else
                    State = StateMachine.State_PutOnStrap;
        }

        /// <summary>
        /// Change Monitor clears the stored device before calling Change, so whatever follows sees
        /// CurrentDevice as null.
        /// </summary>
        public override void OnButton1()
        {
            StateMachine.CurrentDevice = null;
            StateMachine.Change();
        }
    }
}
