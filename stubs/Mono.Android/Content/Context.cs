// Stands in for Android.Content.Context and ContextWrapper: every context of the app shares one process state (data folder, receivers, services, system services).
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
	public enum FileCreationMode
	{
		Private = 0,
	}

	public abstract class Context : Java.Lang.Object
	{
		public const string NotificationService = "notification";
		public const string SensorService = "sensor";
		public const string LocationService = "location";
		public const string WifiService = "wifi";
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string BluetoothService = "bluetooth";

		protected Context()
		{
		}

		public virtual string PackageName
		{
			get { return ActivityThread.PackageName; }
		}

		public virtual Resources Resources
		{
			get { return ActivityThread.Resources; }
		}

		public virtual AssetManager Assets
		{
			get { return ActivityThread.Assets; }
		}

		public virtual PackageManager PackageManager
		{
			get { return ActivityThread.PackageManager; }
		}

		public virtual ContentResolver ContentResolver
		{
			get { return ActivityThread.ContentResolver; }
		}

		public virtual Resources.Theme Theme
		{
			get { return Resources.NewTheme(); }
		}

		public virtual Java.IO.File FilesDir
		{
			get { return ActivityThread.Dir("files"); }
		}

		public virtual Java.IO.File GetExternalFilesDir(string type)
		{
			return ActivityThread.Dir(type == null ? Path.Combine("external", "files") : Path.Combine("external", "files", type));
		}

		public virtual Java.Lang.Object GetSystemService(string name)
		{
			return ActivityThread.GetSystemService(name);
		}

		public virtual Context CreateConfigurationContext(Configuration overrideConfiguration)
		{
			// The configuration is ignored and a plain wrapper comes back, unlike Android, which
			// returns a context whose resources follow the given configuration.
			return new ContextWrapper(this);
		}

		public virtual Permission CheckSelfPermission(string permission)
		{
			return ActivityThread.CheckPermission(permission);
		}

		public virtual void StartActivity(Intent intent)
		{
			ActivityThread.StartActivity(this, intent, -1);
		}

		public virtual ComponentName StartService(Intent service)
		{
			return ActivityThread.StartService(this, service, false);
		}

		public virtual ComponentName StartForegroundService(Intent service)
		{
			return ActivityThread.StartService(this, service, true);
		}

		public virtual bool StopService(Intent name)
		{
			return ActivityThread.StopService(name);
		}

		public virtual void SendBroadcast(Intent intent)
		{
			ActivityThread.Receivers.Send(this, intent);
		}

		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			ActivityThread.Receivers.Register(receiver, filter);
			// Always null, unlike Android, which returns the sticky broadcast that matches the
			// filter, if there is one.
			return null;
		}

		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags)
		{
			return RegisterReceiver(receiver, filter);
		}

		public virtual void UnregisterReceiver(BroadcastReceiver receiver)
		{
			ActivityThread.Receivers.Unregister(receiver);
		}

		public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags)
		{
			return ActivityThread.BindService(service, conn);
		}

		public virtual void UnbindService(IServiceConnection conn)
		{
			ActivityThread.UnbindService(conn);
		}

		/// <summary>Runs work on the app's main thread.</summary>
		public Java.Util.Concurrent.IExecutor MainExecutor
		{
			get { return new MainThreadExecutor(); }
		}

		sealed class MainThreadExecutor : Java.Lang.Object, Java.Util.Concurrent.IExecutor
		{
			public void Execute(Java.Lang.IRunnable command)
			{
				new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(command.Run);
			}
		}

		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
		{
			return SharedPreferences.Open(name);
		}
	}

	[Flags]
	public enum Bind
	{
		AutoCreate = 1,
	}

	[Flags]
	public enum ReceiverFlags
	{
		NotExported = 4,
	}

	public interface IServiceConnection : Android.Runtime.IJavaObject
	{
		void OnServiceConnected(ComponentName name, IBinder service);
		void OnServiceDisconnected(ComponentName name);
	}

	public class ContextWrapper : Context
	{
		/// <summary>
		/// Stored but never consulted: every member still answers from the shared process state,
		/// unlike Android's ContextWrapper, which hands each call on to its base context.
		/// </summary>
		Context base_;

		public ContextWrapper(Context @base)
		{
			base_ = @base;
		}

		protected void AttachBaseContext(Context @base)
		{
			base_ = @base;
		}
	}

	/// <summary>Gives the files of the app's data folder; other content providers do not exist here.</summary>
	public class ContentResolver : Java.Lang.Object
	{
		internal ContentResolver()
		{
		}

		public Stream OpenInputStream(Android.Net.Uri uri)
		{
			string path = ActivityThread.PathOf(uri);
			if (path == null)
				throw new Java.IO.FileNotFoundException("No content provider: " + uri);
			return File.OpenRead(path);
		}
	}
}
