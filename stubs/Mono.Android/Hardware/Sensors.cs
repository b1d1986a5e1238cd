// Stands in for Android.Hardware's sensors: the device has a step counter, whose count a run or a test gives
// (Android.StandIn.Host.CountSteps); the listeners registered for it get each count.
using System;
using System.Collections.Generic;
using System.Linq;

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

	/// <summary>The device's one sensor is its step counter.</summary>
	public class SensorManager : Java.Lang.Object
	{
		readonly Sensor step_counter_ = new Sensor(SensorType.StepCounter);
		readonly List<KeyValuePair<ISensorEventListener, Sensor>> listeners_ = new List<KeyValuePair<ISensorEventListener, Sensor>>();

		internal SensorManager()
		{
		}

		public Sensor GetDefaultSensor(SensorType type)
		{
			return type == SensorType.StepCounter ? step_counter_ : null;
		}

		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay samplingPeriod)
		{
			if (sensor == null)
				return false;
			lock (listeners_)
				listeners_.Add(new KeyValuePair<ISensorEventListener, Sensor>(listener, sensor));
			return true;
		}

		public void UnregisterListener(ISensorEventListener listener)
		{
			lock (listeners_)
				listeners_.RemoveAll(kv => kv.Key == listener);
		}

		/// <summary>Gives each listener of the sensor the reading, on the calling thread (the sensor's own thread on a phone); returns how many got it.</summary>
		internal int Report(SensorType type, long timestamp, params float[] values)
		{
			List<KeyValuePair<ISensorEventListener, Sensor>> listeners;
			lock (listeners_)
				listeners = listeners_.Where(kv => kv.Value.Type == type).ToList();
			foreach (var kv in listeners)
				kv.Key.OnSensorChanged(new SensorEvent(kv.Value, timestamp, values));
			return listeners.Count;
		}
	}
}
