/*
 * Shows a check page that is created on first use and reused afterwards. The page's Next action
 * moves to the placement instructions.
 */
using Xamarin.Forms;

using Newtonsoft.Json;

using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
	public class ScalesState_Check : DeviceState<BluetoothSmartScales>, IBluetoothScalesCheckState
	{
		View slide_;

		public ScalesState_Check(BluetoothSmartScales model) : base(model)
		{
		}

		public View GetSlide()
		{
			// The page is created once, so later visits show the same page instance.
			if (slide_ == null) {
				slide_ = new BluetoothScalesCheckPage (this);
			}
			return slide_;
		}

		public void OnNextButton()
		{
			State = this.StateMachine.State_Placement;
		}

	}
}
