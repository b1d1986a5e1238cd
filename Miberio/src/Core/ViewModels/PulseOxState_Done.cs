/*
 * Results screen for the oximeter, filled in by Collecting before it switches here.
 */
namespace Miberio.Core.ViewModels
{
	public class PulseOxState_Done : ResultsState
	{
		public PulseOxState_Done (BluetoothPulseOxViewModel model) : base(model, "Done")
		{

		}
    }
}
