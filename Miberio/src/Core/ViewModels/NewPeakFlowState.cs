
/*
 * Wraps a PogoNewPeakFlowViewModel in a PogoDeviceState and exposes it through a typed Model
 * property that casts the base RawModel.
 */
namespace Miberio.Core.ViewModels
{
    public class NewPeakFlowState : PogoDeviceState
    {
        public NewPeakFlowState(PogoNewPeakFlowViewModel model, string name) : base(model, name)
        {
            
        }

        public new PogoNewPeakFlowViewModel Model
        {
            get
            {
                return (PogoNewPeakFlowViewModel)this.RawModel;
            }
        }
       
    }
}
