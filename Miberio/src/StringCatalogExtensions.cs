/*
 * Extension methods that send strings through Vernacular.Catalog for translation. Catalog and
 * Vernacular do the same lookup, the second Catalog overload passes a comment along with the
 * message, and Fmt wraps String.Format.
 */
using System;

namespace Miberio
{
	/// <summary>
	/// Translates a string through the Vernacular catalog: "Text".Catalog() or "Text".Vernacular().
	/// </summary>
	public static class StringCatalogExtensions
	{
		public static string Catalog (this string message)
		{
			// global:: is needed because inside this class the names Vernacular and Catalog refer
			// to these methods.
			return global::Vernacular.Catalog.GetString (message);
		}

		public static string Catalog (this string message, string comment)
		{
			return global::Vernacular.Catalog.GetString (message, comment);
		}

		public static string Fmt (this string format, params object[] args)
		{
			return String.Format (format, args);
		}

		public static string Vernacular (this string message)
		{
			return global::Vernacular.Catalog.GetString (message);
		}
	}
}
