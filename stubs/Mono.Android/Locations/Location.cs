// Stands in for Android.Locations and Android.Hardware (sensors): the host has location providers that never get a fix, and no step counter sensor.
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

namespace Android.Hardware
{
	public enum SensorType
	{
		StepCounter = 19,
	}

	public enum SensorDelay
	{
		Normal = 3,
	}

	public enum SensorStatus
	{
	}

	public sealed class Sensor : Java.Lang.Object
	{
		internal Sensor(SensorType type)
		{
			Type = type;
		}

		public SensorType Type { get; }
	}

	public sealed class SensorEvent : Java.Lang.Object
	{
		internal SensorEvent(Sensor sensor, long timestamp, IList<float> values)
		{
			Sensor = sensor;
			Timestamp = timestamp;
			Values = values;
		}

		public Sensor Sensor { get; }
		public long Timestamp { get; }
		public IList<float> Values { get; }
	}

	public interface ISensorEventListener : Android.Runtime.IJavaObject
	{
		void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
		void OnSensorChanged(SensorEvent e);
	}

	/// <summary>This device has no sensors.</summary>
	public class SensorManager : Java.Lang.Object
	{
		internal SensorManager()
		{
		}

		public Sensor GetDefaultSensor(SensorType type)
		{
			return null;
		}

		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay samplingPeriod)
		{
			return sensor != null;
		}

		public void UnregisterListener(ISensorEventListener listener)
		{
		}
	}
}
