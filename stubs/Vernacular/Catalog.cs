// Stand-in for Vernacular's Catalog (Vernacular library), written from the project's callers.
namespace Vernacular
{
	/// <summary>
	/// Looks messages up in the current Implementation (set by the app at start-up). With no
	/// Implementation, or when it has no translation, the message itself comes back.
	/// </summary>
	public abstract class Catalog
	{
		public static Catalog Implementation { get; set; }

		/// <summary>Returns the translation of message, or null when there is none.</summary>
		protected abstract string CoreGetString(string message);

		/// <summary>Returns the translation of the form that n selects, or null when there is none.</summary>
		protected abstract string CoreGetPluralString(string singularMessage, string pluralMessage, int n);

		public static string GetString(string message, string context = null)
		{
			var implementation = Implementation;
			return (implementation == null ? null : implementation.CoreGetString(message)) ?? message;
		}

		public static string GetPluralString(string singularMessage, string pluralMessage, int n, string context = null)
		{
			var implementation = Implementation;
			return (implementation == null ? null : implementation.CoreGetPluralString(singularMessage, pluralMessage, n))
				?? (n == 1 ? singularMessage : pluralMessage);
		}

		/// <summary>Marks a message for extraction; it is translated where it is shown.</summary>
		public static string MarkString(string message, string context = null)
		{
			return message;
		}

		public static string Format(string format, params object[] args)
		{
			return string.Format(format, args);
		}
	}
}
