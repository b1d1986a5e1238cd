/*
 * Hosts the band screens as a set of state objects. The constructor builds one instance of each
 * state, all sharing this model. It then picks the first state from the service status, with
 * NOT_CONNECTED leading to the not-connected screen and any other status to the status screen.
 * After that, each status-changed message from the band service is forwarded to whichever current
 * state implements IBuddyBand2UIState.
 */
using System;
using System.Collections.Generic;
using Miberio.Core.Interfaces;
using Xamarin.Forms;
using Miberio.Core;
using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
	public class BuddyBand2UIViewModel : BluetoothForegroundViewModel
	{
        public BuddyBand2UIState_Status State_Status;
        public BuddyBand2UIState_NotConnected State_NotConnected;
        public BuddyBand2UIState_Pair1 State_Pair1;
        public BuddyBand2UIState_Error State_Error;
        public BuddyBand2UIState_Upgrade State_Upgrade;
        public BuddyBand2UIState_OnlineUpgrade State_OnlineUpgrade;
        public List<Guid> RejectedDevices = new List<Guid>();
		public IBuddyBand2 BuddyBand2Service { get; private set; }

        public BuddyBand2UIViewModel(IBuddyBand2 bb,IBluetoothManager bt, INavigator nav, IAuthenticationService auth, IHealthDataService upload) : base(bt,nav,auth,upload,"BuddyBand2")
        {
            this.BuddyBand2Service = bb;
            this.BuddyBand2Service.PingBuddyBand2();
            // The states are built after BuddyBand2Service is set and before CurrentState is
            // chosen, since the choice on the next lines refers to them.
            this.State_Status = new BuddyBand2UIState_Status(this);
            this.State_NotConnected = new BuddyBand2UIState_NotConnected(this);
            this.State_Pair1 = new BuddyBand2UIState_Pair1(this);
            this.State_Error = new BuddyBand2UIState_Error(this);
            this.State_Upgrade = new BuddyBand2UIState_Upgrade(this);
            this.State_OnlineUpgrade = new BuddyBand2UIState_OnlineUpgrade(this);
			this.CurrentState = (this.BuddyBand2Service.GetStatus () == BuddyBand2Status.NOT_CONNECTED) ? this.State_NotConnected : this.State_Status;
            // A null source accepts the message from any IBuddyBand2 sender.
            MessagingCenter.Subscribe<IBuddyBand2>(this, Messages.BuddyBand2StatusChanged, (sender) =>
            {
                // A current state that does not implement the interface simply ignores the change.
                if ((this.CurrentState is IBuddyBand2UIState)) (this.CurrentState as IBuddyBand2UIState).BuddyBand2StatusChanged();
            }, null);
			this.HelpKey = "help_buddyband2";
        }
    }
}
