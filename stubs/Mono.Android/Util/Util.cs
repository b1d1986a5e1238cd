// Stands in for Android.Util (Log, TypedValue, DisplayMetrics), Android.Manifest, Android.Provider, Android.Annotation and Android.Database as the app's Android parts call them.
using System;

namespace Android.Util
{
	/// <summary>Log lines go to standard error, tagged as logcat would show them.</summary>
	public static class Log
	{
		/// <summary>
		/// Returns the message's length in characters, or 0 for a null message, where Android's Log
		/// returns the number of bytes written.
		/// </summary>
		static int Write(char level, string tag, string msg)
		{
			Console.Error.WriteLine("{0}/{1}: {2}", level, tag, msg);
			return msg == null ? 0 : msg.Length;
		}

		public static int Debug(string tag, string msg) { return Write('D', tag, msg); }
		public static int Debug(string tag, string format, params object[] args) { return Write('D', tag, string.Format(format, args)); }
		public static int Info(string tag, string msg) { return Write('I', tag, msg); }
		public static int Info(string tag, string format, params object[] args) { return Write('I', tag, string.Format(format, args)); }
	}

	public class TypedValue : Java.Lang.Object
	{
		public int Data;
	}

	/// <summary>A 1080x1920 screen at density 2.625 (420 dpi), a common phone.</summary>
	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels = 1080;
		public int HeightPixels = 1920;
		public float Density = 2.625f;
		public int DensityDpi = 420;
	}
}

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
			public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
			public const string ActivityRecognition = "android.permission.ACTIVITY_RECOGNITION";
			public const string Camera = "android.permission.CAMERA";
			public const string UseBiometric = "android.permission.USE_BIOMETRIC";
			public const string UseFingerprint = "android.permission.USE_FINGERPRINT";
		}
	}
}

namespace Android.Provider
{
	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";
	}

	public static class Settings
	{
	}
}

namespace Android.Annotation
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Constructor)]
	public sealed class TargetApiAttribute : Attribute
	{
		public int Value { get; set; }
	}
}

namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
	}
}

namespace Android.OS
{
	public static class Environment
	{
	}
}

namespace Android.App
{
	/// <summary>
	/// Declares no members of its own here, unlike Android's AlertDialog, which has a Builder and
	/// Show.
	/// </summary>
	public class AlertDialog : Java.Lang.Object
	{
	}
}
