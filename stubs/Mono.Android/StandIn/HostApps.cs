// Stand-in only (no Android counterpart): the phone's own apps that the app hands intents to (browser, mail, phone); each keeps the intents it was started with, for a host program or a test to read.
using System.Collections.Generic;
using Android.Content;

namespace Android.StandIn
{
	public static partial class Host
	{
		static readonly List<Intent> other_app_intents_ = new List<Intent>();

		/// <summary>The intents the app started in the phone's other apps, oldest first, each with its action, data, type and extras.</summary>
		public static IReadOnlyList<Intent> OtherAppIntents
		{
			get { lock (other_app_intents_) return other_app_intents_.ToArray(); }
		}

		/// <summary>The phone's app that handles an implicit intent: the browser views web addresses, mail sends, the phone dials; null for any other.</summary>
		internal static ComponentName OtherAppFor(Intent intent)
		{
			if (intent.Component != null)
				return null;
			switch (intent.Action)
			{
				case Intent.ActionView:
					string scheme = intent.Data?.Scheme;
					return scheme == "http" || scheme == "https" ? new ComponentName("com.android.browser", "com.android.browser.BrowserActivity") : null;
				case "android.intent.action.SEND":
				case Intent.ActionSendMultiple:
					return new ComponentName("com.android.email", "com.android.email.ComposeActivity");
				case Intent.ActionDial:
					return new ComponentName("com.android.dialer", "com.android.dialer.DialtactsActivity");
				default:
					return null;
			}
		}

		/// <summary>The other app is started with a copy of the intent, which it keeps.</summary>
		internal static void StartOtherApp(Intent intent)
		{
			lock (other_app_intents_)
				other_app_intents_.Add(new Intent(intent));
		}
	}
}
