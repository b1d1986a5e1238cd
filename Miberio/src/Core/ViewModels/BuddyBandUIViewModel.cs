/*
 * View model for pairing a BuddyBand. It builds one instance of each screen state; those states
 * share RejectedDevices and LastDevice through it and move between each other through these
 * fields. It starts on the scan screen when the service reports NOT_CONNECTED, else on the status
 * screen. Status-change messages from the service reach the current state only if it implements
 * IBuddyBandUIState.
 */
using System;
using System.Collections.Generic;
using Xamarin;
using System.Timers;
using Miberio;
using Xamarin.Forms;
using Miberio.Core.Interfaces;
using Miberio.Interfaces;


namespace Miberio.Core.ViewModels
{
	public class BuddyBandUIViewModel : BluetoothForegroundViewModel
	{
		/// <summary>
		/// Uuids the user turned down; the list lives as long as the view model, and only
		/// WrongBand's Start Over empties it.
		/// </summary>
		public List<Guid> RejectedDevices = new List<Guid>();
		public Guid LastDevice = Guid.Empty;
		public BuddyBandUIState_Status State_Status;
		public BuddyBandUIState_NotConnected State_NotConnected;
		public BuddyBandUIState_WaitForConnect State_WaitForConnect;
		public BuddyBandUIState_Buzz State_Buzz;
		public BuddyBandUIState_WrongBand State_WrongBand;
		public BuddyBandUIState_Error State_Error;
		public IBuddyBand BuddyBandService
		{
			get;
			private set;
		}



		public BuddyBandUIViewModel(IBuddyBand bb, IBluetoothManager bt,  INavigator nav, IAuthenticationService auth, IHealthDataService upload)
			: base (bt, nav, auth, upload, "BuddyBand")
		{
			this.BuddyBandService = bb;
			BuddyBandService.PingBuddyBand();
			State_Status = new BuddyBandUIState_Status(this);
			State_NotConnected = new BuddyBandUIState_NotConnected(this);
			State_WaitForConnect = new BuddyBandUIState_WaitForConnect(this);
			State_Buzz = new BuddyBandUIState_Buzz(this);
			State_WrongBand = new BuddyBandUIState_WrongBand(this);
			State_Error = new BuddyBandUIState_Error(this);

			// All states must exist before CurrentState is set, since each state reaches the
			// others through these fields.
			if (BuddyBandService.GetStatus() == BuddyBandStatus.NOT_CONNECTED)
			{
				CurrentState = State_NotConnected;
			}
			else
			{
				CurrentState = State_Status;
			}
			MessagingCenter.Subscribe<IBuddyBand>(this, Messages.BuddyBandStatusChanged, sender =>
				{
					if (CurrentState is IBuddyBandUIState)
					{
						(CurrentState as IBuddyBandUIState).BuddyBandStatusChanged();
					}
				});

			HelpKey = "help_buddyband";

		}
	}
}
