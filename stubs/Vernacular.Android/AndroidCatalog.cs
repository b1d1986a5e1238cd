// Stands in for Vernacular's AndroidCatalog: messages are looked up as Android string resources named after the message (Vernacular_P<n>_<message>).
using System;
using System.Reflection;
using System.Text;
using Android.Content.Res;

namespace Vernacular
{
	public class AndroidCatalog : Catalog
	{
		readonly Resources resources_;
		readonly Type strings_;

		/// <summary>stringResources is the app's Resource.String class, whose constants give the ids.</summary>
		public AndroidCatalog(Resources resources, Type stringResources)
		{
			resources_ = resources;
			strings_ = stringResources;
		}

		/// <summary>Letters and digits stay, spaces go, and any other character becomes its decimal code.</summary>
		static string Encode(string message)
		{
			var sb = new StringBuilder();
			foreach (char c in message)
			{
				if (char.IsLetterOrDigit(c))
					sb.Append(c);
				else if (c != ' ')
					sb.Append((int)c);
			}
			return sb.ToString();
		}

		/// <summary>The translation held by the resource of that name; null when the app has no such resource or the device lacks its value.</summary>
		string Lookup(string name)
		{
			FieldInfo f = strings_.GetField(name, BindingFlags.Public | BindingFlags.Static);
			if (f == null || f.FieldType != typeof(int))
				return null;
			try
			{
				return resources_.GetString((int)f.GetValue(null));
			}
			catch (Resources.NotFoundException)
			{
				return null;
			}
		}

		protected override string CoreGetString(string message)
		{
			return message == null ? null : Lookup("Vernacular_P0_" + Encode(message));
		}

		/// <summary>English has two plural forms: P1 for one, P2 for any other count.</summary>
		protected override string CoreGetPluralString(string singularMessage, string pluralMessage, int n)
		{
			return singularMessage == null ? null : Lookup("Vernacular_P" + (n == 1 ? 1 : 2) + "_" + Encode(singularMessage));
		}
	}
}
