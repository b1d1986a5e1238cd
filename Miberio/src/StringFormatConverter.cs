/*
 * Lets a Xamarin.Forms binding format its value with a format string passed as the converter
 * parameter. With no parameter it falls back to ToString, and it converts in one direction only.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace Miberio
{
    /// <summary>
    /// This converter takes any object and applys string.Format() to it
    /// </summary>
    public class StringFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null && value == null)
                return string.Empty;

            // A null value with a parameter skips this branch, and String.Format renders the null
            // argument as empty text.
            if (parameter == null)
                return value.ToString();

            // Uses the current culture rather than the culture argument: the parameter "{0:N2}"
            // with 3.5 gives "3.50" in an English culture.
            return String.Format(CultureInfo.CurrentCulture, parameter.ToString(), value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    }
