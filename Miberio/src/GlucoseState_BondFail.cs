/*
 * Shown after bonding with the glucose meter fails. On entry it resets Bluetooth to idle, and its
 * Next button restarts pairing from the preparation step.
 */
using Xamarin.Forms;

using Newtonsoft.Json;

using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
	public class GlucoseState_BondFail : GenericBluetoothState<BlutoothGlucose>
	{
		public GlucoseState_BondFail(BlutoothGlucose model) : base(model)
		{
			TitleText = Vernacular.Catalog.GetString ("Pairing with your Meter");
			TopText = Vernacular.Catalog.GetString ("Bonding Failed. Press next to try again.");
			Button1Label = Vernacular.Catalog.GetString ("Next");
		}

		public override void StateStarted() 
		{
			StateMachine.Bluetooth.resetToIdle ();
		}

		public override void OnButton1 ()
		{
			State = StateMachine.State_PairPrep;
		}

	}
}
