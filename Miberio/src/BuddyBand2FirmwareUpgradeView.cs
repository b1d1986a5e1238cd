/*
 * Page that starts a BuddyBand2 firmware upgrade by giving the target version to the preparation
 * state and entering that state at once.
 */
using System;
using SelviTro;

namespace Miberio
{
	public class BuddyBand2FirmwareUpgradeView : BuddyBand2GenericView
	{
		public BuddyBand2FirmwareUpgradeView( FirmwareVersion version_to_download, Action done_action )
			: base( done_action )
		{
			StateMachine.State_FirmwarePrep.Setup( version_to_download );
			StateMachine.State = StateMachine.State_FirmwarePrep;
		}
    }
}
