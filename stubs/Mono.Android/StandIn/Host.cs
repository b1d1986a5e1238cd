// Stand-in only (no Android counterpart): what the Android system does for the app from outside, for a host program or a test to call.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.StandIn
{
	public static partial class Host
	{
		/// <summary>The data folder of the run: MIBERIO_DATA when set, else a new temporary folder.</summary>
		public static string DataDir
		{
			get { return ActivityThread.DataDir; }
		}

		/// <summary>The app's package name; by default taken from the launcher activity's Name.</summary>
		public static string PackageName
		{
			get { return ActivityThread.PackageName; }
			set { ActivityThread.PackageName = value; }
		}

		/// <summary>The activities alive now, the one in front last.</summary>
		public static IReadOnlyList<Activity> Activities
		{
			get { return ActivityThread.Activities; }
		}

		/// <summary>Starts an activity as the launcher (or a tapped notification) does, with the given string extras, then waits until the main thread is idle.</summary>
		public static void Launch(Type activityType, IDictionary<string, string> extras = null)
		{
			var intent = new Intent(Application.Context, activityType);
			if (extras != null)
				foreach (var kv in extras)
					intent.PutExtra(kv.Key, kv.Value);
			Application.Context.StartActivity(intent);
			WaitForIdle();
		}

		/// <summary>Runs the action on the app's main thread and returns when it has run.</summary>
		public static void RunOnMainThread(Action action)
		{
			Looper.MainLooper.Invoke(action);
		}

		/// <summary>Returns once the main thread has run all the work that is due now.</summary>
		public static void WaitForIdle()
		{
			if (Looper.MainLooper.IsCurrentThread)
				return;
			while (!Looper.MainLooper.IsIdle)
				Looper.MainLooper.Invoke(() => { });
		}

		/// <summary>Grants or denies a runtime permission, as the user would in the system settings (all are granted at first).</summary>
		public static void SetPermission(string permission, bool granted)
		{
			ActivityThread.SetPermission(permission, granted);
		}

		/// <summary>The user leaves the app (Home): the activity in front is paused and stopped.</summary>
		public static void MoveToBackground()
		{
			RunOnMainThread(ActivityThread.Background);
		}

		/// <summary>The user comes back to the app: the activity in front is restarted and resumed.</summary>
		public static void MoveToForeground()
		{
			RunOnMainThread(ActivityThread.Foreground);
		}

		/// <summary>The user presses Back.</summary>
		public static void PressBack()
		{
			RunOnMainThread(() =>
			{
				var list = ActivityThread.Activities;
				if (list.Count > 0)
					list[list.Count - 1].OnBackPressed();
			});
			WaitForIdle();
		}
	}
}
