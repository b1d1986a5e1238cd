/*
 * Results screen for the scales, filled in by the wait state before it switches here.
 */
namespace Miberio.Core.ViewModels
{
    public class ScalesState_Done : ResultsState
	{
		public ScalesState_Done(BluetoothSmartScalesViewModel model) : base(model, "Done")
        {
        }
    }
}
