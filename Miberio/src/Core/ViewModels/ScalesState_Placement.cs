namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// First scales step; it also serves as the reset point before scanning again.
    /// </summary>
    public class ScalesState_Placement : BluetoothSmartScalesState
	{
		public ScalesState_Placement(BluetoothSmartScalesViewModel model) : base(model, "Placement")
		{
			Button1Label = "Next";
			Button1Style = "Next";

			TopText = "Place scales on a suitable surface, then press next.";
			BottomText = "A Wood, lino, tiled, or other hard floor is required.";
            Image = "scales_good_bad.jpg";
		}

		public override void StateStarted ()
		{
			base.StateStarted ();

			// Be sure to put the bluetooth into an idle state (by calling resetToIdle), before switching state back to scan
			this.Model.Bluetooth.resetToIdle ();
		}

		public override void OnButton1 ()
		{
			State = this.Model.State_Scan;
		}
    }
}
