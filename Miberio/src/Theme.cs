/*
 * Keeps the current theme definition and a resource dictionary built from it, both guarded by one
 * lock. Either is created on first request: a default ThemeDefinition if none was set, and a
 * dictionary that is then cached. SetTheme clears the cached dictionary so the next request
 * rebuilds it.
 */
using System;
using System.Reflection;
using Xamarin.Forms;

namespace Miberio
{
	public static class Theme
	{
		private static object lock_ = new object();
		private static ResourceDictionary dictionary_;
		private static ThemeDefinition theme_;

		/// <summary>
		/// Maps each property name to its value. Only properties with a public getter that are
		/// declared on ThemeDefinition itself are included; inherited ones are skipped.
		/// </summary>
		public static ResourceDictionary GetDictionary(ThemeDefinition td)
		{
			ResourceDictionary rd = new ResourceDictionary();

			Type tdtype = typeof(ThemeDefinition);
			foreach (PropertyInfo propertyInfo in tdtype.GetRuntimeProperties())
			{
				if (propertyInfo.GetMethod.IsPublic && propertyInfo.DeclaringType == tdtype)
				{
					rd[propertyInfo.Name] = propertyInfo.GetValue(td);
				}
			}
			return rd;
		}

		public static void SetTheme(ThemeDefinition td)
		{
			lock(lock_)
			{
				theme_ = td;
				// Clearing the cache makes the next GetResourceDictionary reflect the new theme.
				dictionary_ = null;
            }
		}

		public static ResourceDictionary GetResourceDictionary()
		{
			lock (lock_)
			{
				if (theme_ == null)
				{
					theme_ = new ThemeDefinition();
				}
				if (dictionary_ == null)
				{
					dictionary_ = GetDictionary(theme_);
				}
				return dictionary_;
			}
		}
		public static  ThemeDefinition GetTheme()
		{
			lock (lock_)
			{
				if (theme_ == null)
				{
					theme_ = new ThemeDefinition();
				}
				return theme_;
			}
		}

	}
}
