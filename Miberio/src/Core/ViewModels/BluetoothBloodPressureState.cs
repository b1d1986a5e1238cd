using System;

namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// A step of the blood pressure monitor screen, with typed access to its view model. The
    /// monitor's messages are handed on by characteristic and first byte, as in the main
    /// BluetoothBloodPressureState.
    /// </summary>
    public class BluetoothBloodPressureState : BluetoothDeviceState
    {
        public BluetoothBloodPressureState(BluetoothBloodPressureViewModel model, string name) : base(model, name)
        {
        }

        public BluetoothBloodPressureViewModel Model
        {
            get { return (BluetoothBloodPressureViewModel) RawModel; }
        }

        public virtual void OnReadPassword(byte[] bytes) { }
        public virtual void OnReadChallenge(byte[] bytes) { }
        public virtual void OnReadData(byte[] bytes) { }

        public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
        {
            if (characteristic.Equals(BloodPressureContants.read1_char)) {
                if (data[0] == 0xa0) {
                    OnReadPassword(data);
                } else if (data[0] == 0xa1) {
                    OnReadChallenge(data);
                }
            } else if (characteristic.Equals(BloodPressureContants.read2_char)) {
                if (data[0] == 0x3e) {
                    OnReadData(data);
                }
            }
        }
    }
}
