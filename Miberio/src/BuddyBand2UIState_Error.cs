/*
 * Error screen shown when the device can't be reached. Both buttons, Try Again and Try Another,
 * return to the connect instructions state. Its texts are built once in the constructor from the
 * delegate's device name.
 */
namespace Miberio
{
	public class BuddyBand2UIState_Error : GenericBluetoothState<BuddyBand2UI>
	{
		public BuddyBand2UIState_Error( BuddyBand2UI model )
			: base( model, null )
		{
			TopText = Vernacular.Catalog.Format( Vernacular.Catalog.GetString( "Can't connect to the {0}." ),
			                                    StateMachine.UIDelegate.DeviceName() );

			BottomText = Vernacular.Catalog.Format( Vernacular.Catalog.GetString( "Please make sure the batteries are charged and the {0} isn't being used by any other device." ),
				StateMachine.UIDelegate.DeviceName() );

			Button1Label = Vernacular.Catalog.GetString( "Try Again" );
			Button2Label = Vernacular.Catalog.Format( Vernacular.Catalog.GetString( "Try Another {0}" ),
				StateMachine.UIDelegate.DeviceName() );
		}

		public override void OnButton1()
		{
			State = StateMachine.State_ConnectInstructions;
		}

		public override void OnButton2()
		{
			State = StateMachine.State_ConnectInstructions;
		}
    }
}
