/*
 * Declares the subscription states plus the app and platform contracts, each extending its Miberio
 * base interface, so shared code can query carer mode, permissions, subscriptions and badges.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;
using Xamarin.Forms.Xaml;
using System.Xml.Serialization;

namespace Asthma
{
	public enum SubscriptionStatus
	{
		None,
		Active,
		Expiring,
		Expired,
		Unknown
	}

	public interface IAsthmaApp : Miberio.IMiberio
	{
		void SetCarerMode(bool carer);
		bool GetCarerMode();
		bool CanAccessGroups();
		bool HasEditMedicationPermission();
		SubscriptionStatus GetSubscriptionStatus();
		void RecheckSubscriptionStatus();
		/// <summary>
		/// Returns the last subscription's source and expiry time together through out parameters.
		/// </summary>
		void GetLastSubscription(out string source, out DateTime expired);
	}

	public interface IAsthmaPlatform : Miberio.ICommonPlatform
	{
		void ClearApplicationBadge();
		bool IsApplicationBadged();
	}
}
