/*
 * Status screen for a band that is already assigned. It derives from DeviceState directly and
 * implements IBuddyBandUIState, so the view model forwards status-change messages to it, and its
 * top text is the name of the service's current BuddyBandStatus.
 */
using System;
using Xamarin;
using Xamarin.Forms;
using Miberio;
using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
	public class BuddyBandUIState_Status : DeviceState, IBuddyBandUIState
	{
		public BuddyBandUIState_Status(BuddyBandUIViewModel model) :
			base(model, "Status")
		{
			BottomText = string.Empty;
			Button1Label = string.Empty;
			Slide = typeof(BuddySettingsSlide);
			SetNoBinding = true;
			SlideEnd = null;
		}
		public BuddyBandUIViewModel Model { get { return (BuddyBandUIViewModel)RawModel; } }

		public override void StateStarted()
		{
			base.StateStarted();
			TopText = getStatus();
		}
		public void BuddyBandStatusChanged()
		{
			TopText = getStatus();
		}
		public override void OnButton1()
		{
			// Connecting to Guid.Empty unassigns the band; the screen only moves on once the
			// service reports NOT_CONNECTED.
			Model.BuddyBandService.ConnectToBand(Guid.Empty);
			// If the service reports any other status straight away, the screen stays here; a
			// later status message only refreshes the text and never changes state.
			if (Model.BuddyBandService.GetStatus() == BuddyBandStatus.NOT_CONNECTED)
			{
				State = Model.State_NotConnected;
			}
		}

		private string getStatus()
		{
			// Enum.GetName returns null for a value with no name in BuddyBandStatus, which would
			// leave TopText null.
			return Enum.GetName(typeof(BuddyBandStatus), Model.BuddyBandService.GetStatus());
		}
	}
}
