/*
 * Error state for the scales flow, with all its content on an error page. Button 1 goes back to
 * the check page, and button 2 retries scanning directly.
 */
using Xamarin.Forms;

using Newtonsoft.Json;

using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
	public class ScalesState_Error : GenericState<BluetoothSmartScales>
	{
		public ScalesState_Error(BluetoothSmartScales model) : base(model, "Error")
		{
			TopText = Vernacular.Catalog.GetString ("");
			BottomText = Vernacular.Catalog.GetString ("");
			Button1Label = Vernacular.Catalog.GetString ("");
			Content = new ScalesErrorPage (this);
		}

		public override void StateStarted() 
		{
			base.StateStarted ();
		}

		public override void OnButton1() 
		{
			State = StateMachine.State_Check;
		}

		public override void OnButton2() 
		{
			State = StateMachine.State_Scan;
		}

	}
}
