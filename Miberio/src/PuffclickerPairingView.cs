/*
 * Page for pairing a PUFFClicker into the given slot, which starts the shared state machine at the
 * Bluetooth check state.
 */
using System;
using SelviTro;

namespace Miberio
{
    public class PuffclickerPairingView : PuffclickerGenericView
    {
		public PuffclickerPairingView( int slot, string guid, bool track_steps, Action done_action )
            : base(slot, guid, track_steps, done_action)
        {
			StateMachine.State = StateMachine.State_BluetoothCheck;
        }
    }
}
