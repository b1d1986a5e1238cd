/*
 * Final results screen; PogoBuddyState_Setup fills it through Setup before switching here.
 */
using Xamarin.Forms;
using Miberio.Core;

namespace Miberio.Core.ViewModels
{
	public class PogoBuddyState_Done : ResultsState
	{
		public PogoBuddyState_Done(PogoBuddyViewModel model)
			: base(model, "Done")
		{
		}

		public override void StateStarted()
		{
			base.StateStarted();
		}
	}
}
