// Stands in for Android.App.Activity, Service, Application and the manifest attributes ([Activity], [Service], [IntentFilter]); the host drives their lifecycles.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		Ok = -1,
	}

	/// <summary>
	/// Only Sticky exists here, whereas Android also defines NotSticky, RedeliverIntent and
	/// StickyCompatibility.
	/// </summary>
	public enum StartCommandResult
	{
		Sticky = 1,
	}

	[Flags]
	public enum StartCommandFlags
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Name { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public LaunchMode LaunchMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public string Name { get; set; }
		public string Label { get; set; }
		public string Permission { get; set; }
		public bool IsolatedProcess { get; set; }
		public bool Exported { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; }
	}

	public class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper() : base(null)
		{
		}
	}

	public class Activity : ContextThemeWrapper
	{
		internal enum State { Initialized, Created, Started, Resumed, Paused, Stopped, Destroyed }

		bool called_;

		public Activity()
		{
		}

		internal State LifecycleState { get; private set; }
		internal Activity Caller { get; private set; }
		internal int RequestCode { get; private set; } = -1;
		internal Result ResultCode { get; private set; } = Result.Canceled;
		internal Intent ResultData { get; private set; }

		public Intent Intent { get; set; }

		public Window Window { get; private set; }

		public bool IsFinishing { get; private set; }

		/// <summary>
		/// Always null in this stub, unlike Android, which returns the view in the window that has
		/// focus.
		/// </summary>
		public View CurrentFocus
		{
			get { return null; }
		}

		internal void Attach(Intent intent, Activity caller, int requestCode)
		{
			AttachBaseContext(Application.Context);
			Intent = intent;
			Caller = caller;
			RequestCode = requestCode;
			Window = new Window(this);
		}

		#region Lifecycle as the host drives it

		internal void PerformCreate(Bundle savedInstanceState)
		{
			Run(() => OnCreate(savedInstanceState), "OnCreate");
			LifecycleState = State.Created;
		}

		internal void PerformStart()
		{
			Run(OnStart, "OnStart");
			LifecycleState = State.Started;
		}

		internal void PerformRestart()
		{
			Run(OnRestart, "OnRestart");
			PerformStart();
		}

		internal void PerformResume()
		{
			Run(OnResume, "OnResume");
			LifecycleState = State.Resumed;
			OnPostResume();
		}

		internal void PerformPause()
		{
			Run(OnPause, "OnPause");
			LifecycleState = State.Paused;
		}

		internal void PerformStop()
		{
			if (LifecycleState == State.Stopped || LifecycleState == State.Destroyed)
				return;
			Run(OnStop, "OnStop");
			LifecycleState = State.Stopped;
		}

		internal void PerformDestroy()
		{
			if (LifecycleState == State.Destroyed)
				return;
			Run(OnDestroy, "OnDestroy");
			LifecycleState = State.Destroyed;
		}

		internal void PerformNewIntent(Intent intent)
		{
			OnNewIntent(intent);
		}

		internal void PerformActivityResult(int requestCode, Result resultCode, Intent data)
		{
			OnActivityResult(requestCode, resultCode, data);
		}

		/// <summary>As on Android, an override that does not call through to the base class fails.</summary>
		void Run(Action step, string name)
		{
			called_ = false;
			step();
			if (!called_)
				throw new SuperNotCalledException("Activity " + GetType().FullName + " did not call through to super." + name + "()");
		}

		protected virtual void OnCreate(Bundle savedInstanceState) { called_ = true; }
		protected virtual void OnStart() { called_ = true; }
		protected virtual void OnRestart() { called_ = true; }
		protected virtual void OnResume() { called_ = true; }
		protected virtual void OnPostResume() { }
		protected virtual void OnPause() { called_ = true; }
		protected virtual void OnStop() { called_ = true; }
		protected virtual void OnDestroy() { called_ = true; }
		protected virtual void OnNewIntent(Intent intent) { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
		}

		/// <summary>With nothing left to go back to in the app, Back finishes the activity.</summary>
		public virtual void OnBackPressed()
		{
			Finish();
		}

		#endregion

		public virtual void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			ActivityThread.Finish(this);
		}

		public void SetResult(Result resultCode, Intent data)
		{
			ResultCode = resultCode;
			ResultData = data;
		}

		public override void StartActivity(Intent intent)
		{
			ActivityThread.StartActivity(this, intent, -1);
		}

		public virtual void StartActivityForResult(Intent intent, int requestCode)
		{
			ActivityThread.StartActivity(this, intent, requestCode);
		}

		/// <summary>
		/// flagsMask, flagsValues and extraFlags are ignored here, and the fill-in intent only adds
		/// its extras, whereas Android applies the flags and merges the fill-in intent by its own
		/// rules.
		/// </summary>
		public virtual void StartIntentSenderForResult(IntentSender intent, int requestCode, Intent fillInIntent, ActivityFlags flagsMask, ActivityFlags flagsValues, int extraFlags)
		{
			var i = new Intent(intent.Owner.Intent);
			if (fillInIntent != null)
				i.PutExtras(fillInIntent);
			StartActivityForResult(i, requestCode);
		}

		public void RequestPermissions(string[] permissions, int requestCode)
		{
			ActivityThread.RequestPermissions(this, permissions, requestCode);
		}

		public bool ShouldShowRequestPermissionRationale(string permission)
		{
			return ActivityThread.ShouldShowRationale(permission);
		}
	}

	[Flags]
	public enum ActivityFlags
	{
	}

	public class SuperNotCalledException : Android.Util.AndroidRuntimeException
	{
		public SuperNotCalledException(string message) : base(message) { }
	}

	public abstract class Service : ContextWrapper
	{
		protected Service() : base(null)
		{
		}

		internal void Attach()
		{
			AttachBaseContext(Application.Context);
		}

		public virtual void OnCreate() { }
		public virtual void OnDestroy() { }

		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			return StartCommandResult.Sticky;
		}

		public abstract IBinder OnBind(Intent intent);

		/// <summary>The foreground notification is posted like any other, so it shows in the notification list.</summary>
		public void StartForeground(int id, Notification notification)
		{
			((NotificationManager)GetSystemService(NotificationService)).Notify(id, notification);
		}
	}

	public class Application : ContextWrapper
	{
		/// <summary>
		/// Application.Context is always a bare Application made on first use, never the app's own
		/// Application subclass that Android would create from the manifest.
		/// </summary>
		static readonly Lazy<Application> context_ = new Lazy<Application>(() => new Application());

		public Application() : base(null)
		{
		}

		protected Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(null)
		{
		}

		/// <summary>The application context of the process.</summary>
		public static Context Context
		{
			get { return context_.Value; }
		}

		public virtual void OnCreate()
		{
		}
	}
}
