/*
 * Reports the current CultureInfo and applies the locale setting.
 */
using System.Globalization;

namespace Miberio
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale();

    }
}
