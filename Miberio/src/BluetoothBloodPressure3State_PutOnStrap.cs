/*
 * Shows the screen telling the user to put the monitor on, with a Next button that moves to the
 * Read state.
 */
namespace Miberio
{
	class BluetoothBloodPressure3State_PutOnStrap : BluetoothBloodPressure3State
	{
		public BluetoothBloodPressure3State_PutOnStrap(BluetoothBloodPressure3 model) : base(model, "Strap on Monitor")
		{
			TopText = "";
			BottomText = "";
			Button2Label = Vernacular.Catalog.GetString("Next", "Button");
			Content = new BloodPressure3Strap();
			Image = "";
		}

		public override void OnButton2()
		{
			State = (StateMachine as BluetoothBloodPressure3).State_Read;
		}
	}
}
