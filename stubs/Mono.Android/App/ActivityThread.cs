// Stands in for the Android runtime's process state (what ActivityThread/ActivityManager do on a device): activity stack and lifecycle, services, broadcasts, permissions, data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.App
{
	internal static class ActivityThread
	{
		static readonly object lock_ = new object();
		static string data_dir_;
		static string package_name_;
		static Type launcher_;

		internal static readonly Resources Resources = new Resources();
		internal static readonly AssetManager Assets = new AssetManager();
		internal static readonly PackageManager PackageManager = new PackageManager();
		internal static readonly ContentResolver ContentResolver = new ContentResolver();
		internal static readonly ReceiverRegistry Receivers = new ReceiverRegistry();

		internal static Looper Main
		{
			get { return Looper.MainLooper; }
		}

		#region Data folder

		/// <summary>
		/// The process starts with its data folder in place. As Android's Mono runtime does, the
		/// user's documents folder (SpecialFolder.Personal) is pointed at the app's files folder.
		/// </summary>
		static ActivityThread()
		{
			string files = Dir("files").AbsolutePath;
			System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", files);
		}

		/// <summary>MIBERIO_DATA when set, else a new temporary folder for this run.</summary>
		internal static string DataDir
		{
			get
			{
				lock (lock_)
				{
					if (data_dir_ == null)
					{
						string env = System.Environment.GetEnvironmentVariable("MIBERIO_DATA");
						data_dir_ = string.IsNullOrEmpty(env) ? Directory.CreateTempSubdirectory("miberio-").FullName : Path.GetFullPath(env);
						Directory.CreateDirectory(data_dir_);
					}
					return data_dir_;
				}
			}
		}

		internal static Java.IO.File Dir(string relative)
		{
			string path = Path.Combine(DataDir, relative);
			Directory.CreateDirectory(path);
			return new Java.IO.File(path);
		}

		/// <summary>The file behind a file: or content: uri that this host handed out, else null.</summary>
		internal static string PathOf(Android.Net.Uri uri)
		{
			if (uri == null)
				return null;
			if (uri.Scheme == "file")
				return uri.Path;
			return Android.Net.Uri.FileOfContent(uri);
		}

		#endregion

		#region The app's types

		static IEnumerable<Type> AppTypes(Type baseType)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.IsDynamic)
					continue;
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types)
					if (!t.IsAbstract && baseType.IsAssignableFrom(t))
						yield return t;
			}
		}

		internal static Type LauncherActivity
		{
			get
			{
				lock (lock_)
				{
					if (launcher_ == null)
						launcher_ = AppTypes(typeof(Activity)).FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
					return launcher_;
				}
			}
		}

		/// <summary>Set by the host, else the package part of the launcher activity's Name, else one made from its assembly name.</summary>
		internal static string PackageName
		{
			get
			{
				lock (lock_)
				{
					if (package_name_ != null)
						return package_name_;
				}
				Type l = LauncherActivity;
				string name = null;
				if (l != null)
				{
					name = AppTypes(typeof(Activity))
						.Where(t => t.Assembly == l.Assembly)
						.Select(t => t.GetCustomAttribute<ActivityAttribute>()?.Name)
						.FirstOrDefault(n => n != null && n.Count(c => c == '.') >= 2);
					name = name != null ? name.Substring(0, name.LastIndexOf('.')) : "com.miberio." + l.Assembly.GetName().Name.ToLowerInvariant();
				}
				if (name == null)
					return "com.miberio.app";
				lock (lock_)
				{
					if (package_name_ == null)
						package_name_ = name;
					return package_name_;
				}
			}
			set
			{
				lock (lock_)
					package_name_ = value;
			}
		}

		internal static Version AppVersion
		{
			get
			{
				Type l = LauncherActivity;
				return (l != null ? l.Assembly.GetName().Version : null) ?? new Version(1, 0, 0);
			}
		}

		internal static string ClassNameOf(Type t)
		{
			string name = t.GetCustomAttribute<ActivityAttribute>()?.Name ?? t.GetCustomAttribute<ServiceAttribute>()?.Name;
			return name ?? t.FullName;
		}

		static bool Handles(Type t, Intent intent)
		{
			if (intent.Action == null)
				return false;
			return t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions != null && f.Actions.Contains(intent.Action));
		}

		/// <summary>The explicit target, or the app's activity whose intent filter names the action; null when nothing handles it.</summary>
		internal static Type ResolveActivity(Intent intent)
		{
			Type t = intent.Component?.Type;
			if (t != null)
				return typeof(Activity).IsAssignableFrom(t) ? t : null;
			if (intent.Package != null && intent.Package != PackageName)
				return null;
			return AppTypes(typeof(Activity)).FirstOrDefault(x => Handles(x, intent));
		}

		static Type ResolveService(Intent intent)
		{
			Type t = intent.Component?.Type;
			if (t != null)
				return typeof(Service).IsAssignableFrom(t) ? t : null;
			if (intent.Package != null && intent.Package != PackageName)
				return null;
			return AppTypes(typeof(Service)).FirstOrDefault(x => Handles(x, intent));
		}

		#endregion

		#region Activities

		static readonly List<Activity> stack_ = new List<Activity>();

		internal static IReadOnlyList<Activity> Activities
		{
			get { lock (stack_) return stack_.ToList(); }
		}

		static Activity Top
		{
			get { lock (stack_) return stack_.LastOrDefault(); }
		}

		static void Remove(Activity a)
		{
			lock (stack_)
				stack_.Remove(a);
		}

		internal static void StartActivity(Context from, Intent intent, int requestCode)
		{
			Type t = ResolveActivity(intent);
			if (t == null && Android.StandIn.Host.OtherAppFor(intent) != null)
			{
				Android.StandIn.Host.StartOtherApp(intent);
				return;
			}
			if (t == null)
				throw new ActivityNotFoundException("No Activity found to handle " + Describe(intent));
			var caller = from as Activity;
			Main.Post(() => Launch(t, new Intent(intent), caller, requestCode), 0, null);
		}

		static string Describe(Intent intent)
		{
			return string.Format("Intent {{ act={0} typ={1} cmp={2} }}", intent.Action, intent.Type, intent.Component?.ClassName);
		}

		static void Launch(Type t, Intent intent, Activity caller, int requestCode)
		{
			var attr = t.GetCustomAttribute<ActivityAttribute>();
			Activity prev = Top;
			if (attr != null && (attr.LaunchMode == LaunchMode.SingleTask || attr.LaunchMode == LaunchMode.SingleInstance || attr.LaunchMode == LaunchMode.SingleTop))
			{
				Activity existing;
				lock (stack_)
					existing = attr.LaunchMode == LaunchMode.SingleTop ? (prev != null && prev.GetType() == t ? prev : null) : stack_.FirstOrDefault(a => a.GetType() == t);
				if (existing != null)
				{
					foreach (Activity above in Activities.SkipWhile(a => a != existing).Skip(1).Reverse())
						DestroyNow(above);
					bool was_resumed = existing.LifecycleState == Activity.State.Resumed;
					if (was_resumed)
						existing.PerformPause();
					existing.PerformNewIntent(intent);
					if (!was_resumed)
						existing.PerformRestart();
					existing.PerformResume();
					return;
				}
			}
			if (prev != null)
				prev.PerformPause();
			var activity = (Activity)Activator.CreateInstance(t);
			activity.Attach(intent, caller, requestCode);
			lock (stack_)
				stack_.Add(activity);
			activity.PerformCreate(null);
			if (activity.IsFinishing)
			{
				activity.PerformDestroy();
				Remove(activity);
				if (caller != null && caller == prev && requestCode >= 0)
					caller.PerformActivityResult(requestCode, activity.ResultCode, activity.ResultData);
				if (prev != null)
					prev.PerformResume();
				return;
			}
			activity.PerformStart();
			activity.PerformResume();
			if (prev != null)
			{
				prev.PerformStop();
				var prev_attr = prev.GetType().GetCustomAttribute<ActivityAttribute>();
				if (prev.IsFinishing || (prev_attr != null && prev_attr.NoHistory))
					DestroyNow(prev);
			}
		}

		static void DestroyNow(Activity a)
		{
			if (a.LifecycleState == Activity.State.Resumed)
				a.PerformPause();
			a.PerformStop();
			a.PerformDestroy();
			Remove(a);
		}

		/// <summary>Runs once the activity has called Finish: the one below comes back, with this one's result.</summary>
		internal static void Finish(Activity a)
		{
			Main.Post(() =>
			{
				if (a.LifecycleState == Activity.State.Destroyed || a.LifecycleState == Activity.State.Initialized)
					return;
				bool was_top = Top == a;
				if (a.LifecycleState == Activity.State.Resumed)
					a.PerformPause();
				if (was_top)
				{
					Activity below;
					lock (stack_)
						below = stack_.Count > 1 ? stack_[stack_.Count - 2] : null;
					if (below != null)
					{
						if (a.Caller == below && a.RequestCode >= 0)
							below.PerformActivityResult(a.RequestCode, a.ResultCode, a.ResultData);
						if (below.LifecycleState == Activity.State.Stopped)
							below.PerformRestart();
						below.PerformResume();
					}
				}
				DestroyNow(a);
			}, 0, null);
		}

		internal static void Background()
		{
			Activity a = Top;
			if (a == null)
				return;
			if (a.LifecycleState == Activity.State.Resumed)
				a.PerformPause();
			a.PerformStop();
		}

		internal static void Foreground()
		{
			Activity a = Top;
			if (a == null || a.LifecycleState != Activity.State.Stopped)
				return;
			a.PerformRestart();
			a.PerformResume();
		}

		#endregion

		#region Services

		static readonly Dictionary<Type, Service> services_ = new Dictionary<Type, Service>();
		static int start_id_;

		/// <summary>
		/// The foreground flag is ignored, and the service is created and started the same either
		/// way; on Android a service started as foreground must call StartForeground within a few
		/// seconds or the system stops the app.
		/// </summary>
		internal static ComponentName StartService(Context from, Intent intent, bool foreground)
		{
			Type t = ResolveService(intent);
			if (t == null)
				return null;
			var copy = new Intent(intent);
			Main.Post(() =>
			{
				Service s;
				lock (services_)
					services_.TryGetValue(t, out s);
				if (s == null)
				{
					s = (Service)Activator.CreateInstance(t);
					s.Attach();
					lock (services_)
						services_[t] = s;
					s.OnCreate();
				}
				s.OnStartCommand(copy, 0, ++start_id_);
			}, 0, null);
			return new ComponentName(PackageName, ClassNameOf(t)) { Type = t };
		}

		internal static bool StopService(Intent intent)
		{
			Type t = ResolveService(intent);
			if (t == null)
				return false;
			lock (services_)
				if (!services_.ContainsKey(t))
					return false;
			Main.Post(() => StopNow(t), 0, null);
			return true;
		}

		static void StopNow(Type t)
		{
			Service s;
			lock (services_)
			{
				if (!services_.TryGetValue(t, out s))
					return;
				services_.Remove(t);
			}
			s.OnDestroy();
		}

		static readonly Dictionary<string, Func<IBinder>> system_bound_ = new Dictionary<string, Func<IBinder>>();
		static readonly Dictionary<IServiceConnection, ComponentName> connections_ = new Dictionary<IServiceConnection, ComponentName>();

		/// <summary>The other apps installed on this device, by package, and the stand-in assembly that plays each.</summary>
		static readonly Dictionary<string, string> device_apps_ = new Dictionary<string, string>
		{
			{ "com.android.vending", "Com.Android.Vending.Billing" },
		};

		static Func<IBinder> LookupBoundService(string action)
		{
			Func<IBinder> b = null;
			lock (system_bound_)
				if (action != null)
					system_bound_.TryGetValue(action, out b);
			return b;
		}

		/// <summary>A service of another app on the device (such as the Play store's), bound by its intent action.</summary>
		internal static void RegisterBoundService(string action, Func<IBinder> binder)
		{
			lock (system_bound_)
				system_bound_[action] = binder;
		}

		/// <summary>Connects to a service of the device or of the app; false when none answers the intent.</summary>
		internal static bool BindService(Intent intent, IServiceConnection conn)
		{
			Func<IBinder> external = LookupBoundService(intent.Action);
			if (external == null && intent.Package != null && device_apps_.ContainsKey(intent.Package))
			{
				// The other app's stand-in registers its services when its assembly starts up.
				try { RuntimeHelpers.RunModuleConstructor(Assembly.Load(device_apps_[intent.Package]).ManifestModule.ModuleHandle); }
				catch (IOException) { }
				external = LookupBoundService(intent.Action);
			}
			if (external != null)
			{
				var name = new ComponentName(intent.Package ?? "android", intent.Action);
				lock (connections_)
					connections_[conn] = name;
				Main.Post(() => conn.OnServiceConnected(name, external()), 0, null);
				return true;
			}
			Type t = ResolveService(intent);
			if (t == null)
				return false;
			var copy = new Intent(intent);
			var cn = new ComponentName(PackageName, ClassNameOf(t)) { Type = t };
			lock (connections_)
				connections_[conn] = cn;
			Main.Post(() =>
			{
				Service s;
				lock (services_)
					services_.TryGetValue(t, out s);
				if (s == null)
				{
					s = (Service)Activator.CreateInstance(t);
					s.Attach();
					lock (services_)
						services_[t] = s;
					s.OnCreate();
				}
				conn.OnServiceConnected(cn, s.OnBind(copy));
			}, 0, null);
			return true;
		}

		/// <summary>
		/// Only the bookkeeping entry is dropped: the service gets no OnUnbind call and is not
		/// destroyed, whereas Android calls OnUnbind and destroys a service that was only bound
		/// once its last client leaves.
		/// </summary>
		internal static void UnbindService(IServiceConnection conn)
		{
			lock (connections_)
				if (!connections_.Remove(conn))
					throw new Java.Lang.IllegalArgumentException("Service not registered: " + conn);
		}

		#endregion

		#region Permissions

		static readonly Dictionary<string, Permission> permissions_ = new Dictionary<string, Permission>();
		static readonly HashSet<string> denied_once_ = new HashSet<string>();

		/// <summary>Every permission counts as granted unless the host has denied it.</summary>
		internal static Permission CheckPermission(string permission)
		{
			lock (permissions_)
			{
				Permission p;
				// Android starts each dangerous permission as denied until the user grants it, so
				// code that works here without a request may still need one on a device.
				return permissions_.TryGetValue(permission, out p) ? p : Permission.Granted;
			}
		}

		internal static void SetPermission(string permission, bool granted)
		{
			lock (permissions_)
				permissions_[permission] = granted ? Permission.Granted : Permission.Denied;
		}

		internal static bool ShouldShowRationale(string permission)
		{
			lock (permissions_)
				return CheckPermission(permission) == Permission.Denied && denied_once_.Contains(permission);
		}

		/// <summary>Answers the request from the permission table, as a user would through the dialog, on the main thread.</summary>
		internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
		{
			var results = permissions.Select(CheckPermission).ToArray();
			lock (permissions_)
				foreach (string p in permissions)
					if (CheckPermission(p) == Permission.Denied)
						denied_once_.Add(p);
			Main.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results), 0, null);
		}

		#endregion

		#region System services

		static readonly Dictionary<string, Java.Lang.Object> system_services_ = new Dictionary<string, Java.Lang.Object>();

		internal static Java.Lang.Object GetSystemService(string name)
		{
			lock (system_services_)
			{
				Java.Lang.Object s;
				if (!system_services_.TryGetValue(name, out s))
				{
					s = CreateSystemService(name);
					if (s != null)
						system_services_.Add(name, s);
				}
				return s;
			}
		}

		static Java.Lang.Object CreateSystemService(string name)
		{
			switch (name)
			{
				case Context.NotificationService: return new NotificationManager();
				case Context.SensorService: return new Android.Hardware.SensorManager();
				case Context.LocationService: return new Android.Locations.LocationManager();
				case Context.WifiService: return new Android.Net.Wifi.WifiManager();
				case Context.ConnectivityService: return new Android.Net.ConnectivityManager();
				case Context.InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
				case Context.BluetoothService: return new Android.Bluetooth.BluetoothManager();
				// Any other name, such as the alarm or vibrator service, gives null here, although
				// Android supplies those services.
				default: return null;
			}
		}

		#endregion
	}

	/// <summary>Receivers registered at run time; a broadcast reaches each matching one on the main thread.</summary>
	internal sealed class ReceiverRegistry
	{
		readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> registered_ = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

		internal void Register(BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (registered_)
				registered_.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
		}

		internal void Unregister(BroadcastReceiver receiver)
		{
			lock (registered_)
			{
				if (registered_.RemoveAll(kv => kv.Key == receiver) == 0)
					throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
			}
		}

		internal void Send(Context context, Intent intent)
		{
			var copy = new Intent(intent);
			Looper.MainLooper.Post(() =>
			{
				List<BroadcastReceiver> targets;
				lock (registered_)
					targets = registered_.Where(kv => kv.Value.Matches(copy)).Select(kv => kv.Key).Distinct().ToList();
				foreach (BroadcastReceiver r in targets)
					r.OnReceive(Application.Context, copy);
			}, 0, null);
		}
	}
}
