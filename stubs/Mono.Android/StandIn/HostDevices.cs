// Stand-in only (no Android counterpart): the outside world the device's hardware meets, for a run or a test to give:
// Bluetooth LE devices in range, the step counter's count, and what the camera sees.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.OS;

namespace Android.StandIn
{
	public static partial class Host
	{
		/// <summary>
		/// Puts a Bluetooth LE device in range: it advertises the given bytes (the raw advertisement record) and offers the GATT
		/// table given as rows of service, characteristic and properties. The returned peer is how the caller plays the device.
		/// </summary>
		public static BluetoothPeer AddBluetoothDevice(string address, string name, byte[] advertisement, params (Guid service, Guid characteristic, GattProperty properties)[] table)
		{
			return BluetoothPeer.Add(new BluetoothPeer(address, name, advertisement, table));
		}

		/// <summary>
		/// The step counter reads the given total of steps since boot, at the given time (now if none): its listeners get it.
		/// Returns whether anyone was listening.
		/// </summary>
		public static bool CountSteps(long total, DateTime? at = null)
		{
			long nanos = SystemClock.ElapsedRealtimeNanos();
			if (at.HasValue)
				nanos += (at.Value.ToUniversalTime() - DateTime.UtcNow).Ticks * 100;
			return ((SensorManager)ActivityThread.GetSystemService(Context.SensorService)).Report(SensorType.StepCounter, nanos, total) > 0;
		}

		/// <summary>What the camera sees, for the parts of the app that read it (the code scanner's platform part listens here).</summary>
		public static event Action<Bitmap> CameraFrame;

		/// <summary>Holds the image in the file up to the camera.</summary>
		public static void ShowToCamera(string imageFile)
		{
			Bitmap frame = BitmapFactory.DecodeFile(imageFile, null);
			if (frame == null)
				throw new ArgumentException("Not an image: " + imageFile);
			CameraFrame?.Invoke(frame);
		}
	}
}
