/*
 * Three end states for an attempt that went wrong: a general failure, a reading older than
 * allowed, and a monitor answering for another user. Each shows its own error screen with a Next
 * button. All three send the user back to the Setup state rather than retrying the read directly.
 */
namespace Miberio
{
    class BluetoothBloodPressure3State_Failed : BluetoothBloodPressure3State
    {
        public BluetoothBloodPressure3State_Failed(BluetoothBloodPressure3 model) : base(model, "Failed")
        {
            TopText = "";
            BottomText = "";
            Button2Label = Vernacular.Catalog.GetString("Next", "Button");
            Image = "";
            Content = new BloodPressure3Error();

        }

        public override void OnButton2()
        {
            State = (StateMachine as BluetoothBloodPressure3).State_Setup;
        }
    }

    class BluetoothBloodPressure3State_TooOld : BluetoothBloodPressure3State
    {
        /// <summary>
        /// Shares the "Failed" title with the other two states; only the content screen tells them
        /// apart.
        /// </summary>
        public BluetoothBloodPressure3State_TooOld(BluetoothBloodPressure3 model) : base(model, "Failed")
        {
            TopText = "";
            BottomText = "";
            Button2Label = Vernacular.Catalog.GetString("Next", "Button");
            Image = "";
            Content = new BloodPressure3ErrorTiming();
        }

        public override void OnButton2()
        {
            State = (StateMachine as BluetoothBloodPressure3).State_Setup;
        }
    }

    class BluetoothBloodPressure3State_WrongUser : BluetoothBloodPressure3State
    {
        public BluetoothBloodPressure3State_WrongUser(BluetoothBloodPressure3 model) : base(model, "Failed")
        {
            TopText = "";
            BottomText = "";
            Button2Label = Vernacular.Catalog.GetString("Next", "Button");
            Image = "";
            Content = new BloodPressure3ErrorUser();
        }

        public override void OnButton2()
        {
            State = (StateMachine as BluetoothBloodPressure3).State_Setup;
        }
    }

}
