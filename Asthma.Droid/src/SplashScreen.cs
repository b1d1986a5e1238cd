using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content;
using Android.Support.V7.App;

namespace Asthma.Droid
{
	// MainLauncher of this splash screen. NoHistory means we don't keep the app in the Back Stack.
	[Activity(Label = "Asthma\u207Ame", MainLauncher = true, Icon = "@mipmap/icon", Theme = "@style/Theme.Splash", NoHistory = true, Name="com.miberio.asthma_me.SplashScreen", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]

	public class SplashScreen : AppCompatActivity
	{
		#region Overrides
		protected override void OnCreate(Bundle savedInstanceState)
		{
            base.OnCreate(savedInstanceState);
		}

		/// <summary>
		/// Starting here rather than in OnCreate means the hand-off also runs when the splash is
		/// resumed; NoHistory keeps it off the back stack.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();

			// Create our intents and start the app
			Intent startMain = new Intent(this, typeof(MainActivity));
            // Copying the launch extras passes a notification's "route" through to MainActivity;
            // without it, taps would open the default page.
            startMain.PutExtras(Intent);

			StartActivity(startMain);

			// Close our Splash Screen after everything returns
			this.Finish();
		}
        #endregion
    }
}
