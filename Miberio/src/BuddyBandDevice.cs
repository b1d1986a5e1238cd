/*
 * Wraps a BuddyBand as a device, pinging it on construction and refreshing IsConnected from the
 * band's status at startup and on every BuddyBand status-change message.
 */
using System;
using Miberio.Interfaces;
using Xamarin.Forms;

namespace Miberio
{
	public class BuddyBandDevice : Activ8Device
	{
		IBuddyBand _bb;

		public BuddyBandDevice(IBuddyBand bb, IHealthDataService hs, IAuthenticationService auths):base(hs, auths)
		{
			_bb = bb;
			_bb.PingBuddyBand();

			MessagingCenter.Subscribe<IBuddyBand>(this, Messages.BuddyBandStatusChanged, sender => {
				UpdateConnected();
			});

			UpdateConnected();
		}

		void UpdateConnected()
		{
			// Only the CONNECTED status counts as connected; every other status leaves IsConnected
			// false.
			IsConnected = _bb.GetStatus() == BuddyBandStatus.CONNECTED;
		}

	}
}
