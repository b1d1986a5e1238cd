using System;
using Miberio;

namespace Daldebex
{
	/// <summary>
	/// The Daldebex application as its pages see it (A4App.CurrentApp).
	/// </summary>
	public interface IDaldebexApp : IMiberio, IMessageBadgeSubscriber, IApplicationBadgeSubscriber
	{
		/// <summary>
		/// Builds the platform's health-store menu page, or null where the platform has none.
		/// </summary>
		Func<Xamarin.Forms.View> HealthKitMenuItem();
	}
}
