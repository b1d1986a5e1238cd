/*
 * Results screen named "Done", with all behaviour inherited from ResultsState.
 */
namespace Miberio.Core.ViewModels
{
	public class PulseOx2State_Done: ResultsState
	{
		public PulseOx2State_Done(BluetoothPulseOx2ViewModel model): base(model, "Done")
		{
		}
	}
}
