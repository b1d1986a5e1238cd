// Stands in for Android.App notifications (Notification, NotificationManager, NotificationChannel, PendingIntent) and Android.Service.Notification; posted notifications are kept in a list, not shown.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Service.Notification;

namespace Android.App
{
	public enum NotificationImportance
	{
		Low = 2,
		High = 4,
	}

	[Flags]
	public enum NotificationDefaults
	{
		Sound = 1,
		Vibrate = 2,
	}

	[Flags]
	public enum PendingIntentFlags
	{
		OneShot = 0x40000000,
		Immutable = 0x04000000,
	}

	public class Notification : Java.Lang.Object
	{
		internal Notification()
		{
		}

		public NotificationDefaults Defaults { get; set; }
		public string Category { get; set; }
		public string ChannelId { get; internal set; }
		public string Title { get; internal set; }
		public string Text { get; internal set; }
		public string SubText { get; internal set; }
		public string Group { get; internal set; }
		public int Icon { get; internal set; }
		public bool Ongoing { get; internal set; }
		public bool AutoCancel { get; internal set; }
		public PendingIntent ContentIntent { get; internal set; }

		public class Builder : Java.Lang.Object
		{
			readonly Notification n_ = new Notification();

			public Builder(Context context, string channelId)
			{
				n_.ChannelId = channelId;
			}

			public Builder SetContentTitle(string title) { n_.Title = title; return this; }
			public Builder SetContentText(string text) { n_.Text = text; return this; }
			public Builder SetOngoing(bool ongoing) { n_.Ongoing = ongoing; return this; }
			public Builder SetSmallIcon(int icon) { n_.Icon = icon; return this; }
			public Builder SetContentIntent(PendingIntent intent) { n_.ContentIntent = intent; return this; }

			public Notification Build()
			{
				return n_.Copy();
			}
		}

		internal Notification Copy()
		{
			return (Notification)MemberwiseClone();
		}
	}

	public class NotificationChannel : Java.Lang.Object
	{
		public NotificationChannel(string id, string name, NotificationImportance importance)
		{
			Id = id;
			Name = name;
			Importance = importance;
		}

		public string Id { get; }
		public string Name { get; }
		public NotificationImportance Importance { get; }
		public string Description { get; set; }
		public bool ShouldVibrate { get; private set; }
		public bool ShouldShowLights { get; private set; }

		public void EnableVibration(bool vibration) { ShouldVibrate = vibration; }
		public void EnableLights(bool lights) { ShouldShowLights = lights; }
		/// <summary>
		/// The pattern is dropped and ShouldVibrate is left as it was; on Android a non-empty
		/// pattern also turns vibration on.
		/// </summary>
		public void SetVibrationPattern(long[] pattern) { }
		public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) { }
	}

	/// <summary>Keeps the posted notifications and the channels; nothing is shown.</summary>
	public class NotificationManager : Java.Lang.Object
	{
		readonly List<StatusBarNotification> active_ = new List<StatusBarNotification>();
		readonly Dictionary<string, NotificationChannel> channels_ = new Dictionary<string, NotificationChannel>();

		internal NotificationManager()
		{
		}

		public void Notify(int id, Notification notification)
		{
			Notify(null, id, notification);
		}

		public void Notify(string tag, int id, Notification notification)
		{
			lock (active_)
			{
				active_.RemoveAll(s => s.Id == id && s.Tag == tag);
				active_.Add(new StatusBarNotification(ActivityThread.PackageName, id, tag, notification));
			}
		}

		public StatusBarNotification[] GetActiveNotifications()
		{
			lock (active_)
				return active_.ToArray();
		}

		public void CreateNotificationChannel(NotificationChannel channel)
		{
			lock (channels_)
				if (!channels_.ContainsKey(channel.Id))
					channels_.Add(channel.Id, channel);
		}

		public void DeleteNotificationChannel(string channelId)
		{
			lock (channels_)
				channels_.Remove(channelId);
		}

		public IList<NotificationChannel> NotificationChannels
		{
			get { lock (channels_) return channels_.Values.ToList(); }
		}
	}

	public sealed class PendingIntent : Java.Lang.Object, Android.OS.IParcelable
	{
		PendingIntent(Intent intent)
		{
			Intent = intent;
			IntentSender = new IntentSender(this);
		}

		internal Intent Intent { get; }

		public IntentSender IntentSender { get; }

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			// The request code and flags are ignored and each call gives a new object; Android
			// hands back the same PendingIntent for an equal intent and request code.
			return new PendingIntent(new Intent(intent));
		}
	}
}

namespace Android.Service.Notification
{
	public class StatusBarNotification : Java.Lang.Object
	{
		internal StatusBarNotification(string packageName, int id, string tag, Android.App.Notification notification)
		{
			PackageName = packageName;
			Id = id;
			Tag = tag;
			Notification = notification;
			PostTime = Java.Lang.JavaSystem.CurrentTimeMillis();
		}

		public string PackageName { get; }
		public int Id { get; }
		public string Tag { get; }
		public Android.App.Notification Notification { get; }
		public long PostTime { get; }
	}

	/// <summary>The system binds such a service only once the user grants notification access, which no one does here.</summary>
	public abstract class NotificationListenerService : Android.App.Service
	{
		public override Android.OS.IBinder OnBind(Android.Content.Intent intent)
		{
			return new Android.OS.Binder();
		}

		public virtual void OnNotificationPosted(StatusBarNotification sbn) { }
		public virtual void OnNotificationPosted(StatusBarNotification sbn, RankingMap rankingMap) { }

		public class RankingMap : Java.Lang.Object
		{
		}
	}
}

namespace Android.Media
{
	public sealed class AudioAttributes : Java.Lang.Object
	{
		AudioAttributes()
		{
		}
	}
}
