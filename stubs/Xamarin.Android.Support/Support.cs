// Stands in for the old Android Support libraries still named by some parts: Android.Support.V7.App.AppCompatActivity and Android.Support.V4.Content.LocalBroadcastManager.
using Android.Content;

namespace Android.Support.V7.App
{
	public class AppCompatActivity : Android.App.Activity
	{
	}
}

namespace Android.Support.V4.Content
{
	/// <summary>The same in-app broadcasts as AndroidX's LocalBroadcastManager, which replaced this one.</summary>
	public sealed class LocalBroadcastManager : Java.Lang.Object
	{
		static readonly LocalBroadcastManager instance_ = new LocalBroadcastManager();

		LocalBroadcastManager()
		{
		}

		static AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager Inner
		{
			get { return AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.GetInstance(Android.App.Application.Context); }
		}

		public static LocalBroadcastManager GetInstance(Context context)
		{
			return instance_;
		}

		public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			Inner.RegisterReceiver(receiver, filter);
		}

		public bool SendBroadcast(Intent intent)
		{
			return Inner.SendBroadcast(intent);
		}
	}
}
