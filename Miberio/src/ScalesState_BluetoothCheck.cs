/*
 * After Bluetooth is running, the local "scales-skip-check" flag chooses the next step. When it is
 * set, the flow goes straight to scanning; otherwise it shows the check page.
 */
using System;
using SelviTro;

namespace Miberio
{
	public class ScalesState_BluetoothCheck : BluetoothCheckStatusState<BluetoothSmartScales>
	{
		public ScalesState_BluetoothCheck (BluetoothSmartScales model) : base (model, null)
		{
		}

		public override void OnBluetoothRunning ()
		{
			Boolean skip = StateMachine.DataModel.GetBoolLocalParameter ("scales-skip-check", false);

			if (skip) {
				State = this.StateMachine.State_Scan;
			} else {
				State = this.StateMachine.State_Check;
			}
		}
		
	}
}
