/*
 * Page that upgrades the PUFFClicker in the given slot. The version goes to the preparation state
 * before that state is entered, so the upload has its target when it starts.
 */
using System;
using SelviTro;

namespace Miberio
{
	public class PuffclickerFirmwareUpgradeView : PuffclickerGenericView
	{
		public PuffclickerFirmwareUpgradeView( int slot, string guid, bool track_steps, FirmwareVersion version_to_download, Action done_action )
            : base(slot, guid, track_steps, done_action)
        {
			StateMachine.State_FirmwarePrep.Setup( version_to_download );
            StateMachine.State = StateMachine.State_FirmwarePrep;
        }
    }
}
