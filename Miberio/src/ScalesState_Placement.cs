/*
 * Tells the user to set the scales on a hard floor. Next moves on to scanning.
 */
using Xamarin.Forms;

using Newtonsoft.Json;

using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
	public class ScalesState_Placement : GenericState<BluetoothSmartScales>
	{
		public ScalesState_Placement(BluetoothSmartScales model) : base(model)
		{
			Button1Label = Vernacular.Catalog.GetString ("Next", "Button");
			TitleText = Vernacular.Catalog.GetString("Take a reading...");
			TopText = Vernacular.Catalog.GetString ("Place scales on a suitable surface, then press next.");
			BottomText = Vernacular.Catalog.GetString ("A wood, lino, tiled, or other hard floor is required.");
			Image = "scales_good_bad.png";
		}

		public override void StateStarted() 
		{
			base.StateStarted ();
		}

		public override void OnButton1() 
		{
			State = this.StateMachine.State_Scan;
		}
			
	}
}
