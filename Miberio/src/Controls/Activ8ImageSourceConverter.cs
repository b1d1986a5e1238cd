/*
 * Turns a string into an ImageSource, either from a URI or from a file. Null gives null, and any
 * non-string value throws.
 */
using System;
using Xamarin.Forms;
namespace Miberio.Controls
{
	public class Activ8ImageSourceConverter : TypeConverter
	{
		public Activ8ImageSourceConverter ()
		{
		}

		public override bool CanConvertFrom (Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom (System.Globalization.CultureInfo culture, object value)
		{
			if (value == null) return null;
			var valueForString = value as string;
			if (valueForString != null) {
				Uri uri;
				// A file-scheme URI falls through to FromFile with the whole original string, not
				// the URI's local path.
				if (Uri.TryCreate (valueForString, UriKind.Absolute, out uri) && uri.Scheme != "file"){
					return ImageSource.FromUri (uri);
				} else {
					return ImageSource.FromFile (valueForString);
				}
			} else {
				throw new InvalidOperationException (string.Format ("Cannot convert \"{0}\" into {1}", value, typeof(ImageSource)));
			}
		}

	}
}
