// Stands in for Android.Locations: the host has location providers that never get a fix.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Locations
{
	public enum Accuracy
	{
		Coarse = 2,
	}

	public enum Power
	{
		Medium = 2,
	}

	public enum Availability
	{
	}

	public class Criteria : Java.Lang.Object
	{
		public Accuracy Accuracy { get; set; }
		public Power PowerRequirement { get; set; }
	}

	public class Location : Java.Lang.Object
	{
		internal Location(string provider)
		{
			Provider = provider;
		}

		public string Provider { get; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public interface ILocationListener : Android.Runtime.IJavaObject
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, Bundle extras);
	}

	/// <summary>Providers are enabled, but no position is ever known, so listeners are kept and never called.</summary>
	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";
		public const string PassiveProvider = "passive";

		readonly List<ILocationListener> listeners_ = new List<ILocationListener>();

		internal LocationManager()
		{
		}

		public bool IsProviderEnabled(string provider)
		{
			return provider == GpsProvider || provider == NetworkProvider || provider == PassiveProvider;
		}

		/// <summary>Coarse, medium-power criteria are met by the network provider; anything else by GPS.</summary>
		public string GetBestProvider(Criteria criteria, bool enabledOnly)
		{
			return criteria != null && criteria.Accuracy == Accuracy.Coarse ? NetworkProvider : GpsProvider;
		}

		public Location GetLastKnownLocation(string provider)
		{
			return null;
		}

		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			lock (listeners_)
				if (!listeners_.Contains(listener))
					listeners_.Add(listener);
		}

		public void RemoveUpdates(ILocationListener listener)
		{
			lock (listeners_)
				listeners_.Remove(listener);
		}
	}
}
