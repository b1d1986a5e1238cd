/*
 * Theme change callback; the new theme is not passed in.
 */
namespace Miberio
{
    public interface IThemeChangedSubscriber
    {
        void ThemeChanged();
    }
}
