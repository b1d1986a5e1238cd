// Stands in for Android.Content.PM (PackageManager, PackageInfo, ResolveInfo, Permission, ConfigChanges, LaunchMode) and Android.Content.Res (Resources, Configuration, AssetManager, AssetFileDescriptor).
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;

namespace Android.Content.PM
{
	public enum Permission
	{
		Denied = -1,
		Granted = 0,
	}

	[Flags]
	public enum ConfigChanges
	{
		Orientation = 0x80,
		ScreenSize = 0x400,
	}

	public enum LaunchMode
	{
		SingleTop = 1,
		SingleTask = 2,
		SingleInstance = 3,
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName;
		public string VersionName;
		public int VersionCode;
	}

	public class ResolveInfo : Java.Lang.Object
	{
		internal ComponentName Component;
	}

	/// <summary>
	/// Knows the app's own activities (the [Activity] classes of the loaded assemblies) and the
	/// hardware of the host: no camera, location and Bluetooth LE present. Of the other apps, the
	/// phone's browser, mail and phone apps are installed (Android.StandIn.Host keeps what they are sent).
	/// </summary>
	public class PackageManager : Java.Lang.Object
	{
		public const string FeatureCamera = "android.hardware.camera";
		public const string FeatureLocation = "android.hardware.location";
		public const string FeatureBluetoothLe = "android.hardware.bluetooth_le";

		internal PackageManager()
		{
		}

		public bool HasSystemFeature(string name)
		{
			return name == FeatureLocation || name == FeatureBluetoothLe;
		}

		public PackageInfo GetPackageInfo(string packageName, int flags)
		{
			if (packageName != ActivityThread.PackageName)
				throw new NameNotFoundException(packageName);
			Version v = ActivityThread.AppVersion;
			return new PackageInfo
			{
				PackageName = packageName,
				VersionName = string.Format("{0}.{1}.{2}", v.Major, v.Minor, Math.Max(0, v.Build)),
				VersionCode = v.Major * 10000 + v.Minor * 100 + Math.Max(0, v.Build),
			};
		}

		public IList<ResolveInfo> QueryIntentActivities(Intent intent, int flags)
		{
			var r = new List<ResolveInfo>();
			Type t = ActivityThread.ResolveActivity(intent);
			if (t != null)
				r.Add(new ResolveInfo { Component = new ComponentName(ActivityThread.PackageName, ActivityThread.ClassNameOf(t)) { Type = t } });
			else if (Android.StandIn.Host.OtherAppFor(intent) is ComponentName other)
				r.Add(new ResolveInfo { Component = other });
			return r;
		}

		public Intent GetLaunchIntentForPackage(string packageName)
		{
			Type t = packageName == ActivityThread.PackageName ? ActivityThread.LauncherActivity : null;
			if (t == null)
				return null;
			var intent = new Intent(Intent.ActionMain);
			intent.AddCategory(Intent.CategoryLauncher);
			intent.Component = new ComponentName(packageName, ActivityThread.ClassNameOf(t)) { Type = t };
			return intent;
		}

		public class NameNotFoundException : Android.Util.AndroidException
		{
			public NameNotFoundException(string name) : base(name) { }
		}
	}
}

namespace Android.Util
{
	public class AndroidException : Java.Lang.Exception
	{
		public AndroidException(string message) : base(message) { }
	}
}

namespace Android.Content.Res
{
	public sealed class Configuration : Java.Lang.Object
	{
		public float FontScale = 1.0f;

		public void SetToDefaults()
		{
			FontScale = 1.0f;
		}
	}

	/// <summary>The app's compiled resources are not part of this host, so a lookup by id finds nothing.</summary>
	public class Resources : Java.Lang.Object
	{
		internal Resources()
		{
		}

		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

		public string GetString(int id)
		{
			throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
		}

		public Theme NewTheme()
		{
			return new Theme();
		}

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(string message) : base(message) { }
		}

		public sealed class Theme : Java.Lang.Object
		{
			internal Theme()
			{
			}

			/// <summary>No theme attributes are compiled in, so none resolves.</summary>
			public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs)
			{
				return false;
			}
		}
	}

	/// <summary>Assets are read from an "Assets" folder beside the program, where the app's build would copy them.</summary>
	public sealed class AssetManager : Java.Lang.Object
	{
		internal AssetManager()
		{
		}

		public Stream Open(string fileName)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Assets", fileName);
			if (!File.Exists(path))
				throw new Java.IO.FileNotFoundException(fileName);
			return File.OpenRead(path);
		}

		public AssetFileDescriptor OpenFd(string fileName)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Assets", fileName);
			if (!File.Exists(path))
				throw new Java.IO.FileNotFoundException(fileName);
			return new AssetFileDescriptor(path, new FileInfo(path).Length);
		}
	}

	/// <summary>An asset file opened for reading, whole.</summary>
	public sealed class AssetFileDescriptor : Java.Lang.Object
	{
		internal AssetFileDescriptor(string path, long length)
		{
			Path = path;
			Length = length;
		}

		internal string Path { get; }

		public long Length { get; }
	}
}
