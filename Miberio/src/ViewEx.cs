using System;
using System.Reflection;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// Reads the optional navigation properties (Title, EditAction, HelpAction, BadgeEdit...) that a
	/// pushed view may declare, by name; a view without the property gives the default.
	/// </summary>
	public static class ViewEx
	{
		static object GetProperty(View view, string name, Type type)
		{
			// The most derived declaration wins, so a property hidden with "new" is read once.
			for (Type t = view.GetType(); t != null; t = t.BaseType) {
				PropertyInfo prop = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (prop != null && prop.GetIndexParameters().Length == 0)
					return type.IsAssignableFrom(prop.PropertyType) ? prop.GetValue(view) : null;
			}
			return null;
		}

		public static Action GetAction(this View view, string name)
		{
			return GetProperty(view, name, typeof(Action)) as Action;
		}

		public static string GetString(this View view, string name, string def = null)
		{
			return GetProperty(view, name, typeof(string)) as string ?? def;
		}

		public static bool GetBool(this View view, string name)
		{
			return GetProperty(view, name, typeof(bool)) as bool? ?? false;
		}
	}
}
