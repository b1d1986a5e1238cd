/*
 * Shows the delegate's instruction view and, when that view reports completion through OnComplete,
 * moves on to the not-connected scanning state.
 */
using Xamarin.Forms;

namespace Miberio
{
	public class BuddyBand2UIState_ConnectInstructions : SelviTro.DeviceState<BuddyBand2UI>, IUIState
	{
		public BuddyBand2UIState_ConnectInstructions(BuddyBand2UI model) : base(model, null)
		{
		}

		public void OnComplete()
		{
			State = (SelviTro.DeviceState)StateMachine.State_NotConnected;
		}

		public View GetSlide()
		{
			return StateMachine.UIDelegate.GetInstructionView(OnComplete);
		}

        public override void StateStarted()
        {
            base.StateStarted();
        }
	}
}
