/*
 * Slides in the page of each entered state that has a UI, unless that page is already on top.
 */
using SelviTro;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Miberio
{
	public abstract class StateMachineView : SlidingView, IStateMachineDelegate
    {
		public abstract void Done();

		public void	StateEntered(DeviceState new_state)
		{
			var uiState = new_state as IUIState;
			if (uiState != null) {
				var page = uiState.GetSlide ();
				if (CurrentTop () != page) {
					// Empty continuation, so the replace is not awaited.
					Replace( page, Direction.RightToLeft ).ContinueWith( (t) =>
					{
					} );
				}
			}
		}
    }
}
