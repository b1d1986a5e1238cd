// Stands in for Android.Content.ISharedPreferences and Android.Preferences.PreferenceManager: preferences are kept in XML files under the data folder of the run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
	public interface ISharedPreferences : Android.Runtime.IJavaObject
	{
		int GetInt(string key, int defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
	{
		ISharedPreferencesEditor PutInt(string key, int value);
		bool Commit();
	}

	/// <summary>One file per name, data/shared_prefs/NAME.xml, written in Android's own map format.</summary>
	sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> open_ = new Dictionary<string, SharedPreferences>();

		readonly string path_;
		readonly Dictionary<string, object> map_ = new Dictionary<string, object>();

		internal static SharedPreferences Open(string name)
		{
			lock (open_)
			{
				SharedPreferences p;
				if (!open_.TryGetValue(name, out p))
				{
					p = new SharedPreferences(Path.Combine(Android.App.ActivityThread.Dir("shared_prefs").AbsolutePath, name + ".xml"));
					open_.Add(name, p);
				}
				return p;
			}
		}

		SharedPreferences(string path)
		{
			path_ = path;
			if (!File.Exists(path))
				return;
			foreach (XElement e in XDocument.Load(path).Root.Elements())
			{
				string key = (string)e.Attribute("name");
				string v = (string)e.Attribute("value");
				// Elements with any other tag, such as the string sets Android writes, are dropped
				// on load, unlike Android, which reads them.
				switch (e.Name.LocalName)
				{
					case "boolean": map_[key] = bool.Parse(v); break;
					case "int": map_[key] = int.Parse(v, CultureInfo.InvariantCulture); break;
					case "long": map_[key] = long.Parse(v, CultureInfo.InvariantCulture); break;
					case "float": map_[key] = float.Parse(v, CultureInfo.InvariantCulture); break;
					case "string": map_[key] = e.Value; break;
				}
			}
		}

		void Save()
		{
			var root = new XElement("map");
			foreach (var kv in map_)
			{
				object v = kv.Value;
				if (v is string s)
					root.Add(new XElement("string", new XAttribute("name", kv.Key), s));
				else
				{
					string tag = v is bool ? "boolean" : v is int ? "int" : v is long ? "long" : "float";
					string text = v is bool b ? (b ? "true" : "false") : Convert.ToString(v, CultureInfo.InvariantCulture);
					root.Add(new XElement(tag, new XAttribute("name", kv.Key), new XAttribute("value", text)));
				}
			}
			string tmp = path_ + ".tmp";
			new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root).Save(tmp);
			File.Move(tmp, path_, true);
		}

		T Get<T>(string key, T defValue)
		{
			lock (map_)
			{
				object v;
				if (!map_.TryGetValue(key, out v))
					return defValue;
				if (v is T t)
					return t;
				// A type mismatch throws .NET's InvalidCastException, where Android throws Java's
				// ClassCastException.
				throw new InvalidCastException(string.Format("preference {0} is a {1}", key, v.GetType().Name));
			}
		}

		public int GetInt(string key, int defValue) { return Get(key, defValue); }

		public ISharedPreferencesEditor Edit()
		{
			return new Editor(this);
		}

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences prefs_;
			readonly Dictionary<string, object> changes_ = new Dictionary<string, object>();

			public Editor(SharedPreferences prefs) { prefs_ = prefs; }

			public ISharedPreferencesEditor PutInt(string key, int value)
			{
				lock (changes_)
					changes_[key] = value;
				return this;
			}

			public bool Commit()
			{
				lock (prefs_.map_)
				lock (changes_)
				{
					foreach (var kv in changes_)
						prefs_.map_[kv.Key] = kv.Value;
					changes_.Clear();
					prefs_.Save();
				}
				// Always true: a failed write throws out of Save instead, unlike Android, where
				// Commit returns false.
				return true;
			}
		}
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context)
		{
			return context.GetSharedPreferences(context.PackageName + "_preferences", Android.Content.FileCreationMode.Private);
		}
	}
}
