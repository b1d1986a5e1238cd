/*
 * Provides the abstract Android host activity that a concrete app subclass completes by supplying
 * resources, the string catalog, the Forms application, push setup and a step counter through
 * abstract members. OnCreate builds the shared services in a fixed order: logger, data model,
 * synchroniser, Wi-Fi and connection monitoring, Bluetooth and the band module, step counter, the
 * Forms app, the notification and badge receivers, push registration and location. OnDestroy tears
 * the same services down. Permission requests and activity results reach their callers through two
 * dictionaries keyed by request code; each holds its receiver weakly and drops the entry once the
 * result arrives. Lifecycle callbacks and the App* hooks arm, silence or disarm the step counter
 * and band module, and the other members expose platform services to shared code through the
 * implemented interfaces.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.OS;
using Android.Net;
using Android.Net.Wifi;
using Android.Content.PM;
using Android.Graphics;
using Android.Provider;
using Android.Util;
using Android.Locations;
using Environment = Android.OS.Environment;
using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using NGraphics;
using SelviTro;
using SelviTro.Droid;
using ZXing.Net.Mobile.Forms.Android;
using AndroidX.Core.Hardware.Fingerprint;
using Xamarin.Essentials;
using Miberio.Droid.Renderers;
using Firebase;
using Firebase.Messaging;
using static Android.Provider.Settings;

namespace Miberio.Droid
{
    public abstract class MainActivity : FormsAppCompatActivity, ICommonPlatform, IThread, IBusyHandler, NotificationSystemStatusReceiver.Delegate, BadgerStatusReceiver.Delegate, SelviTro.Droid.IBluetoothInterlock, IDataPaths, ILocationListener
    {
        /// <summary>
        /// Called from OnCreate after the tab bar, toolbar and catalog are set and before the
        /// logger and data model exist, so an override cannot rely on those fields yet.
        /// </summary>
        protected abstract void InitForms(Bundle savedInstanceState);

        protected abstract int GetStatusBarColorId();

        protected abstract int GetTabbarResourceId();

        protected abstract int GetToolbarResourceId();

        protected abstract Catalog GetCatalog();

        /// <summary>
        /// Receives the route that getRouteFromIntent derived from the launch intent. The returned
        /// app is stored in app_ and passed to LoadApplication.
        /// </summary>
        protected abstract CommonApp CreateApplication(string start_route);

        public abstract string getAppName();

        public abstract string getAppNamePretty();

        public abstract string getAppNameInternal();

        /// <summary>
        /// OnCreate calls this with isLaunch true for the launch intent, and OnNewIntent calls it
        /// with isLaunch false. A null or whitespace result means no navigation.
        /// </summary>
        public abstract string getRouteFromIntent(Android.Content.Intent notification, bool isLaunch, bool isLoggedIn);
        
        public abstract string getAppPackageName();

        protected abstract void InitFirebase();

        public abstract Dictionary<string, Activ8NotificationChannel> NotificationTypes();

        public abstract string getDBPrefix();

        /// <summary>
        /// Returns null when InitStepCounter produced no counter.
        /// </summary>
        public IPhoneStepCounter getPhoneStepCounter()
        {
            return this.step_counter_;
        }

        /// <summary>
        /// The result may be null. Every lifecycle hook in this class checks step_counter_ before
        /// using it.
        /// </summary>
        protected abstract IDroidPhoneStepCounter InitStepCounter();

        /// <summary>
        /// Returns null by default, so OnResume skips subscription handling unless a subclass
        /// overrides this.
        /// </summary>
        public virtual ISubscriptionManager GetSubscriptionManager()
        {
            return null;
        }

        protected abstract void InitADM();

        public string GetCurrentTimeZone() 
        {
            // Returns the Java default zone ID, for example "Europe/Berlin", not an offset.
            return Java.Util.TimeZone.Default.ID;
        }
        
        /// <summary>
        /// Suspends the band module's service. bluetoothNotActive resumes it.
        /// </summary>
        public void bluetoothActive()
        {
            this.buddyband2_.SuspendService();
        }

        public void bluetoothNotActive()
        {
            this.buddyband2_.ResumeService();
        }

        /// <summary>
        /// If Android says a rationale should be shown, asks the user first on the main thread and
        /// requests the permission only when they pick OK. Otherwise it requests immediately.
        /// Request code 0 is used and no permission receiver is registered here, so only
        /// OnRequestPermissionsResult's generic handling sees the answer.
        /// </summary>
        public void requestBluetoothPermission(string permission)
        {
            if (ShouldShowRequestPermissionRationale(permission))
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => 
                {
                    var result = await app_.DisplayAlert2(
                        Catalog.GetString("Permission Required"),
                        Catalog.GetString("Android requires location permission in order to be able to scan for Bluetooth Devices"), 
                        Catalog.GetString("OK"),
                        Catalog.GetString("Cancel"));
                        if (result)
                        {
                            RequestPermissions(
                                new String[] { permission },
                                0);
                        }

                });
            else
                RequestPermissions(
                    new String[] { permission },
                    0);
        }

        async void ShowCameraBlockedAlert()
        {
            await app_.DisplayAlert1(
                Catalog.GetString("Camera Request blocked"),
                Catalog.GetString("If you want take pictures and scan QR codes you need to allow Camera access in the Phone Settings -> Apps -> " + CommonApp.CurrentCommonApp.getAppName() + " -> Permissions"),
                Catalog.GetString("OK"));

        }

        /// <summary>
        /// Resolves to ALLOWED without prompting below API 23 or when the permission is already
        /// held. Otherwise the first branch separates three outcomes. Android reports no rationale
        /// both before the first request and after a "don't ask again" denial. So a denial that
        /// leaves the rationale false is treated as PERMANENTLY_BLOCKED, and a denial that turns it
        /// true is treated as BLOCKED.
        /// </summary>
        public async Task<CommonApp.CameraPermState> RequestCameraPermission(bool silent)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.M) {
                // Camera permission granted on this device
                return CommonApp.CameraPermState.ALLOWED;
            }

            string permName = Android.Manifest.Permission.Camera;

            if (CheckSelfPermission(permName) == Permission.Granted) {
                // Camera permission granted
                return CommonApp.CameraPermState.ALLOWED;
            }

            // The receiver must be registered under the request code before RequestPermissions
            // runs, or OnRequestPermissionsResult finds no entry and the awaited task never
            // completes.
            PermissionReceiverTask permTask = new PermissionReceiverTask();
            if (!ShouldShowRequestPermissionRationale(permName)) {
                RegisterPermissionReceiver(Permissions.CAMERA.statusCode, permTask);

                // Request permission
                RequestPermissions(new string[] { permName }, Permissions.CAMERA.statusCode);

                // Await result
                var value = await permTask.Task;
                if (value) {
                    return CommonApp.CameraPermState.ALLOWED;
                }

                if (!value && ShouldShowRequestPermissionRationale(permName)) {
                    return CommonApp.CameraPermState.BLOCKED;
                }

                // With silent false, the explanatory alert is queued on the main thread and not
                // awaited, so the state returns before the user dismisses it.
                if (!value && !ShouldShowRequestPermissionRationale(permName)) {
                    if (!silent)
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => {
                            await app_.DisplayAlert1(
                                Catalog.GetString("Camera Request blocked"),
                                Catalog.GetString("If you want take pictures and scan QR codes you need to allow Camera access in the Phone Settings -> Apps -> " + CommonApp.CurrentCommonApp.getAppName() + " -> Permissions"),
                                Catalog.GetString("OK"));
                        });

                    return CommonApp.CameraPermState.PERMANENTLY_BLOCKED;
                }
            }

            // Request permission
            RegisterPermissionReceiver(Permissions.CAMERA.statusCode, permTask);
            // This path runs when a rationale was already due; it does no permanent-block check
            // and reports only ALLOWED or BLOCKED.
            RequestPermissions(new string[] { permName }, Permissions.CAMERA.statusCode);

            // Await result
            if (await permTask.Task)
            {
                return CommonApp.CameraPermState.ALLOWED;
            }
            
            return CommonApp.CameraPermState.BLOCKED;
        }

        async void ShowStepCounterBlockedAlert()
        {
            await app_.DisplayAlert1(
                Catalog.GetString("Pedometer Request blocked"),
                Catalog.GetString("If you want to count steps using your phone you need to allow access to Physical Activity in the Phone Settings -> Apps -> " + CommonApp.CurrentCommonApp.getAppName() + " -> Permissions"),
                Catalog.GetString("OK"));

        }

        /// <summary>
        /// Same flow as RequestCameraPermission, for Activity Recognition. That permission only
        /// exists as a runtime permission from API 29 (Q), so older devices resolve to ALLOWED at
        /// once.
        /// </summary>
        public async Task<CommonApp.StepCounterPermState> RequestStepCounterPermission(bool silent)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.Q) {
                // Activity Recognition permission granted on this device
                return CommonApp.StepCounterPermState.ALLOWED;
            }

            string permName = Android.Manifest.Permission.ActivityRecognition;

            if (CheckSelfPermission(permName) == Permission.Granted) {
                // Activity Recognition permission granted
                return CommonApp.StepCounterPermState.ALLOWED;
            }

            PermissionReceiverTask permTask = new PermissionReceiverTask();
            if (!ShouldShowRequestPermissionRationale(permName)) {
                RegisterPermissionReceiver(Permissions.STEP_COUNTER.statusCode, permTask);

                // Request permission
                RequestPermissions(new string[] { permName }, Permissions.STEP_COUNTER.statusCode);

                // Await result
                var value = await permTask.Task;
                if (value) {
                    return CommonApp.StepCounterPermState.ALLOWED;
                }

                if (!value && ShouldShowRequestPermissionRationale(permName)) {
                    return CommonApp.StepCounterPermState.BLOCKED;
                }

                if (!value && !ShouldShowRequestPermissionRationale(permName)) {
                    if (!silent)
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => {
                            await app_.DisplayAlert1(
                                Catalog.GetString("Pedometer Request blocked"),
                                Catalog.GetString("If you want to count steps using your phone you need to allow access to Physical Activity in the Phone Settings -> Apps -> " + CommonApp.CurrentCommonApp.getAppName() + " -> Permissions"),
                                Catalog.GetString("OK"));
                        });

                    return CommonApp.StepCounterPermState.PERMANENTLY_BLOCKED;
                }
            }

            // Request permission
            RegisterPermissionReceiver(Permissions.STEP_COUNTER.statusCode, permTask);
            RequestPermissions(new string[] { permName }, Permissions.STEP_COUNTER.statusCode);

            // Await result
            if (await permTask.Task)
            {
                return CommonApp.StepCounterPermState.ALLOWED;
            }
            
            return CommonApp.StepCounterPermState.BLOCKED;
        }

        async void ShowLocationBlockedAlert()
        {
            await app_.DisplayAlert1(
                Catalog.GetString("Location Request blocked"),
                Catalog.GetString("If you want to see environmental information you need to allow Location access in the Phone Settings -> Apps -> " + CommonApp.CurrentCommonApp.getAppName() + " -> Permissions"),
                Catalog.GetString("OK"));

        }

        /// <summary>
        /// Same flow as RequestCameraPermission, for coarse location. A fresh grant yields GRANTED,
        /// while a permission already held or a pre-API-23 device yields ALLOWED, so callers may
        /// see either value for success.
        /// </summary>
        public async Task<CommonApp.LocationPermState> RequestLocationPermission(bool silent)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.M) {
                // Location permission granted on this device
                return CommonApp.LocationPermState.ALLOWED;
            }

            string permName = Android.Manifest.Permission.AccessCoarseLocation;

            if (CheckSelfPermission(permName) == Permission.Granted) {
                // Location permission granted
                return CommonApp.LocationPermState.ALLOWED;
            }

            PermissionReceiverTask permTask = new PermissionReceiverTask();
            if (!ShouldShowRequestPermissionRationale(permName)) {
                RegisterPermissionReceiver(Permissions.LOCATION.statusCode, permTask);

                // Request permission
                RequestPermissions(new string[] { permName }, Permissions.LOCATION.statusCode);

                // Await result
                var value = await permTask.Task;
                if (value) {
                    return CommonApp.LocationPermState.GRANTED;
                }

                if (!value && ShouldShowRequestPermissionRationale(permName)) {
                    return CommonApp.LocationPermState.BLOCKED;
                }

                if (!value && !ShouldShowRequestPermissionRationale(permName)) {
                    if (!silent)
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => {
                            await app_.DisplayAlert1(
                                Catalog.GetString("Location Request blocked"),
                                Catalog.GetString("If you want to see environmental information you need to allow Location access in the Phone Settings -> Apps -> " + CommonApp.CurrentCommonApp.getAppName() + " -> Permissions"),
                                Catalog.GetString("OK"));
                        });

                    return CommonApp.LocationPermState.PERMANENTLY_BLOCKED;
                }
            }

            // Request permission
            RegisterPermissionReceiver(Permissions.LOCATION.statusCode, permTask);
            RequestPermissions(new string[] { permName }, Permissions.LOCATION.statusCode);

            // Await result
            if (await permTask.Task)
            {
                return CommonApp.LocationPermState.GRANTED;
            }
            
            return CommonApp.LocationPermState.BLOCKED;
        }

        public static int PICK_CAMERA_RESULTCODE = 2;
        public static int PICK_GALLERY_RESULTCODE = 3;
        public static int PURCHASE_REQUESTCODE = 4;

        /// <summary>
        /// Map request codes to weakly held receivers, so the registry never keeps a receiver
        /// alive. The caller must keep its own reference until the result arrives.
        /// </summary>
        Dictionary<int, WeakReference<IIntentReceiver>> intent_receivers_ = new Dictionary<int, WeakReference<IIntentReceiver>>();
        Dictionary<int, WeakReference<IPermissionReceiver>> permission_receivers_ = new Dictionary<int, WeakReference<IPermissionReceiver>>();

        /// <summary>
        /// Does nothing when no view has focus, because the window token comes from the focused
        /// view.
        /// </summary>
        public void HideKeyboard()
        {
            var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            //Find the currently focused view, so we can grab the correct window token from it.
            var view = CurrentFocus;
            if (view == null) return;
            imm.HideSoftInputFromWindow(view.WindowToken, 0);
        }

        public void ShowKeyboard()
        {
            var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            // Toggles the soft keyboard rather than forcing it open, so calling this while it is
            // already shown can hide it.
            imm.ToggleSoftInput(ShowFlags.Implicit, 0);
        }

        /// <summary>
        /// Only the "fcm" and "adm" system names are handled; any other name is ignored. The token
        /// passed to the synchroniser carries the internal app name and the current version string.
        /// </summary>
        public void OnTokenReceived(string system, string token)
        {
            if (system == "fcm")
            {
                Log("FireBase Token: \"{0}\"", token);
                synchroniser_.set_token(new FCMToken(getAppNameInternal(), getVersionString(), token));
            }
            if (system == "adm")
            {
                Log("ADM Token: \"{0}\"", token);
                synchroniser_.set_token(new ADMToken(getAppNameInternal(), getVersionString(), token));
            }
        }

        /// <summary>
        /// The count is not used; listeners re-read the badge state after the broadcast.
        /// </summary>
        public void OnBadgeChanged(int count)
        {
            MessageCenterUtils.Send("ApplicationBadgeChanged");
        }
        
        protected override void OnStart()
        {
            TypedValue typedValue = new TypedValue();
            // The status bar colour comes from the theme attribute the subclass names. If the
            // attribute does not resolve, or the device is below API 21, the window keeps its
            // default colour.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop && Theme.ResolveAttribute(GetStatusBarColorId(), typedValue, true))
            {
                Window.SetStatusBarColor(new Android.Graphics.Color(typedValue.Data));
            }
            base.OnStart();
        }


        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            Log("OnNewIntent");
            base.OnNewIntent(intent);
            // The second argument false marks this as a new intent for a running activity rather
            // than the launch intent.
            string route = getRouteFromIntent(intent, false, model_.IsLoggedIn());

            if (!String.IsNullOrWhiteSpace(route))
                CommonApp.CurrentCommonApp.TopLevel(route);
        }

        /// <summary>
        /// Shuts the Forms app down first, then each optional subsystem. Every subsystem except
        /// app_ is null-checked because its creation may have been skipped, and base.OnDestroy runs
        /// last.
        /// </summary>
        protected override void OnDestroy()
        {
            Log("OnDestroy AppId {0}", app_.AppId());

            app_.Shutdown();

            if (this.bluetooth_ != null)
            {
                this.bluetooth_.Shutdown();
            }

            if (this.badger_status_ != null)
            {
                UnregisterReceiver(this.badger_status_);
            }

            if (this.notification_status_ != null)
            {
                UnregisterReceiver(this.notification_status_);
            }

            // The monitor is cancelled and cleared so no connectivity callback reaches a destroyed
            // activity.
            if (this.connection_monitor_ != null)
            {
                this.connection_monitor_.Cancel();
                this.connection_monitor_ = null;
            }

            if (this.buddyband2_ != null)
            {
                this.buddyband2_.Shutdown();
            }

            if (_locationManager != null)
            {
                // _locationManager is set in InitLocation even without permission, so updates are
                // removed whenever the manager exists.
                _locationManager.RemoveUpdates(this);
            }
            base.OnDestroy();

        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Before base.OnCreate runs, zeroes FormsAppCompatActivity's private status bar height
            // field. It looks the field up under either of two names, and the null-conditional
            // SetValue makes this a no-op if neither exists.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                var field = typeof(FormsAppCompatActivity).GetField("statusBarHeight", BindingFlags.NonPublic | BindingFlags.Instance) ??
                    typeof(FormsAppCompatActivity).GetField("_statusBarHeight", BindingFlags.NonPublic | BindingFlags.Instance);
                field?.SetValue(this, 0);
            }
            base.OnCreate(savedInstanceState);

            this.Window.SetSoftInputMode(SoftInput.AdjustResize);
            this.Window.DecorView.SystemUiVisibility = 0;

            // The tab layout and toolbar resources are static and must be set before
            // LoadApplication builds the Forms pages.
            FormsAppCompatActivity.TabLayoutResource = GetTabbarResourceId();
            FormsAppCompatActivity.ToolbarResource = GetToolbarResourceId();
            Catalog.Implementation = GetCatalog();

            InitForms(savedInstanceState);

            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            // The logger is created here, after InitForms, so the exception handlers below can
            // capture it. An unobserved task exception is logged and marked observed, so the
            // runtime takes no further action on it.
            this.logger_ = new SelviTro.Droid.Logger(this, "app", this);
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
            {
                var e = args.ExceptionObject as Exception;
                this.logger_.Log("unhandled exception: {0}", e);
            };
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (sender, args) =>
            {
                var e = args.Exception;
                this.logger_.Log("unobserved task scheduler exception: {0}", e);
                args.SetObserved();
            };
            logger_.Log("Startup App={0} Version={1}", getAppName(), getVersionString());

            var handler = new Xamarin.Android.Net.AndroidClientHandler();
            // The data model must exist before the synchroniser, the band module and the
            // IsLoggedIn call that picks the launch route.
            this.model_ = new DataModel(this, getLogger(), this, this, null);
            AndroidEnvironment.UnhandledExceptionRaiser += UnhandledExceptionHandler;
            this.synchroniser_ = new Synchroniser(this, this.logger_, this, this.model_);
            this.connectivity_ = (WifiManager)GetSystemService(Context.WifiService);
            this.connection_monitor_ = new ConnectionMonitor(this);
            // buddyband2_ is created only when the device supports Bluetooth. On other devices it
            // stays null, and getBuddyBand2 and getPuffClicker return null.
            this.bluetooth_ = SelviTro.Droid.BluetoothManager.CreateBluetooth(this, this, getLogger(), this);
            if (this.bluetooth_.isBluetoothSupported())
            {
                this.buddyband2_ = new GenericBuddyBand2Module(this.model_, this, this.logger_, this.bluetooth_);
            }


            string route = getRouteFromIntent(Intent, true, model_.IsLoggedIn());
            this.step_counter_ = InitStepCounter();

            app_ = this.CreateApplication(route);

            LoadApplication(app_);

            GC.Collect();

            // Soft input mode and system UI visibility are applied again after LoadApplication, so
            // the values set before Forms loaded remain in effect.
            this.Window.SetSoftInputMode(SoftInput.AdjustResize);
            this.Window.DecorView.SystemUiVisibility = 0;

            this.notification_status_ = new NotificationSystemStatusReceiver(this, this.getLogger());
            this.notification_status_.Register(this);

            // Amazon Kindle devices register through InitADM, and all other devices through
            // InitFirebase. Either path may later deliver a token to OnTokenReceived.
            if (this.isKindle())
            {
                this.InitADM();
            }
            else
            {
                this.InitFirebase();
            }

            this.InitLocation();

            this.badger_status_ = new BadgerStatusReceiver(this, this.getLogger());
            this.badger_status_.Register(this);
            // Sent once after the badge receiver is registered, so listeners pick up the badge
            // count present at startup.
            MessageCenterUtils.Send("ApplicationBadgeChanged");
        }

        /// <summary>
        /// Requires manufacturer "Amazon" and a model that is exactly "Kindle Fire" or starts with
        /// "KF"; a model such as "KFTT" matches.
        /// </summary>
        protected bool isKindle()
        {
            return Android.OS.Build.Manufacturer.Equals("Amazon") && 
                  (Android.OS.Build.Model.Equals("Kindle Fire") || Android.OS.Build.Model.StartsWith("KF"));

        }

        /// <summary>
        /// The three database paths differ only in the flag and user id passed to DbName. Machine
        /// and primary both pass -1 and differ in the flag; secondary passes false and the given
        /// user id.
        /// </summary>
        public string getMachineDB()
        {
            return DocPath.getDocumentPath(this, DataModelBase.DbName(this.getDBPrefix(), true, -1));
        }

        public string getPrimaryDB()
        {
            return DocPath.getDocumentPath(this, DataModelBase.DbName(this.getDBPrefix(), false, -1));
        }

        public string getSecondaryDB(long userid)
        {
            return DocPath.getDocumentPath(this, DataModelBase.DbName(this.getDBPrefix(), false, userid));
        }

        /// <summary>
        /// Clears fingerprint_supported_ first, so any early return leaves scanning disabled.
        /// Returns false on Kindle, below API 23, without sensor hardware or without enrolled
        /// fingerprints. Otherwise it checks or requests UseFingerprint below API 28 and
        /// UseBiometric from API 28, using the fixed request code 1236.
        /// </summary>
        public async Task<bool> CheckFingerprintSupported()
        {
            this.fingerprint_supported_ = false;
            FingerprintManagerCompat fmc = FingerprintManagerCompat.From(this);
            string permName;

            if (isKindle())
                return false;

            if ((int)Android.OS.Build.VERSION.SdkInt < 23)
                return false;

            if ((int)Android.OS.Build.VERSION.SdkInt < 28)
            {
                permName = Android.Manifest.Permission.UseFingerprint;
            }
            else
            {
                permName = Android.Manifest.Permission.UseBiometric;
            }
            
            if (!fmc.IsHardwareDetected)
                return false;

            if (!fmc.HasEnrolledFingerprints)
                return false;

            if (CheckSelfPermission(permName) == Permission.Granted)
            {
                this.fingerprint_supported_ = true;
                return true;
            }

            PermissionReceiverTask permTask = new PermissionReceiverTask();
            // Permission not Granted, request
            RegisterPermissionReceiver(1236, permTask);
            RequestPermissions(new string[] { permName }, 1236);

            // Await result
            bool value = await permTask.Task;
            if (value)
            {
                this.fingerprint_supported_ = true;
                return true;
            }
            
            return false;
        }        

        // Requests Fingerprint Authentication
        public bool ScanFingerprint(Activ8FingerprintView scanner, string appName)
        {
            // Scanning depends on a prior successful CheckFingerprintSupported call, which is the
            // only place the flag is set.
            if (!this.fingerprint_supported_)
                return false;

            // Below API 28 the compat fingerprint manager authenticates with a crypto object and
            // callbacks bound to the scanner view. If scanner is null, nothing is shown but the
            // method still returns true.
            if ((int)Android.OS.Build.VERSION.SdkInt < 28) 
            {
                FingerprintManagerCompat fmc = FingerprintManagerCompat.From(this);
                if (scanner != null)
                {
                    scanner.ShowScanner(null);
                    var cancellationSignal = new AndroidX.Core.OS.CancellationSignal();
                    CryptoObjectHelper cryptoObjectHelper = new CryptoObjectHelper();
                    fmc.Authenticate(cryptoObjectHelper.BuildCryptoObject(), 0, cancellationSignal, new SimpleAuthCallbacks(scanner), null);
                    // Each call adds a cancel handler. Cancelling stops the authentication through
                    // its signal, broadcasts "FingerprintUpdate" with the "cancelled" marker and
                    // hides the scanner.
                    scanner.OnCancel += () =>
                    {
                        if (cancellationSignal != null)
                            cancellationSignal.Cancel();

                        MessageCenterUtils.Send("FingerprintUpdate", new HashSet<string> { "cancelled" });
                        scanner.IsVisible = false;
                    };
                }
            }
            else
            {
                // From API 28 the AndroidBiometric helper shows the system scanner using the app
                // name. The scanner view parameter is not used on this path.
                AndroidBiometric androidBiometric = new AndroidBiometric(this);
                androidBiometric.showFingerprintScanner(this, appName);
            }
            return true;
        }

        public Func<Xamarin.Forms.View> HealthKitMenuItem()
		{
			return null;
		}

        void UnhandledExceptionHandler(object sender, RaiseThrowableEventArgs e)
        {
            
        }

        /// <summary>
        /// Camera results are also forwarded to Xamarin.Essentials, and a single granted location
        /// result starts location updates. Then the receiver for the code is taken out of the
        /// dictionary under the lock and called outside it, so each registration gets at most one
        /// callback. A receiver that has already been collected is skipped.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode == Permissions.CAMERA.statusCode) {
                Xamarin.Essentials.Platform.
                    OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
            if (requestCode == Permissions.LOCATION.statusCode && grantResults.Length == 1 && grantResults[0] == Permission.Granted)
            {
                StartRequestingLocationUpdates();
            }
            WeakReference<IPermissionReceiver> weak_recv = null;
            lock (permission_receivers_)
            {
                if (!permission_receivers_.TryGetValue(requestCode, out weak_recv))
                {
                    weak_recv = null;
                }
                else
                {
                    permission_receivers_.Remove(requestCode);
                }
            }
            IPermissionReceiver recv;
            if ((weak_recv != null) && weak_recv.TryGetTarget(out recv))
            {
                recv.PermissionReceived(requestCode, permissions, grantResults);
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        }


        /// <summary>
        /// Shared code gets the first chance: when CommonApp.Back() returns true the press is
        /// consumed; otherwise Android's default back handling runs.
        /// </summary>
        public override void OnBackPressed()
        {
            var cux = CommonApp.CurrentCommonApp;
            if ((cux != null) && (cux as CommonApp != null) && (cux as CommonApp).Back())
                return;
            base.OnBackPressed();
        }
        
        public IBluetoothManager getBluetoothManager()
        {
            return this.bluetooth_;
        }

        public DataModel getDataModel()
        {
            return this.model_;
        }

        /// <summary>
        /// Broadcasts the reachability change, then kicks the synchroniser so it can react to the
        /// new connection state.
        /// </summary>
        public void ConnectivityChanged()
        {
            MessageCenterUtils.Send("WifiReachabilityChanged");
            this.synchroniser_.kick(false, false, true, false, false);
        }

        public long ThreadId()
        {
            return Thread.CurrentThread.ManagedThreadId;
        }


        /// <summary>
        /// Reads VersionName from this package's PackageInfo.
        /// </summary>
        public string getVersionString()
        {
            Android.Content.PM.PackageManager pm = this.PackageManager;
            Android.Content.PM.PackageInfo pi = pm.GetPackageInfo(this.PackageName, 0);
            return pi.VersionName;
        }
        
        public string getPlatformString()
        {
            return "Android";
        }

        /// <summary>
        /// Blocks the calling thread. The value is converted to milliseconds and capped below
        /// int.MaxValue so the cast cannot overflow; for example, 2.5 seconds sleeps 2500 ms, and
        /// zero or a negative value returns at once.
        /// </summary>
        public void SyncSleep(double seconds)
        {
            if (seconds <= 0)
                return;
            seconds *= 1000;
            if (seconds >= 2147483637)
                seconds = 2147483637;
            System.Threading.Thread.Sleep((int)seconds);
        }

        /// <summary>
        /// Applies the "setting-appwindow-security-state" parameter of the primary user. Only the
        /// exact value "On" sets FLAG_SECURE; any other value, including the empty default, clears
        /// it. When nobody is logged in, the flags are left as they are.
        /// </summary>
        protected override void OnStop()
        {
            DataModel m = this.getDataModel();
            if (m.IsLoggedIn())
            {
                string sec_state = m.GetLocalParameter("setting-appwindow-security-state", "", m.PrimaryUser.UserId, null);
                if (sec_state == "On")
                    Window.SetFlags(Android.Views.WindowManagerFlags.Secure, Android.Views.WindowManagerFlags.Secure);
                else
                    Window.ClearFlags(Android.Views.WindowManagerFlags.Secure);
            }
                
            base.OnStop();
        }


        /// <summary>
        /// AppPaused and AppResumed disarm and re-arm the step counter service. Subclasses that
        /// override them should call the base method to keep that behaviour.
        /// </summary>
        public virtual void AppPaused()
        {
            if (this.step_counter_ != null)
            {
                this.step_counter_.armService(false);
           }
        }

        public virtual void AppResumed()
        {
            if (this.step_counter_ != null)
            {
                this.step_counter_.armService(true);
            }
        }

        /// <summary>
        /// Silences the step service and disarms the band module. AppWakeupDeferred undoes both,
        /// arming the band first.
        /// </summary>
        public virtual void AppSleep()
        {
            if (this.step_counter_ != null)
            {
                this.step_counter_.silenceStepService(true);
            }
            if (this.buddyband2_ != null)
            {
                this.buddyband2_.DisarmService();
            }
        }
        
        public virtual void AppWakeup()
        {
        }
        
        public virtual void AppWakeupDeferred()
        {
            if (this.buddyband2_ != null)
            {
                this.buddyband2_.ArmService();
            }
            if (this.step_counter_ != null)
            {
                this.step_counter_.silenceStepService(false);
            }
        }
        
        /// <summary>
        /// Login and logout both notify the band module that the user changed.
        /// </summary>
        public virtual void AppLoggedIn()
        {
            if (this.buddyband2_ != null)
            {
                this.buddyband2_.UserChanged();
            }
        }

        public virtual void AppLoggedOut()
        {
            if (this.buddyband2_ != null)
            {
                this.buddyband2_.UserChanged();
            }
        }

        /// <summary>
        /// The step counter is notified before the AppPaused hook, and base.OnPause runs last.
        /// </summary>
        protected override void OnPause()
        {
            if (this.step_counter_ != null)
            {
                this.step_counter_.OnPause();
            }
            AppPaused();
            base.OnPause();
        }

        /// <summary>
        /// base.OnResume runs first, then the optional subscription manager, the step counter and
        /// the AppResumed hook.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            ISubscriptionManager subscriptionManager = this.GetSubscriptionManager();
            if (subscriptionManager != null)
            {
                subscriptionManager.OnResume();
            }
            if (this.step_counter_ != null)
            {
                this.step_counter_.OnResume();
            }
            AppResumed();
        }
        
        /// <summary>
        /// Treats enabled Wi-Fi with a link speed of zero or less as not connected. Each negative
        /// result is logged with its reason.
        /// </summary>
        public bool isWifiConnected()
        {
            if ((this.connectivity_ == null) || !this.connectivity_.IsWifiEnabled)
            {
                Log("WiFi not enabled");
                return false;
            }
            WifiInfo wifiInfo = this.connectivity_.ConnectionInfo;
            if (wifiInfo.LinkSpeed <= 0)
            {
                Log("WiFi not connected");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the action on a new dedicated thread with the given name, not on the thread pool.
        /// </summary>
        public void StartThread(string name, System.Action thread_func)
        {
            ThreadStart ts = new ThreadStart(thread_func);
            Thread thread = new Thread(ts);
            thread.Name = name;
            thread.Start();
        }

        /// <summary>
        /// Only logs the thread pool's available, maximum and minimum worker and completion-port
        /// counts; no pool setting is changed.
        /// </summary>
        public void ResetThreads()
        {
            int workerThreads, completionPortThreads;

            System.Threading.ThreadPool.GetAvailableThreads(out workerThreads, out completionPortThreads);
            logger_.Log("Available Threads: Worker: {0} Completion: {1}", workerThreads, completionPortThreads);
            System.Threading.ThreadPool.GetMaxThreads(out workerThreads, out completionPortThreads);
            logger_.Log("Max Threads: Worker: {0} Completion: {1}", workerThreads, completionPortThreads);
            System.Threading.ThreadPool.GetMinThreads(out workerThreads, out completionPortThreads);
            logger_.Log("Min Threads: Worker: {0} Completion: {1}", workerThreads, completionPortThreads);

        }

        public IThread getThreadService()
        {
            return this;
        }

        /// <summary>
        /// Creates the graphics platform once, under a lock on this activity, and returns the same
        /// instance afterwards.
        /// </summary>
        public IPlatform getGraphicsPlatform()
        {
            lock (this)
            {
                if (this.graphics_ == null)
                {
                    this.graphics_ = new NGraphics.AndroidPlatform();
                }
            }
            return this.graphics_;
        }

        public ILogger getLogger()
        {
            return this.logger_;
        }

        public bool hasCamera()
        {
            return MediaPicker.hasCamera(this);
        }

        public bool hasPhotoLibrary()
        {
            return MediaPicker.hasPhotoLibrary(this);
        }

        public bool hasLocation()
        {
            return PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureLocation);
        }


        public Task<IMediaFile> getCameraImage()
        {
            return MediaPicker.getCameraImage(this);
        }

        public Task<IMediaFile> getGalleryImage()
        {
            return MediaPicker.getGalleryImage(this);
        }

        /// <summary>
        /// Replaces any receiver already registered for the code. Passing null only clears the
        /// registration.
        /// </summary>
        public void RegisterIntentReceiver(int request_code, IIntentReceiver receiver)
        {
            lock (this.intent_receivers_)
            {
                if (this.intent_receivers_.ContainsKey(request_code))
                {
                    this.intent_receivers_.Remove(request_code);
                }
                if (receiver != null)
                {
                    this.intent_receivers_.Add(request_code, new WeakReference<IIntentReceiver>(receiver));
                }
            }
        }

        public void RegisterPermissionReceiver(int request_code, IPermissionReceiver receiver)
        {
            lock (this.permission_receivers_)
            {
                if (this.permission_receivers_.ContainsKey(request_code))
                {
                    this.permission_receivers_.Remove(request_code);
                }
                if (receiver != null)
                {
                    this.permission_receivers_.Add(request_code, new WeakReference<IPermissionReceiver>(receiver));
                }
            }
        }

        public void Log(string msg, params object[] args)
        {
            this.getLogger().Log(msg, args);
        }

        public byte[] ResizeImage(byte[] image, float width, float height)
        {
            return ImageResizer.ResizeImage(image, width, height);
        }

        /// <summary>
        /// Looks up and removes the receiver for requestCode under the lock, so each registration
        /// is used for one result only. The receiver is then called outside the lock if it is still
        /// alive. The log lines print resultCode.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent)
        {
            Log("Activity result code {0}", resultCode);

            WeakReference<IIntentReceiver> weak_recv = null;
            lock (this.intent_receivers_)
            {
                if (!this.intent_receivers_.TryGetValue(requestCode, out weak_recv))
                {
                    weak_recv = null;
                }
                else
                {
                    this.intent_receivers_.Remove(requestCode);
                }
            }
            if (weak_recv != null)
            {
                Log("Found receiver for result code {0}", resultCode);
                IIntentReceiver recv;
                if (weak_recv.TryGetTarget(out recv))
                {
                    Log("Calling receiver for result code {0}", resultCode);
                    recv.IntentReceived(resultCode, intent);
                }
                else
                {
                    Log("Dead receiver for result code {0}", resultCode);
                }
            }
            else
            {
                Log("No receiver for result code {0}", resultCode);
            }

        }

        /// <summary>
        /// The bug report carries the package name and whatever the logger's Load returns.
        /// </summary>
        public bool sendBugReport(string app_name, BugReportInfo info)
        {
            return BugReporter.sendBugReport(
                this,
                getAppPackageName(),
                this.getLogger().Load(),
                app_name,
                info
                );
        }

        public bool sendSupportContact(string app_name, bool test)
        {
            return SupportContact.sendSupportContact(this, app_name, test);
        }

        public bool sendSupportTel(bool test)
        {
            return SupportTel.sendSupportTel(this, test);
        }

        public bool call112(bool test)
        {
            return SupportTel.call112(this, test);
        }

        public bool sendTelephoneCall(string telNumber, bool test)
        {
            return SupportTel.sendTelephoneCall(this, telNumber, test);
        }

        public bool sendEmail(string emAddress, string emSubject, string emBody, bool test)
        {
            return SupportContact.sendEmail(this, emAddress, emSubject, emBody, test);
        }


        /// <summary>
        /// Returns the busy handler's result, or false when there is no current app or handler.
        /// decBusy forwards only when passed true, so callers hand back incBusy's result: a false
        /// from incBusy makes the matching decBusy a no-op.
        /// </summary>
        public bool incBusy()
        {
            var cux = CommonApp.CurrentCommonApp;
            if (cux != null)
            {
                var bb = cux.getBusyHandler();
                if (bb != null)
                    return bb.incBusy();
            }

            return false;
        }

        public void decBusy(bool bv)
        {
            var cux = CommonApp.CurrentCommonApp;
            if (bv && (cux != null))
            {
                var bb = cux.getBusyHandler();
                if (bb != null)
                    bb.decBusy(bv);
            }
        }

        public bool IsBusy()
        {
            var cux = CommonApp.CurrentCommonApp;
            if (cux != null)
            {
                var bb = cux.getBusyHandler();
                if (bb != null)
                    return bb.IsBusy();
            }
            return false;
        }

        public IBuddyBand2 getBuddyBand2()
        {
            if (this.buddyband2_ != null)
            {
                return this.buddyband2_.getBuddyBand2();
            }
            return null;
        }

        /// <summary>
        /// Returns null when the band module was not created, as on devices without Bluetooth
        /// support.
        /// </summary>
        public IBuddyBand2 getPuffClicker(int slot)
        {
            if (this.buddyband2_ != null)
            {
                return this.buddyband2_.getPuffClicker(slot);
            }
            return null;
        }

        public void ClearApplicationBadge()
        {
            Badger.SetBadge(this, 0);
        }
        /// <summary>
        /// Any count above zero counts as badged; clearing sets the count to 0.
        /// </summary>
        public bool IsApplicationBadged()
        {
            return Badger.GetBadgeCount(this) > 0;
        }

        /// <summary>
        /// For example, API level 30 gives "Android:30:" followed by the manufacturer, a space and
        /// the model.
        /// </summary>
        public string getPlatformDescriptionString()
        {
            return string.Format("Android:{0}:{1} {2}",
                                 (int)Android.OS.Build.VERSION.SdkInt,
                                 Android.OS.Build.Manufacturer, 
                                 Android.OS.Build.Model);
        }

        public int getPlatformMajorVersion()
        {
            return (int)Android.OS.Build.VERSION.SdkInt;
        }

        /// <summary>
        /// These are assigned in OnCreate. buddyband2_ stays null without Bluetooth support, and
        /// step_counter_ may be null if InitStepCounter returned none.
        /// </summary>
        ILogger logger_;
        IBluetoothManager bluetooth_;
        IPlatform graphics_;
        DataModel model_;
        IBuddyBand2Module buddyband2_;
        Synchroniser synchroniser_;
        Renderers.AudioPlayerService audio_service;
        bool fingerprint_supported_;
        WifiManager connectivity_;
        ConnectionMonitor connection_monitor_;
        IDroidPhoneStepCounter step_counter_;
        NotificationSystemStatusReceiver notification_status_;
        BadgerStatusReceiver badger_status_;
        CommonApp app_;

        public Synchroniser getSynchroniser()
        {
            return this.synchroniser_;
        }
        
        /// <summary>
        /// The audio player service is created on first use and reused for later calls.
        /// </summary>
        public void playAudio(string file)
        {
            if (this.audio_service == null)
            {
                this.audio_service = new Renderers.AudioPlayerService();
            }
            this.audio_service.Play(file);
        }

        PurchaseManager purchase_manager_;

        /// <summary>
        /// Creates the purchase manager lazily on first use, without locking, and all purchase
        /// calls below share that instance.
        /// </summary>
        PurchaseManager getPurchaseManager()
        {
            if (this.purchase_manager_ == null)
            {
                this.purchase_manager_ = new PurchaseManager();
            }
            return this.purchase_manager_;
        }

        public Dictionary<string, Subscription.SubscriptionItem> GetProductSkuData(List<string> sku_list)
        {
            return getPurchaseManager().GetProductSkuData(sku_list);
        }

        public void PurchaseProduct(string sku)
        {
            getPurchaseManager().PurchaseProduct(this, sku);
        }

        public void CheckNewerSubscription()
        {
            getPurchaseManager().CheckNewerSubscription();
        }

        /// <summary>
        /// True only when the store's signature of the purchase JSON verifies against the app's
        /// Play key.
        /// </summary>
        public bool CheckPurchaseSignature(Order order, string orderJson)
        {
            return getPurchaseManager().IsSignatureValid(order, orderJson);
        }

        #region Location

        Android.Locations.Location _currentLocation;
        LocationManager _locationManager;
        string _locationProvider;

        /// <summary>
        /// The location manager is fetched even when permission is missing. That way a later grant
        /// can start updates through OnRequestPermissionsResult, and OnDestroy can remove them.
        /// </summary>
        protected virtual void InitLocation()
        {
            _locationManager = (LocationManager)GetSystemService(LocationService);

            //do not inituiaze location services without coarse location permissions
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M
                && CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) != Permission.Granted)
                return;

            StartRequestingLocationUpdates();

        }

        /// <summary>
        /// Picks the best enabled provider for coarse accuracy and medium power. If none is
        /// enabled, nothing is requested. Otherwise it seeds the current location from the
        /// provider's last known fix and asks for updates no more often than every 60000 ms and 100
        /// m.
        /// </summary>
        protected void StartRequestingLocationUpdates()
        {
            var criteriaForLocationService = new Criteria
            {
                Accuracy = Accuracy.Coarse,
                PowerRequirement = Android.Locations.Power.Medium
            };

            _locationProvider = _locationManager.GetBestProvider(criteriaForLocationService, true);
            if (!string.IsNullOrEmpty(_locationProvider))
            {

                _currentLocation = _locationManager.GetLastKnownLocation(_locationProvider);
                _locationManager.RequestLocationUpdates(_locationProvider, 60000, 100, this);
            }
        }

        /// <summary>
        /// Returns latitude at index 0 and longitude at index 1. Both stay 0.0 until a location has
        /// been seen.
        /// </summary>
        public virtual double[] getCurrentLocation()
        {
            double[] latlong = new double[2];
            if (_currentLocation != null)
            {
                latlong[0] = _currentLocation.Latitude;
                latlong[1] = _currentLocation.Longitude;
            }
            return latlong;
        }

        /// <summary>
        /// Only stores the newest fix; getCurrentLocation reads it.
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location location)
        {
            _currentLocation = location;
        }

        /// <summary>
        /// These provider callbacks are required by ILocationListener and do nothing here.
        /// </summary>
        public void OnProviderDisabled(string provider) { }

        public void OnProviderEnabled(string provider) { }

        public void OnStatusChanged(string provider, Availability status, Bundle extras) { }

        #endregion

    }
}
