/*
 * Shows a check page and advances to the connection instructions when its Next button is pressed.
 */
using Xamarin.Forms;

namespace Miberio
{
	public interface IBuddyBand2CheckState : IUIState
	{
		void OnNextButton();
	}

	public class BuddyBand2UIState_Check : SelviTro.DeviceState<BuddyBand2UI>, IBuddyBand2CheckState
	{
		/// <summary>
		/// Created on the first GetSlide call and reused afterwards, so the same page instance is
		/// returned every time.
		/// </summary>
		Xamarin.Forms.View slide_;

		public BuddyBand2UIState_Check(BuddyBand2UI model) : base(model, null)
		{
		}

		public View GetSlide()
		{
			if(slide_ == null)
			{
				slide_ = new BuddyBand2CheckPage(this);
			}

			return slide_;
		}

		public void OnNextButton()
		{
			State = (SelviTro.DeviceState)StateMachine.State_ConnectInstructions;
		}
	}
}
