// Stands in for Android.Content.Intent, IntentFilter, ComponentName, IntentSender and BroadcastReceiver: an intent keeps its action, target and extras.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Content
{
	public sealed class ComponentName : Java.Lang.Object
	{
		public ComponentName(string pkg, string cls)
		{
			PackageName = pkg;
			ClassName = cls;
		}

		public string PackageName { get; }
		public string ClassName { get; }

		internal Type Type { get; set; }
	}

	public class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
		public const string ActionDial = "android.intent.action.DIAL";
		public const string ActionGetContent = "android.intent.action.GET_CONTENT";
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string CategoryOpenable = "android.intent.category.OPENABLE";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraLocalOnly = "android.intent.extra.LOCAL_ONLY";
		public const string ExtraReturnResult = "android.intent.extra.RETURN_RESULT";

		Bundle extras_;
		readonly List<string> categories_ = new List<string>();

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent(Context packageContext, Type type)
		{
			Component = new ComponentName(packageContext.PackageName, Android.App.ActivityThread.ClassNameOf(type)) { Type = type };
		}

		public Intent(Intent o)
		{
			Action = o.Action;
			Data = o.Data;
			Type = o.Type;
			Component = o.Component;
			Package = o.Package;
			categories_.AddRange(o.categories_);
			if (o.extras_ != null)
				extras_ = new Bundle(o.extras_);
		}

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; private set; }
		public string Package { get; private set; }
		public ComponentName Component { get; set; }

		/// <summary>A copy of the extras, or null when the intent carries none (as on Android).</summary>
		public Bundle Extras
		{
			get { return extras_ == null ? null : new Bundle(extras_); }
		}

		Bundle EnsureExtras()
		{
			if (extras_ == null)
				extras_ = new Bundle();
			return extras_;
		}

		/// <summary>
		/// Only the type changes, unlike Android, where setting the type clears the data and
		/// setting the data clears the type; the Data setter here likewise leaves Type as it is.
		/// </summary>
		public Intent SetType(string type) { Type = type; return this; }
		public Intent SetPackage(string packageName) { Package = packageName; return this; }
		public Intent AddCategory(string category) { categories_.Add(category); return this; }

		public Intent PutExtra(string name, string value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, int value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, long value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, bool value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, string[] value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, IParcelable value) { EnsureExtras().Put(name, value); return this; }

		public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value)
		{
			EnsureExtras().Put(name, value == null ? null : new List<IParcelable>(value));
			return this;
		}

		public Intent PutExtras(Intent src)
		{
			if (src != null && src.extras_ != null)
				EnsureExtras().PutAll(src.extras_);
			return this;
		}

		public Intent PutExtras(Bundle extras)
		{
			if (extras != null)
				EnsureExtras().PutAll(extras);
			return this;
		}

		public string GetStringExtra(string name)
		{
			return extras_ == null ? null : extras_.GetString(name);
		}

		public IList<IParcelable> GetParcelableArrayListExtra(string name)
		{
			return extras_ == null ? null : extras_.Get(name) as IList<IParcelable>;
		}

		public int GetIntExtra(string name, int defaultValue)
		{
			return extras_ == null ? defaultValue : extras_.Get(name, defaultValue);
		}

		public long GetLongExtra(string name, long defaultValue)
		{
			if (extras_ == null)
				return defaultValue;
			object v = extras_.Get(name);
			if (v is long l)
				return l;
			// An int extra is widened to long here, unlike Android, which gives the default value
			// when the stored extra is not a long.
			if (v is int i)
				return i;
			return defaultValue;
		}

		public bool GetBooleanExtra(string name, bool defaultValue)
		{
			return extras_ == null ? defaultValue : extras_.Get(name, defaultValue);
		}

		/// <summary>The activity that would handle this intent, or null when none is installed.</summary>
		public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm)
		{
			var r = pm.QueryIntentActivities(this, 0);
			return r.Count > 0 ? r[0].Component : null;
		}
	}

	public class IntentFilter : Java.Lang.Object
	{
		readonly List<string> actions_ = new List<string>();

		public IntentFilter(string action)
		{
			actions_.Add(action);
		}

		internal bool Matches(Intent intent)
		{
			// Only the action is compared; unlike Android's filter matching, the intent's
			// categories, data and type are not checked.
			return intent.Action != null && actions_.Contains(intent.Action);
		}
	}

	public sealed class IntentSender : Java.Lang.Object
	{
		internal IntentSender(Android.App.PendingIntent owner)
		{
			Owner = owner;
		}

		internal Android.App.PendingIntent Owner { get; }
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver()
		{
		}

		public abstract void OnReceive(Context context, Intent intent);
	}

	public class ActivityNotFoundException : Android.Util.AndroidRuntimeException
	{
		public ActivityNotFoundException(string message) : base(message) { }
	}
}

namespace Android.Util
{
	public class AndroidRuntimeException : Java.Lang.RuntimeException
	{
		public AndroidRuntimeException(string message) : base(message) { }
	}
}
