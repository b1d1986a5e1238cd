// Stands in for the AndroidX libraries the app calls: AppCompatActivity, NotificationCompat, FileProvider, FingerprintManagerCompat, CancellationSignal, LocalBroadcastManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidX.AppCompat.App
{
	public class AppCompatActivity : Activity
	{
	}
}

namespace AndroidX.Core.App
{
	public static class NotificationCompat
	{
		public class Builder : Java.Lang.Object
		{
			readonly Notification n_ = new Notification();

			public Builder(Context context, string channelId)
			{
				n_.ChannelId = channelId;
			}

			public Builder SetAutoCancel(bool autoCancel) { n_.AutoCancel = autoCancel; return this; }
			public Builder SetContentTitle(string title) { n_.Title = title; return this; }
			public Builder SetContentText(string text) { n_.Text = text; return this; }
			public Builder SetSubText(string text) { n_.SubText = text; return this; }
			public Builder SetSmallIcon(int icon) { n_.Icon = icon; return this; }
			public Builder SetContentIntent(PendingIntent intent) { n_.ContentIntent = intent; return this; }
			public Builder SetGroup(string groupKey) { n_.Group = groupKey; return this; }
			public Builder SetChannelId(string channelId) { n_.ChannelId = channelId; return this; }

			public Notification Build()
			{
				return n_.Copy();
			}
		}
	}
}

namespace AndroidX.Core.Content
{
	public class FileProvider : Java.Lang.Object
	{
		/// <summary>A content: uri for a file inside the app's data folder; other files are refused as by a FileProvider whose paths do not cover them.</summary>
		public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
		{
			// The authority is not checked here, unlike AndroidX, which throws
			// IllegalArgumentException when no provider with that authority is declared.
			string root = Path.GetFullPath(ActivityThread.DataDir) + Path.DirectorySeparatorChar;
			string path = file.AbsolutePath;
			if (!path.StartsWith(root, StringComparison.Ordinal))
				throw new Java.Lang.IllegalArgumentException("Failed to find configured root that contains " + path);
			string name = path.Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/');
			return Android.Net.Uri.ForContentFile(authority, name, path);
		}
	}
}

namespace AndroidX.Core.OS
{
	public class CancellationSignal : Java.Lang.Object
	{
		public bool IsCanceled { get; private set; }

		/// <summary>
		/// Only the flag is set here, unlike AndroidX, whose Cancel also runs the cancel listener
		/// set on the signal.
		/// </summary>
		public void Cancel()
		{
			IsCanceled = true;
		}
	}
}

namespace AndroidX.Core.Hardware.Fingerprint
{
	/// <summary>This device has no fingerprint reader.</summary>
	public sealed class FingerprintManagerCompat : Java.Lang.Object
	{
		const int FingerprintErrorHwUnavailable = 1;

		FingerprintManagerCompat()
		{
		}

		public static FingerprintManagerCompat From(Context context)
		{
			return new FingerprintManagerCompat();
		}

		public bool IsHardwareDetected
		{
			get { return false; }
		}

		public bool HasEnrolledFingerprints
		{
			get { return false; }
		}

		/// <summary>Without a reader the request ends at once with the hardware-unavailable error.</summary>
		public void Authenticate(CryptoObject crypto, int flags, AndroidX.Core.OS.CancellationSignal cancel, AuthenticationCallback callback, Handler handler)
		{
			(handler ?? new Handler(Looper.MainLooper)).Post(() =>
				callback.OnAuthenticationError(FingerprintErrorHwUnavailable, new Java.Lang.String("Fingerprint hardware not available.")));
		}

		public class CryptoObject : Java.Lang.Object
		{
			public CryptoObject(Javax.Crypto.Cipher cipher)
			{
				Cipher = cipher;
			}

			public Javax.Crypto.Cipher Cipher { get; }
		}

		public class AuthenticationResult : Java.Lang.Object
		{
			public AuthenticationResult(CryptoObject crypto)
			{
				CryptoObject = crypto;
			}

			public CryptoObject CryptoObject { get; }
		}

		public abstract class AuthenticationCallback : Java.Lang.Object
		{
			public virtual void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString) { }
			public virtual void OnAuthenticationFailed() { }
			public virtual void OnAuthenticationHelp(int helpMsgId, Java.Lang.ICharSequence helpString) { }
			public virtual void OnAuthenticationSucceeded(AuthenticationResult result) { }
		}
	}
}

namespace AndroidX.LocalBroadcastManager.Content
{
	/// <summary>Broadcasts inside the app only: each matching receiver gets the intent on the main thread.</summary>
	public sealed class LocalBroadcastManager : Java.Lang.Object
	{
		static readonly LocalBroadcastManager instance_ = new LocalBroadcastManager();

		readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers_ = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

		LocalBroadcastManager()
		{
		}

		public static LocalBroadcastManager GetInstance(Context context)
		{
			return instance_;
		}

		public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (receivers_)
				receivers_.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
		}

		public void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (receivers_)
				receivers_.RemoveAll(kv => kv.Key == receiver);
		}

		public bool SendBroadcast(Intent intent)
		{
			List<BroadcastReceiver> targets;
			lock (receivers_)
				targets = receivers_.Where(kv => kv.Value.Matches(intent)).Select(kv => kv.Key).Distinct().ToList();
			if (targets.Count == 0)
				return false;
			var copy = new Intent(intent);
			new Handler(Looper.MainLooper).Post(() =>
			{
				foreach (BroadcastReceiver r in targets)
					r.OnReceive(Application.Context, copy);
			});
			return true;
		}
	}
}
