// Stands in for Android.OS.Bundle, Build, IParcelable and IBinder: a bundle keeps its values by key.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
	/// <summary>
	/// Imitates Android's Bundle as a locked dictionary of boxed values, plus a Build that always
	/// reports one fixed API 28 device.
	/// </summary>
	public interface IParcelable : Android.Runtime.IJavaObject
	{
	}

	public interface IBinder : Android.Runtime.IJavaObject
	{
	}

	public class Binder : Java.Lang.Object, IBinder
	{
	}

	public sealed class Bundle : Java.Lang.Object, IParcelable
	{
		readonly Dictionary<string, object> values_ = new Dictionary<string, object>();

		public Bundle()
		{
		}

		public Bundle(Bundle b)
		{
			if (b != null)
				PutAll(b);
		}

		internal void Put(string key, object value)
		{
			lock (values_)
				values_[key] = value;
		}

		internal object Get(string key)
		{
			lock (values_)
			{
				object v;
				return values_.TryGetValue(key, out v) ? v : null;
			}
		}

		internal T Get<T>(string key, T defaultValue)
		{
			object v = Get(key);
			return v is T t ? t : defaultValue;
		}

		public void PutAll(Bundle bundle)
		{
			lock (bundle.values_)
				foreach (var kv in bundle.values_)
					Put(kv.Key, kv.Value);
		}

		public string GetString(string key) { return Get(key) as string; }
		public void PutInt(string key, int value) { Put(key, value); }
		public int GetInt(string key) { return Get(key, 0); }
		/// <summary>
		/// Stores a copy of the list; Android's Bundle keeps the caller's list itself.
		/// </summary>
		public void PutStringArrayList(string key, IList<string> value) { Put(key, value == null ? null : new List<string>(value)); }
		public IList<string> GetStringArrayList(string key) { return Get(key) as IList<string>; }
		public void PutParcelable(string key, IParcelable value) { Put(key, value); }
		public Java.Lang.Object GetParcelable(string key) { return Get(key) as Java.Lang.Object; }
	}

	public enum BuildVersionCodes
	{
		JellyBeanMr2 = 18,
		Lollipop = 21,
		M = 23,
		O = 26,
		P = 28,
		Q = 29,
		Tiramisu = 33,
	}

	/// <summary>The device this host pretends to be: one fixed Android 9 (API 28) phone.</summary>
	public static class Build
	{
		public static string Manufacturer { get { return "Generic"; } }
		public static string Model { get { return "Headless"; } }
		public static string Fingerprint { get { return "generic/headless/headless:9/PQ3A/1:user/release-keys"; } }

		public static class VERSION
		{
			public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.P; } }
			public static string Sdk { get { return ((int)SdkInt).ToString(); } }
			public static string Release { get { return "9"; } }
			public static string Codename { get { return "REL"; } }
		}
	}
}
