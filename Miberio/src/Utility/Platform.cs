/*
 * Picks one of two values by the running platform, and returns the iOS value for any platform
 * other than Android.
 */
using Xamarin.Forms;

namespace Miberio.Utility
{
    public static class Platform
    {
        public static T OnPlatform<T>(T iOS, T Android)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOS;
                case Device.Android:
                    return Android;
                default:
                    return iOS;
            }
        }
    }
}
