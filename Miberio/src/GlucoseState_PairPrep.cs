/*
 * Shows pairing instructions in a carousel. Pressing Next moves on to the scanning state.
 */
using Xamarin.Forms;

using Newtonsoft.Json;

using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
	public class GlucoseState_PairPrep : GenericBluetoothState<BlutoothGlucose>
	{
		public GlucoseState_PairPrep(BlutoothGlucose model) : base(model)
		{
			TitleText = Vernacular.Catalog.GetString ("Pairing with your Meter");
			TopText = Vernacular.Catalog.GetString ("Please put your meter in pairing mode. When ready, press 'Next'");
			BottomText = Vernacular.Catalog.GetString ("Scroll through the instructions below to remind yourself of the pairing process.");
			Content = new GlucosePairingCarousel();
			Button1Label = Vernacular.Catalog.GetString ("Next");
		}

		public override void OnButton1() 
		{
			State = StateMachine.State_Pair;
		}
	}
}
