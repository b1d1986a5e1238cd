/*
 * Once Bluetooth is confirmed running, moves to the check screen when the UI delegate asks for it,
 * otherwise straight to the connection instructions.
 */
using SelviTro;

namespace Miberio
{
	public class BuddyBand2UIState_BluetoothCheck : BluetoothCheckStatusState<BuddyBand2UI>
	{
		public BuddyBand2UIState_BluetoothCheck(BuddyBand2UI model) : base(model, null)
		{
		}

		public override void OnBluetoothRunning()
		{
			if(StateMachine.UIDelegate.RunStateCheck())
			{
				State = (DeviceState)StateMachine.State_Check;
			}
			else
			{
				State = (DeviceState)StateMachine.State_ConnectInstructions;
			}
		}
	}
}
