/*
 * Page for pairing a new BuddyBand2, which starts the shared state machine at the Bluetooth check
 * state.
 */
using System;
using SelviTro;

namespace Miberio
{
	public class BuddyBand2PairingView : BuddyBand2GenericView
	{
		public BuddyBand2PairingView( Action done_action )
			: base( done_action )
		{
			StateMachine.State = StateMachine.State_BluetoothCheck;
		}
    }
}
