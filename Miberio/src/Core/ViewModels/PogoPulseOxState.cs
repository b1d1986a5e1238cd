/*
 * Same pattern for a PogoPulseOxViewModel: after base handling of either disconnect, State is set
 * to the model's error state, so that assignment comes last.
 */
namespace Miberio.Core.ViewModels
{
    public class PogoPulseOxState : PogoDeviceState
    {
        public PogoPulseOxState(PogoPulseOxViewModel model, string name)
           : base(model, name)
        {

        }

        public PogoPulseOxViewModel Model
        {
            // The cast throws if RawModel holds another type.
            get { return (PogoPulseOxViewModel)RawModel; }
        }
        public override void OnPogoDisconnected()
        {
            base.OnPogoDisconnected();
            State = Model.State_Error;
        }
        public override void OnPogoUSBDisconnected()
        {
            base.OnPogoUSBDisconnected();
            State = Model.State_Error;
        }
    }
}
