/*
 * Bluetooth status check for the pulse oximeter that moves to Waiting once Bluetooth reports it is
 * running.
 */
using SelviTro;
using Vernacular;

namespace Miberio
{
	public class Ox1State_BluetoothCheck : BluetoothCheckStatusState<BluetoothPulseOx1>
	{
		public Ox1State_BluetoothCheck(BluetoothPulseOx1 model) : base(model, null)
		{

		}

		public override void OnBluetoothRunning()
		{
			State = StateMachine.State_Waiting;
		}
	}
}
