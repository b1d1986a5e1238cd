/*
 * Hosts the Asthma+me Xamarin.Forms app on Android as a subclass of the shared Miberio activity,
 * supplying names, package id, resource ids, database prefix, the AsthmaApp instance and the
 * notification channel list. Location keeps one cached coarse fix in _currentLocation:
 * InitLocation picks a provider and registers this activity as listener, OnPause removes it,
 * OnResume registers it again, and getCurrentLocation reads the cache. Firebase start-up forwards
 * any existing token and, on Android 8 and later, creates one channel per NotificationTypes entry;
 * ADM start-up runs separately. Set-up failures in either are logged, not thrown.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.App;
using Android.Runtime;
using Miberio;
using Miberio.Droid;
using System;
using System.Diagnostics;
using Vernacular;

namespace Asthma.Droid
{
    /// <summary>
    /// SingleInstance keeps this activity alone in its own task, and declaring orientation and
    /// screen-size changes stops Android recreating it on rotation.
    /// </summary>
    [Activity(Name = "com.miberio.asthma_me.MainActivity", Label = "Asthma\u207Ame", Icon = "@mipmap/icon", Theme = "@style/MyTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, LaunchMode=LaunchMode.SingleInstance)]
	public class MainActivity : Miberio.Droid.MainActivity, ILocationListener, IAsthmaPlatform
	{
        /// <summary>
        /// Read by AsthmaBuddyBand2Service; getDBPrefix below returns AsthmaApp.DB_PREFIX instead
        /// of this field.
        /// </summary>
        public static readonly string DB_PREFIX = "asthma1";

        // Location address variable
        Location _currentLocation;

        // Location manager service
        LocationManager _locationManager;

        // Location provider
        string _locationProvider;
        
        /// <summary>
        /// Assigned in OnCreate before the base start-up runs.
        /// </summary>
        private Subscription subscriptionService;

        public override string getAppPackageName()
        {
            return "com.miberio.asthma_me";
        }

        /// <summary>
        /// Reads the page to open from the intent's "route" extra. It returns null when the user is
        /// not logged in, when the intent has no extras, or when the key is absent; isLaunch plays
        /// no part.
        /// </summary>
        public override string getRouteFromIntent(Intent notification, bool isLaunch, bool isLoggedIn)
        {
            if (isLoggedIn && notification.Extras != null)
            {
                return notification.Extras.GetString("route");
            }
            return null;
        }

        #region Overrides

        protected override void InitForms(Bundle savedInstanceState)
        {
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
        }
 
        /// <summary>
        /// The subscription object is created before base.OnCreate so it is already set while the
        /// base start-up runs.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.subscriptionService = new Subscription();
            base.OnCreate(savedInstanceState);
        }

        protected override void InitLocation()
        {
            // The manager is stored before the permission check, so OnPause has it even when no
            // provider is chosen.
            _locationManager = (LocationManager)GetSystemService(LocationService);
            
            // On Android 6 and later without coarse permission this returns with _locationProvider
            // unset, so OnResume registers nothing and getCurrentLocation keeps returning 0,0.
            if(Build.VERSION.SdkInt >= BuildVersionCodes.M && CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) != Permission.Granted)
            {
                // Permission not granted
                return;
            }
            // GetBestProvider with enabledOnly true considers only enabled providers and can
            // return null, which the check below handles.
            Criteria criteriaForLocationService = new Criteria
            {
                Accuracy = Accuracy.Coarse,
                PowerRequirement = Power.Medium
            };
            
            // Determine which location provider to use
            _locationProvider = _locationManager.GetBestProvider(criteriaForLocationService, true);
            
            // Seeds the cache from the last known fix, which may itself be null. It then asks for
            // updates at least 60000 ms (one minute) and 100 metres apart.
            if (!string.IsNullOrEmpty(_locationProvider))
            {
                // Get last known location
                _currentLocation = _locationManager.GetLastKnownLocation(_locationProvider);
                
                // Location listener
                _locationManager.RequestLocationUpdates(_locationProvider, 60000, 100, this);
            }
        }

        protected override void OnResume()
        {
			base.OnResume();
			if (!string.IsNullOrEmpty(_locationProvider))
			{
				// Restores the listener removed in OnPause, with the same one-minute, 100-metre
				// thresholds.
				_locationManager.RequestLocationUpdates(_locationProvider, 60000, 100, this);
			}

            // Good place as we may have come back from the subscription page
            AsthmaApp.CurrentApp.RecheckSubscriptionStatus();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Stops location updates while the activity is in the background; OnResume restores
            // them.
            _locationManager.RemoveUpdates(this);
        }

        protected override void InitFirebase()
        {
            // Without Play Services the method returns before any Firebase set-up, so no token is
            // forwarded and no channels are created.
            if (!FirebaseUtil.CheckPlayServices(this))
            {
                return;
            }

            try
            {
                var options = new Firebase.FirebaseOptions.Builder()
                               .SetApplicationId("com.miberio.asthma_me")
                               .SetApiKey("YOUR_FIREBASE_API_KEY")
                               .SetGcmSenderId("YOUR_GCM_SENDER_ID")
                               .SetDatabaseUrl("YOUR_FIREBASE_DATABASE_URL")
                               .SetStorageBucket("YOUR_FIREBASE_STORAGE_BUCKET")
                               .Build();

                // This is not the first initialisation for any patients already logged in
                // However, it is the first initialisatio for any patients logging in hitherto
                Firebase.FirebaseApp firebaseApp = Firebase.FirebaseApp.InitializeApp(this, options);

                // A token that already exists is forwarded at once under the "fcm" type; a missing
                // or empty one is skipped here.
                var instance = Firebase.Iid.FirebaseInstanceId.Instance;
                if (instance != null && !string.IsNullOrEmpty(instance.Token))
                {
                    this.OnTokenReceived("fcm", instance.Token);
                }
                // Channels exist only from Android 8. Each NotificationTypes key becomes the
                // channel id and nice_name its visible name; creating an existing channel again
                // does not fail, so this can run on every start.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    NotificationManager notificationManager = (NotificationManager)this.GetSystemService(Context.NotificationService);
                    foreach (KeyValuePair<string, Activ8NotificationChannel> kvp in NotificationTypes())
                    {
                        Activ8NotificationChannel definition = kvp.Value;
                        var channel = new NotificationChannel(kvp.Key, definition.nice_name, definition.importance);
                        notificationManager.CreateNotificationChannel(channel);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, so the activity carries on without push
                // messages.
                this.getLogger().Log("Initialise Firebase: {0}", e);
            }
        }

        protected override void InitADM()
        {
            try
            {
                // As with Firebase, a failure here is only logged.
                global::Miberio.ADMServiceBase.Initialise(this);
            }
            catch (Exception e)
            {
                this.getLogger().Log("Initialise ADM: {0}", e);
            }
        }

        protected override int GetStatusBarColorId()
        {
            return Resource.Attribute.colorPrimaryDark;
        }

        protected override int GetTabbarResourceId()
        {
            return Resource.Id.tabsview;
        }

        protected override int GetToolbarResourceId()
        {
            return Resource.Id.Toolbar;
        }


        protected override Catalog GetCatalog()
        {
            // Localised strings are looked up among the app's Android string resources through the
            // generated Resource.String type.
            return new AndroidCatalog(this.Resources, typeof(Resource.String));
        }

        protected override CommonApp CreateApplication(string start_route)
        {
            // start_route is passed unchanged to the AsthmaApp constructor.
            return new AsthmaApp(this, start_route);
        }

        public override string getAppName()
        {
            return "Asthma+me";
        }

        public override string getAppNamePretty()
        {
            return "Asthma\u207Ame";
        }

        public override string getAppNameInternal()
        {
            return "asthma_me";
        }

        /// <summary>
        /// Asthma+me counts no steps on the phone, so it has no step counter.
        /// </summary>
        protected override IDroidPhoneStepCounter InitStepCounter()
        {
            return null;
        }

        /// <summary>
        /// Returns {latitude, longitude} of the cached fix, e.g. {51.5, -0.1}. With no fix yet it
        /// returns {0, 0}, which a caller cannot tell from a real fix at 0,0.
        /// </summary>
        public override double[] getCurrentLocation()
        {
            double[] ret = { 0, 0 };
            if (this._currentLocation != null)
            {
                ret[0] = this._currentLocation.Latitude;
                ret[1] = this._currentLocation.Longitude;
            }
            return ret;
        }

        #endregion

        #region ILocationListener

        // Location changed
        public void OnLocationChanged(Location location)
        {
            // Each update that passes the time and distance thresholds replaces the cache; only
            // the newest fix is kept.
            _currentLocation = location;
        }

        /// <summary>
        /// Provider and status changes are ignored; the cached fix stays as it was.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }

        #endregion

        /// <summary>
        /// Builds a new dictionary on each call, keyed by the channel ids InitFirebase uses; Add
        /// throws on a duplicate key. The five reminder and notice types get High importance, which
        /// lets Android make a sound; group messages get Low.
        /// </summary>
        public override Dictionary<string, Activ8NotificationChannel> NotificationTypes()
        {
            Dictionary<string, Activ8NotificationChannel> types = new Dictionary<string, Activ8NotificationChannel>();
            // Actually none of these need to wake the screen,
            // but setting this on the channel is backed by to-the-metal features
            // that we might really need if we diverge
            types.Add("lesson", new Activ8NotificationChannel
            {
                importance = global::Android.App.NotificationImportance.High,
                nice_name = Catalog.GetString("Lesson Reminder")
            });
            types.Add("medication_batch", new Activ8NotificationChannel
            {
                importance = global::Android.App.NotificationImportance.High,
                nice_name = Catalog.GetString("Medication Batch Notice")
            });
            types.Add("medication_low", new Activ8NotificationChannel
            {
                importance = global::Android.App.NotificationImportance.High,
                nice_name = Catalog.GetString("Medication Low Notice")
            });
            types.Add("medication_prescription", new Activ8NotificationChannel
            {
                importance = global::Android.App.NotificationImportance.High,
                nice_name = Catalog.GetString("Medication Reminder")
            });
            types.Add("measurement", new Activ8NotificationChannel
            {
                importance = global::Android.App.NotificationImportance.High,
                nice_name = Catalog.GetString("Measurement Reminder")
            });
            // Messages are low importance
            types.Add("messages", new Activ8NotificationChannel
            {
                importance = global::Android.App.NotificationImportance.Low,
                nice_name = Catalog.GetString("Group Message")
            });
            return types;
        }

        public override string getDBPrefix()
        {
            // Supplies the base activity with AsthmaApp's database prefix.
            return AsthmaApp.DB_PREFIX;
        }

        protected Boolean useSubscription()
        {
            return true;
        }

        /// <summary>
        /// These explicit IAsthmaPlatform members forward to the base activity's badge methods, so
        /// shared code can reach them through the interface.
        /// </summary>
        void IAsthmaPlatform.ClearApplicationBadge()
        {
            base.ClearApplicationBadge();
        }

        bool IAsthmaPlatform.IsApplicationBadged()
        {
            return base.IsApplicationBadged();
        }
    }
}
