/*
 * Main Android activity, giving a shared base activity the app-specific pieces it calls during
 * start-up: names, database prefix, layouts, string catalog, step counter, the Forms application
 * and push setup. Firebase setup creates one Android notification channel per entry of
 * NotificationTypes. A launch intent becomes a start route only for a logged-in user. On older
 * Android versions the activity also swaps in resources built from a default configuration.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;

using Firebase;
using Miberio;
using Miberio.Droid;
using Xamarin.Forms;

namespace Daldebex.Droid
{
    /// <summary>
    /// SingleTask keeps one instance in its task, so a later intent for this activity, such as one
    /// forwarded from the splash screen, reaches the existing instance. The listed configuration
    /// changes do not recreate the activity.
    /// </summary>
    [Activity(Label = "Miberio⁴", Icon = "@mipmap/icon", MainLauncher = false, Theme = "@style/MyTheme", Name = "com.miberio.daldebex.MainActivity",
                ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
                LaunchMode = LaunchMode.SingleTask)]
    public class MainActivity : Miberio.Droid.MainActivity, IA4Platform
    {
        public static readonly string DB_PREFIX = "data23";

        public override string getAppPackageName()
        {
            return "com.miberio.daldebex";
        }

        /// <summary>
        /// Yields the "route" extra only when the user is logged in and the intent carries extras;
        /// GetString gives null if the key is absent, so every other case also ends in null.
        /// </summary>
        public override string getRouteFromIntent(Intent notification, bool isLaunch, bool isLoggedIn)
        {
            if (isLoggedIn && notification.Extras != null)
            {
                return notification.Extras.GetString("route");
            }
            return null;
        }

        #region implemented abstract members of MainActivity

        protected override void InitForms(Bundle savedInstanceState)
        {
            Forms.Init(this, savedInstanceState);
        }

        protected override IDroidPhoneStepCounter InitStepCounter()
        {
            return new PhoneStepCounter<Qualara4PhoneStepCounterService>(this);
        }

        protected override void InitFirebase()
        {
            try
            {
                // Without Play Services the method returns early, so neither Firebase nor the
                // notification channels are set up.
                if (!FirebaseUtil.CheckPlayServices(this))
                {
                    return;
                }
                FirebaseApp.InitializeApp(this);

                // Notification channels exist only from API 26; older versions post notifications
                // without them, so this block is skipped there.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
                {
                    var notificationManager = (NotificationManager)GetSystemService(NotificationService);
                    // Each dictionary key becomes the channel ID that notifications must name.
                    // Creating a channel that already exists only refreshes its name, so calling
                    // this on every start is harmless, but a later importance change does not
                    // reach existing installs.
                    foreach (KeyValuePair<string, Activ8NotificationChannel> entry in NotificationTypes())
                    {
                        var entryObj = entry.Value;
                        var channel = new NotificationChannel(entry.Key, entryObj.nice_name, entryObj.importance);
                        notificationManager.CreateNotificationChannel(channel);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed so start-up continues without push support.
                getLogger().Log("Initialise Firebase: {0}", e);
            }
        }

        protected override void InitADM()
        {
            try
            {
                // Failure is logged rather than thrown, for the same reason as in InitFirebase.
                ADMServiceBase.Initialise(this);
            }
            catch (Exception e)
            {
                getLogger().Log("Initialise ADM: {0}", e);
            }
        }

        protected override int GetStatusBarColorId()
        {
            return Resource.Attribute.colorPrimaryDark;
        }

        protected override int GetTabbarResourceId()
        {
            return Resource.Layout.Tabbar;
        }

        protected override int GetToolbarResourceId()
        {
            return Resource.Layout.Toolbar;
        }

        protected override CommonApp CreateApplication(string start_route)
        {
            return new A4App(this, start_route);
        }

        protected override Vernacular.Catalog GetCatalog()
        {
            return new Vernacular.AndroidCatalog(Resources, typeof(Resource.String));
        }

        public override string getAppNamePretty()
        {
            return "Miberio⁴";
        }

        public override string getAppName()
        {
            return "Daldebex";
        }
        
        public override string getDBPrefix()
        {
            return A4App.DB_PREFIX;
        }

        public override string getAppNameInternal()
        {
            return "daldebex";
        }

        /// <summary>
        /// Builds a fresh dictionary per call, with display names localised through the catalog at
        /// that moment. Dictionary.Add throws on a repeated key, so each channel ID must be unique.
        /// </summary>
        public override Dictionary<string, Activ8NotificationChannel> NotificationTypes()
        {
            var channels = new Dictionary<string, Activ8NotificationChannel>();

            channels.Add("messages", new Activ8NotificationChannel{
                importance = Android.App.NotificationImportance.Low,
                nice_name = Vernacular.Catalog.GetString("Group Message")
            });
            channels.Add("medication_batch", new Activ8NotificationChannel{
                importance = Android.App.NotificationImportance.High,
                nice_name = Vernacular.Catalog.GetString("Medication Batch Notice")
            });
            channels.Add("medication_prescription", new Activ8NotificationChannel{
                importance = Android.App.NotificationImportance.High,
                nice_name = Vernacular.Catalog.GetString("Medication Reminder")
            });
            channels.Add("medication_low", new Activ8NotificationChannel{
                importance = Android.App.NotificationImportance.High,
                nice_name = Vernacular.Catalog.GetString("Medication Low Notice")
            });

            return channels;
        }

        #endregion

        /// <summary>
        /// Explicit interface members forward to the base class's badge handling, which exposes it
        /// through IA4Platform.
        /// </summary>
        void IA4Platform.ClearApplicationBadge()
        {
            base.ClearApplicationBadge();
        }

        bool IA4Platform.IsApplicationBadged()
        {
            return base.IsApplicationBadged();
        }

        public override Resources Resources
        {
            get
            {
                // Below API 28 the resources come from a context with default configuration
                // values, for example a font scale of 1, so the user's settings there do not
                // change resource lookup. Each read builds a new context.
                if ((int)Android.OS.Build.VERSION.SdkInt < 28)
                {
                    var configuration = new Configuration();
                    configuration.SetToDefaults();
                    return this.CreateConfigurationContext(configuration).Resources;
                }
                return base.Resources;
            }
        }
    }
}
