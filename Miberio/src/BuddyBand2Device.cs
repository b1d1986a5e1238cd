/*
 * Treats a BuddyBand2 as a device: it pings the band on construction and keeps IsConnected in step
 * with the band's own connection check, re-reading it whenever a BuddyBand2 status-change message
 * arrives.
 */
using System;
using Miberio.Interfaces;
using Xamarin.Forms;

namespace Miberio
{
	public class BuddyBand2Device : Activ8Device
    {
		IBuddyBand2 _bb;

        public BuddyBand2Device(IBuddyBand2 bb, IHealthDataService hs, IAuthenticationService auths):base(hs, auths)
		{
			_bb = bb;
			_bb.PingBuddyBand2();

			MessagingCenter.Subscribe<IBuddyBand2>(this, Messages.BuddyBand2StatusChanged, sender => {
				UpdateConnected();
			});

			// Reads the state once here so IsConnected is set before any status message arrives.
			UpdateConnected();
		}

		void UpdateConnected()
		{
			IsConnected = _bb.IsConnected();
		}

	}
}
