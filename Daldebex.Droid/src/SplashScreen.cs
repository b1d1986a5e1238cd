/*
 * Launcher activity shown with the splash theme that at once starts MainActivity, copying over the
 * extras of its own launch intent, and then finishes. NoHistory keeps it off the back stack.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Daldebex.Droid
{
    [Activity(Label = "Miberio⁴", Icon = "@mipmap/icon", MainLauncher = true,
                ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
                Theme = "@style/Theme.Splash",
                NoHistory = true)]
    public class SplashScreen : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var intent = new Intent(this, typeof(MainActivity));
            // Copying the extras lets notification data, such as the route read by
            // getRouteFromIntent, reach MainActivity.
            intent.PutExtras(Intent);
            StartActivity(intent);
            Finish();
        }
    }
}
