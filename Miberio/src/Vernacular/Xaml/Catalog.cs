// Stand-in for Vernacular.Xaml's Catalog (Vernacular library), written for Xamarin.Forms from the project's callers.
using System.Reflection;
using Xamarin.Forms;

namespace Vernacular.Xaml
{
	/// <summary>
	/// Lets XAML and code name an untranslated message on an element (Catalog.Message); the element's
	/// Text is set to the message's translation from Vernacular.Catalog.
	/// </summary>
	public static class Catalog
	{
		public static readonly BindableProperty MessageProperty = BindableProperty.CreateAttached(
			"Message", typeof(string), typeof(Catalog), null, propertyChanged: OnMessageChanged);

		public static string GetMessage(BindableObject element)
		{
			return (string)element.GetValue(MessageProperty);
		}

		public static void SetMessage(BindableObject element, string message)
		{
			element.SetValue(MessageProperty, message);
		}

		static void OnMessageChanged(BindableObject element, object oldValue, object newValue)
		{
			var text = newValue == null ? null : GetString((string)newValue);
			if (element is Label label) {
				label.Text = text;
			} else if (element is Button button) {
				button.Text = text;
			} else if (element is Span span) {
				span.Text = text;
			} else {
				var property = element.GetType().GetProperty("Text", BindingFlags.Public | BindingFlags.Instance);
				if (property != null && property.CanWrite && property.PropertyType == typeof(string))
					property.SetValue(element, text);
			}
		}

		public static string GetString(string message, StringModifier modifier = StringModifier.None, string context = null)
		{
			var text = Vernacular.Catalog.GetString(message, context);
			switch (modifier) {
			case StringModifier.Lowercase:
				return text.ToLower();
			case StringModifier.Uppercase:
				return text.ToUpper();
			default:
				return text;
			}
		}
	}
}
