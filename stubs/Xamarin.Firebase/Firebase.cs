// Stands in for the Firebase bindings (FirebaseApp, FirebaseOptions, Firebase.Iid, Firebase.Messaging); this host cannot reach Firebase, so no token is issued and no message arrives.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase
{
	public sealed class FirebaseOptions : Java.Lang.Object
	{
		FirebaseOptions()
		{
		}

		public string ApplicationId { get; private set; }
		public string ApiKey { get; private set; }
		public string GcmSenderId { get; private set; }
		public string DatabaseUrl { get; private set; }
		public string StorageBucket { get; private set; }

		public sealed class Builder : Java.Lang.Object
		{
			readonly FirebaseOptions o_ = new FirebaseOptions();

			public Builder SetApplicationId(string applicationId) { o_.ApplicationId = applicationId; return this; }
			public Builder SetApiKey(string apiKey) { o_.ApiKey = apiKey; return this; }
			public Builder SetGcmSenderId(string gcmSenderId) { o_.GcmSenderId = gcmSenderId; return this; }
			public Builder SetDatabaseUrl(string databaseUrl) { o_.DatabaseUrl = databaseUrl; return this; }
			public Builder SetStorageBucket(string storageBucket) { o_.StorageBucket = storageBucket; return this; }

			public FirebaseOptions Build()
			{
				// Only a null or empty ApplicationId is refused in this stub; Firebase also
				// refuses one that is all whitespace.
				if (string.IsNullOrEmpty(o_.ApplicationId))
					throw new Java.Lang.IllegalStateException("ApplicationId must be set.");
				return (FirebaseOptions)o_.MemberwiseClone();
			}
		}
	}

	public sealed class FirebaseApp : Java.Lang.Object
	{
		static FirebaseApp default_;

		FirebaseApp(FirebaseOptions options)
		{
			Options = options;
		}

		public FirebaseOptions Options { get; }

		internal static FirebaseApp Default
		{
			get { return default_; }
		}

		/// <summary>Options come from the app's google-services resources, which this host does not have, so there is no app (null), as on Android.</summary>
		public static FirebaseApp InitializeApp(Context context)
		{
			return default_;
		}

		public static FirebaseApp InitializeApp(Context context, FirebaseOptions options)
		{
			lock (typeof(FirebaseApp))
			{
				if (default_ != null)
					throw new Java.Lang.IllegalStateException("FirebaseApp name [DEFAULT] already exists!");
				default_ = new FirebaseApp(options);
				return default_;
			}
		}
	}
}

namespace Firebase.Iid
{
	public sealed class FirebaseInstanceId : Java.Lang.Object
	{
		static FirebaseInstanceId instance_;

		FirebaseInstanceId()
		{
		}

		public static FirebaseInstanceId Instance
		{
			get
			{
				if (FirebaseApp.Default == null)
					throw new Java.Lang.IllegalStateException("Default FirebaseApp is not initialized in this process " + Android.StandIn.Host.PackageName + ". Make sure to call FirebaseApp.initializeApp(Context) first.");
				lock (typeof(FirebaseInstanceId))
					return instance_ ?? (instance_ = new FirebaseInstanceId());
			}
		}

		/// <summary>Null until registration with Firebase succeeds, which needs a connection this host lacks.</summary>
		public string Token
		{
			get { return null; }
		}
	}

	public abstract class FirebaseInstanceIdService : Service
	{
		public override IBinder OnBind(Intent intent)
		{
			return null;
		}

		public virtual void OnTokenRefresh()
		{
		}
	}
}

namespace Firebase.Messaging
{
	public sealed class RemoteMessage : Java.Lang.Object
	{
		readonly Notification notification_;

		internal RemoteMessage(string from, IDictionary<string, string> data, Notification notification)
		{
			From = from;
			Data = data;
			notification_ = notification;
		}

		public string From { get; }
		public IDictionary<string, string> Data { get; }

		public Notification GetNotification()
		{
			return notification_;
		}

		public sealed class Notification : Java.Lang.Object
		{
			internal Notification(string title, string body)
			{
				Title = title;
				Body = body;
			}

			public string Title { get; }
			public string Body { get; }
		}
	}

	public abstract class FirebaseMessagingService : Service
	{
		public override IBinder OnBind(Intent intent)
		{
			return null;
		}

		public virtual void OnMessageReceived(RemoteMessage message)
		{
		}

		public virtual void OnNewToken(string token)
		{
		}
	}
}
