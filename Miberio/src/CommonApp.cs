/*
 * Serves as the shared Xamarin.Forms application base: the abstract members let each app supply
 * its pages, menus and relogin view, and the rest forwards device services, the data model and the
 * synchroniser to an ICommonPlatform. The main page is a MasterDetailPage whose Detail is an
 * OuterViewWrapper holding the view stack. Routes of the form "name:arg" are split by BreakRoute
 * and turned into views by MakePage. Initialise must run before any navigation, because SetMenu is
 * what creates MainPage, and the navigation helpers read MainPage's detail. The constructor
 * subscribes to message-centre events such as auth failure, user change, terms and upload/sync
 * status, which push a relogin view or rebuild the menu, and Shutdown removes those subscriptions.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using SelviTro;
using NGraphics;

namespace Miberio
{ 
    /// <summary>
    /// Subclasses supply the app-specific views through the abstract members, and everything else
    /// in the class is built on top of them.
    /// </summary>
    public abstract class CommonApp : Application, IMiberio, IBusyHandler, IUserChangedSubscriber, IAuthFailedSubscriber, IUploadStatusSubscriber, ISyncStatusSubscriber, DayTicker.IDelegate, ITandCRequiredSubscriber { 
        /// <summary>
        /// Set once in the constructor; every device service and the data model are reached through
        /// it.
        /// </summary>
        private ICommonPlatform platform_;
        private DayTicker dticker_;
        /// <summary>
        /// Set by AuthFailed so that only one relogin view is pushed; ResetAuthNag, also called
        /// from OnResume, clears it.
        /// </summary>
        private bool auth_nagged_;
        /// <summary>
        /// Counts incBusy calls that have not yet been matched by decBusy; it is changed only under
        /// lock(this), and the page's IsBusy shows whether it is non-zero.
        /// </summary>
        private int busy_counter_;
        private FirmwareManager vchecker_;
        /// <summary>
        /// One-shot route that Initialise uses instead of the menu's route when the user is logged
        /// in; it is cleared once used.
        /// </summary>
        private string start_route_;
        /// <summary>
        /// Random for each instance and only written into log lines, so that messages from separate
        /// app instances can be told apart.
        /// </summary>
        private Guid app_id_;

        /// <summary>
        /// ALLOWED has the value 0; the refusal states have the negative values -1 (BLOCKED, the
        /// system may ask again) and -2 (PERMANENTLY_BLOCKED, only the phone settings can allow it).
        /// </summary>
        public enum CameraPermState { ALLOWED, BLOCKED = -1, PERMANENTLY_BLOCKED = -2 };
        /// <summary>
        /// OK is an alias of ALLOWED, so both names compare equal to the value 0.
        /// </summary>
        public enum StepCounterPermState { ALLOWED, BLOCKED = -1, PERMANENTLY_BLOCKED = -2, OK = ALLOWED };
        /// <summary>
        /// GRANTED is reported when the user allows it in the dialog, ALLOWED when it was already
        /// allowed.
        /// </summary>
        public enum LocationPermState { ALLOWED, GRANTED, BLOCKED = -1, PERMANENTLY_BLOCKED = -2 };

        /// <summary>
        /// The route name and argument come from BreakRoute; a null result makes MakePushDirect and
        /// TopLevel do nothing.
        /// </summary>
        public abstract View MakePage(string route, string arg);
        /// <summary>
        /// Item1 is the menu page and Item2 is the route of the first detail view to show beneath
        /// it.
        /// </summary>
        public abstract Tuple<Page,string> MakeMenu(bool logged_in);
        /// <summary>
        /// The view calls done when the user finishes; AuthFailed passes PopDirect, which removes
        /// the view again.
        /// </summary>
        public abstract View MakeReloginView(Action done);
        /// <summary>
        /// The web site's password reset request page, the one the apps' login pages open; the user
        /// leaves it with Back, so done is not called by it.
        /// </summary>
        public virtual View MakePasswordReset(Action done) {
            return WebFactory.MakeExternalWebPage(Urls.WebUrl + "/authentication/request_reset/", Vernacular.Catalog.GetString("Reset Password"));
        }

        public abstract void ClearMessageBadge();
        public abstract bool IsMessageBadged();

        public abstract bool AllowBodyAnalysisforU16();
        public abstract void GotoUploadStatus();
        public abstract void GotoDisclaimer(Action complete_action);

        public abstract string GetLocalRouteOverride(string route);

        public abstract bool HasEditMedicationPermission();

        public abstract void MakeMetaData();

        /// <summary>
        /// The helpers are created before the subscriptions, and the subscriptions stay in place
        /// until Shutdown.
        /// </summary>
        public CommonApp(ICommonPlatform platform, string start_route=null)
        {
            auth_nagged_ = false;
            busy_counter_ = 0;
            platform_ = platform;
            // The ticker gets this instance as its delegate, so its day or time-zone change calls
            // come back to DayOrZoneChanged.
            dticker_ = new DayTicker(platform.getThreadService(), getLogger(), this);
            vchecker_ = new FirmwareManager(platform.getThreadService(), getLogger());
            start_route_ = start_route;

            // Each subscription registers this instance for one of the callbacks below; Shutdown
            // removes all of them with a single Unsubscribe.
            MessageCenterUtils.SubscribeToAuthFailed (this);
            MessageCenterUtils.SubscribeToUserChanged (this);
            MessageCenterUtils.SubscribeToUploadStatus (this);
            MessageCenterUtils.SubscribeToSyncStatus (this);
            MessageCenterUtils.SubscribeToTandCStatus (this);

            app_id_ = Guid.NewGuid();
            // Logging the data model's id next to the app id links the two instances in the logs.
            Log ("App {0} DataModel {1} created", new object[]{ app_id_, platform_.getDataModel().DataModelId() });
        }

        /// <summary>
        /// Both status handlers refresh the same indicator on the detail wrapper, and they expect
        /// MainPage to already be the MasterDetailPage that SetMenu builds.
        /// </summary>
        public void UploadStatusChanged()
        {
            OuterViewWrapper ovw = (MainPage as MasterDetailPage).Detail as OuterViewWrapper;
            ovw.UpdateUploadIndicator();          
        }

        public void SyncStatusChanged()
        {
            OuterViewWrapper ovw = (MainPage as MasterDetailPage).Detail as OuterViewWrapper;
            ovw.UpdateUploadIndicator();
        }

        public Guid AppId()
        {
            return app_id_;
        }

        public void Shutdown() { 
            MessageCenterUtils.Unsubscribe (this);
        }

        /// <summary>
        /// Picks a summary page by tracker name. The latest reading's source matters only for
        /// Pulse: a pulse whose newest reading came from "bloodpressure" opens the blood pressure
        /// summary, and any other pulse opens PulseOxPage.
        /// </summary>
        public virtual View GetPageForMeasure(MetaData tname) {
            NumericItem recent_item = getDataModel().GetLatestNumericItemForType(tname.Tracker, DateTime.UtcNow, -1L, null);
            // Stays null when there is no reading, which sends Pulse to PulseOxPage.
            string source = recent_item !=null ? recent_item.Source : null;

            switch (tname.Tracker) {
            case "Steps":
            case "Distance":
            case "Duration":
            case "Calories": 
                return new ActivityPage ();

            case "Systolic-Blood-Pressure":
            case "Diastolic-Blood-Pressure":
                return BloodPressurePage.Summary ();

            case "Pulse":
                if (source == "bloodpressure")
                    return BloodPressurePage.Summary ();
                else
                    return new PulseOxPage ();
            case "Oxygen":
                return new PulseOxPage ();

            case "Bone":
            case "Fat":
            case "Weight":
            case "Water":
            case "Visc":
            case "Muscle": 
                return new CompositionPage ();

            case "Pain-Score":
            case "Appetite":
            case  "Breathing":
            case  "Cough":
            case "Energy":
            case "Wellness":
                return new WellnessPage();

            case "Blood-Glucose-mmol/L":
            case "Blood-Ketone":
                return new GlucosePage ();

            case "Peak-Flow":
            case "Forced-Exhalation-Volume":
                return new PeakFlowPage ();

            case "Temperature":
            case "Room Temperature":
                return new TemperaturePage ();
            default:
                // Any tracker not listed falls back to manual data entry with no preset date.
                return new ManualData (default(DateTime?), "");
            }
        }

        /// <summary>
        /// Accepts either a type name or "$" followed by a server id. For example, "$12" is
        /// converted to server id 12 and its type name is looked up, while "Weight" is used as it
        /// is. A non-numeric id, a null tracker_id or any other exception returns null, as does a
        /// type with no metadata.
        /// </summary>
        public virtual View GetPageForMeasureRoute(string tracker_id)
        {
            try {
                string type_name=null;
                if (tracker_id.StartsWith ("$")) {
                    int server_id = Convert.ToInt32 (tracker_id.Substring (1));
                    type_name = getDataModel ().GetTypeNameForServerId (server_id, -1L, null);
                } else {
                    type_name = tracker_id;
                }
                MetaData tname = getDataModel ().FindMetadata (type_name, -1L);
                if (tname == null)
                    return null;
                return GetPageForMeasure (tname);
            } catch {
                return null;
            }
        }

        public IBuddyBand2 getBuddyBand2() {
            return platform_.getBuddyBand2();
        }

        public IBuddyBand2 getPuffClicker(int slot) {
            return platform_.getPuffClicker(slot);
        }

        public FirmwareManager getFirmwareChecker() {
            return vchecker_;
        }

        /// <summary>
        /// Casts Application.Current, so reading it while the current application is not a
        /// CommonApp throws InvalidCastException.
        /// </summary>
        public static IMiberio CurrentCommonApp {
            get {
                return (CommonApp)(Current);
            }
        }

        /// <summary>
        /// Builds the menu and first page for the current login state; until this runs, MainPage is
        /// not the MasterDetailPage that the navigation helpers rely on.
        /// </summary>
        public virtual void Initialise() {
            // The app's resources hold the theme's colours, which views built in code read from it.
            Resources = Theme.GetResourceDictionary();
            bool logged_in = platform_.getDataModel().IsLoggedIn();
            Tuple<Page, string> menu = MakeMenu(logged_in);
            // The menu's own route is the default first page.
            string starting_route = menu.Item2;

            // When logged out, start_route_ is kept, so a later Initialise made while logged in
            // can still use it; once used it is cleared, so it applies only once.
            if (logged_in && !String.IsNullOrWhiteSpace(start_route_)) {
                    starting_route = start_route_;
                    start_route_ = null;
                
            }

            SetMenu (menu.Item1,starting_route);
            Log ("App {0} initialised", new object[]{ app_id_ });
        }

        public void ResetAuthNag() {
            auth_nagged_ = false;
        }

        /// <summary>
        /// Clearing the nag flag lets an auth failure after resuming show the relogin view again.
        /// </summary>
        protected override void OnResume ()
        {
            ResetAuthNag();
        }

		public double[] getCurrentLocation()
		{
			return platform_.getCurrentLocation();
		}


        public string getAppName() {
            return platform_.getAppName();
        }

        public string getVersionString() {
            return platform_.getVersionString();
        }

        public string getPlatformString() {
            return platform_.getPlatformString();
        }

        /// <summary>
        /// Converts with the platform's DPI, at 2.54 cm per inch; for example, 1 cm at 160 DPI
        /// gives 160 / 2.54, about 63 px.
        /// </summary>
        public double cmToPx(double cm) {
            return ( cm * platform_.getGraphicsPlatform().GetXamarinDPI() / 2.54 );
        }

        public void Log(string msg, params object[] args) {
            platform_.getLogger().Log(msg, args);
        }

        public ILogger getLogger() {
            return platform_.getLogger();
        }

        public IThread getThreadService() {
            return platform_.getThreadService();
        }

        public IPlatform getGraphicsPlatform() {
            return platform_.getGraphicsPlatform();
        }

        public IBluetoothManager getBluetoothManager() { 
            return platform_.getBluetoothManager();
        }

        public bool isWifiConnected() {
            return platform_.isWifiConnected();
        }

        public bool hasCamera() {
            return platform_.hasCamera();
        }

        public bool hasPhotoLibrary() {
            return platform_.hasPhotoLibrary();
        }

        public Task<IMediaFile> getCameraImage() {
            return platform_.getCameraImage();
        }

        public Task<IMediaFile> getGalleryImage() {
            return platform_.getGalleryImage();
        }

        public byte[] ResizeImage(byte[] image, float width, float height) {
            return platform_.ResizeImage(image, width, height);
        }


        public DataModel getDataModel() {
            return platform_.getDataModel();
        }

        /// <summary>
        /// Each contact helper first calls the platform with true (the bug report with a null info)
        /// to check that a handler exists, without launching it. It then asks the user, and only
        /// after OK calls again with false (an info) on the main thread to actually launch.
        /// </summary>
        private async Task sendBugReportRaw() {
            if (!platform_.sendBugReport(getAppName(), null)) {
                await DisplayAlert1(Vernacular.Catalog.GetString("Can't send bug report"),
                    Vernacular.Catalog.GetString("To send a bug report, we need to be able to access a mail application"),
                    Vernacular.Catalog.GetString("Cancel"));
                return;
            }

            if (await DisplayAlert2(Vernacular.Catalog.GetString("Send Bug Report?"),
                Vernacular.Catalog.GetString("\nWe will start your Email application with a template bug report, including system information and log files.\n\nPlease fill in as much information as you can about what you were doing and what went wrong."),
				Vernacular.Catalog.GetString("OK"),
                Vernacular.Catalog.GetString("Cancel"))) {
                // The actual launch is posted to the main thread and is not awaited.
                Device.BeginInvokeOnMainThread(()=>{platform_.sendBugReport(getAppName(), new BugReportInfo());});
            }
        }

        /// <summary>
        /// Closes the side menu first; any fault in the dialog task is only logged by AsyncReport.
        /// </summary>
        public void sendBugReport() {
            CloseMenu();
            AsyncReport(sendBugReportRaw());
        }

        /// <summary>
        /// The bug report form, for the later menus: it sends through the same platform reporter,
        /// filled in with the user's name and phone from their parameters.
        /// </summary>
        public void pushBugReporter() {
            CloseMenu();
            PushDirect(new BugReport(PopDirect));
        }

        /// <summary>
        /// name joins the first and last name parameters with a space and trims the result, so a
        /// missing last name leaves just the first name, and two missing names give "". The return
        /// value is the check-only platform call, so nothing is launched here.
        /// </summary>
        public bool canSendBugReport(out string name, out string phone) {
            var model = getDataModel();
            name = String.Format("{0} {1}", model.GetParameter(ParameterName.FIRSTNAME, ""), model.GetParameter(ParameterName.LASTNAME, "")).Trim();
            phone = model.GetParameter(ParameterName.USER_PHONE, "");
            return platform_.sendBugReport(getAppName(), null);
        }

        /// <summary>
        /// Sends at once with the given info, with no availability check and no confirmation
        /// dialog.
        /// </summary>
        public void sendBugReport(BugReportInfo info) {
            platform_.sendBugReport(getAppName(), info);
        }

        /// <summary>
        /// The routes both apps' logged-out menus and MakePage use for the start and help pages.
        /// </summary>
        public virtual string GetInitialRoute() {
            return "login";
        }

        public virtual string GetHelpRoute() {
            return "help";
        }

        /// <summary>
        /// Asks the server again whether the terms are accepted, as the sync's check does; a failed
        /// request counts as not accepted.
        /// </summary>
        public async Task<bool> RecheckTNC(bool initial_login) {
            var model = getDataModel();
            // The cached check is reset first so that IsTandCValid reflects this request and not
            // an earlier result.
            model.resetTandCCheck();
            try {
                await model.TermsConditionsInDate();
            } catch (Exception) {
                return false;
            }
            return model.IsTandCValid();
        }

        /// <summary>
        /// Uses the same check, confirm and launch pattern as the bug report; here true means check
        /// only and false means launch.
        /// </summary>
        private async Task sendSupportContactRaw() {
            if (!platform_.sendSupportContact(getAppName(), true)) {
                await DisplayAlert1(Vernacular.Catalog.GetString("Can't send support email"),
                    Vernacular.Catalog.GetString("\nTo send a support email, we need to be able to access a mail application"),
                    Vernacular.Catalog.GetString("Cancel"));
                return;
            }

            if (await DisplayAlert2(Vernacular.Catalog.GetString("Support Contact?"),
                Vernacular.Catalog.GetString("\nWe will start your Email application with a template support contact, including some system information.\n\nPlease fill in as much information as you can about the support you require."),
                Vernacular.Catalog.GetString("OK"),
                Vernacular.Catalog.GetString("Cancel"))) {
                Device.BeginInvokeOnMainThread(()=>{platform_.sendSupportContact(getAppName(), false);});
            }
        }

        /// <summary>
        /// Unlike sendBugReport, this does not close the side menu first.
        /// </summary>
        public void sendSupportContact() {
            AsyncReport(sendSupportContactRaw());
        }

        private async Task sendSupportTelRaw() {
            if (!platform_.sendSupportTel(true)) {
                await DisplayAlert1(Vernacular.Catalog.GetString("Can't call support"),
                    Vernacular.Catalog.GetString("\nTo call support, we need to be able to access a phone application"),
                    Vernacular.Catalog.GetString("Cancel"));
                return;
            }

            if (await DisplayAlert2(Vernacular.Catalog.GetString("Call Support?"),
                Vernacular.Catalog.GetString("\nWe will start your phone application with a call support.\n\nPlease note that the support line is open 7 days a week, 9am to 6pm."),
                Vernacular.Catalog.GetString("OK"),
                Vernacular.Catalog.GetString("Cancel"))) {
                Device.BeginInvokeOnMainThread(()=>{platform_.sendSupportTel(false);});
            }
        }

		/// <summary>
		/// Checks with true that a phone handler exists, asks the user, and then dials telNumber on
		/// the main thread with false.
		/// </summary>
		private async Task sendTelephoneCallRaw(string telNumber) {
			if (!platform_.sendTelephoneCall(telNumber, true)) {
				await DisplayAlert1 (Vernacular.Catalog.GetString ("Can't call number provided"),
					Vernacular.Catalog.GetString ("\nTo make a call, we need to be able to access a phone application"),
					Vernacular.Catalog.GetString ("Cancel"));
				return;
			}

			if (await DisplayAlert2 (Vernacular.Catalog.GetString ("Call Number Provided?"),
				    Vernacular.Catalog.GetString ("\nWe will start your phone application with a call."),
				    Vernacular.Catalog.GetString ("OK"),
				    Vernacular.Catalog.GetString ("Cancel"))) {
				Device.BeginInvokeOnMainThread (() => {
					platform_.sendTelephoneCall (telNumber, false);
				});
			}
		}

		/// <summary>
		/// Checks with true, confirms, then opens the mail app with the given address, subject and
		/// body on the main thread with false.
		/// </summary>
		private async Task sendEmailRaw(string emAddress, string emSubject, string emBody) {
			if (!platform_.sendEmail(emAddress,emSubject,emBody,true)) {
                await DisplayAlert1 (Vernacular.Catalog.GetString ("Can't use email provided"),
                    Vernacular.Catalog.GetString ("\nTo send an email, we need to be able to access a mail application"),
                    Vernacular.Catalog.GetString ("Cancel"));
                return;
            }

			if (await DisplayAlert2 (Vernacular.Catalog.GetString ("Opening your Email application"),
				    Vernacular.Catalog.GetString ("\nWe will start your Email application with a template, including some pre-filled information."),
				    Vernacular.Catalog.GetString ("OK"),
				    Vernacular.Catalog.GetString ("Cancel"))) {
				Device.BeginInvokeOnMainThread (() => {
						platform_.sendEmail(emAddress,emSubject,emBody,false);
				});
			}
		}


        /// <summary>
        /// Same check, confirm and launch sequence as the helpers above, for the 112 call.
        /// </summary>
        private async Task call112Raw() {
            if (!platform_.call112(true)) {
                await DisplayAlert1(Vernacular.Catalog.GetString("Can't call 112"),
                    Vernacular.Catalog.GetString("\nTo call 112, we need to be able to access a phone application"),
                    Vernacular.Catalog.GetString("Cancel"));
                return;
            }

            if (await DisplayAlert2(Vernacular.Catalog.GetString("Call 112?"),
                Vernacular.Catalog.GetString("\nWe will start your phone application with a 112 call"),
                Vernacular.Catalog.GetString("OK"),
                Vernacular.Catalog.GetString("Cancel"))) {
                Device.BeginInvokeOnMainThread(()=>{platform_.call112(false);});
            }
        }



        public void sendSupportTel() {
            AsyncReport(sendSupportTelRaw());
        }

		public void sendTelephoneCall(string telNumber) {
			AsyncReport (sendTelephoneCallRaw (telNumber));
		}

		public void sendEmail(string emAddress, string emSubject, string emBody) {
			AsyncReport (sendEmailRaw (emAddress, emSubject, emBody));
		}		


        public void call112() {
            AsyncReport(call112Raw());
        }

        /// <summary>
        /// Fire-and-forget: a faulted task has only its exception message logged, and nothing is
        /// rethrown; cancelled tasks are not faulted, so they are not logged.
        /// </summary>
        public void AsyncReport(Task task) {
            task.ContinueWith(t => { if (t.IsFaulted) Log("Ignored task faulted with {0}", t.Exception.Message); });
        }

        /// <summary>
        /// new Uri throws on a null or malformed url, so such a value never reaches Device.OpenUri.
        /// </summary>
        public void OpenExternal(string url) {
            Device.OpenUri(new Uri(url));
        }

        public IBusyHandler getBusyHandler() {
            return this;
        }

        /// <summary>
        /// The navigation methods forward to the OuterViewWrapper in the detail; they need MainPage
        /// to already be the MasterDetailPage that SetMenu creates.
        /// </summary>
        public Task Push(View view, Direction dir = Direction.RightToLeft) {
            OuterViewWrapper ovw = (MainPage as MasterDetailPage).Detail as OuterViewWrapper;
            return ovw.Push(view, dir);
        }

        public Task Replace(View view, Direction dir = Direction.RightToLeft) {
            OuterViewWrapper ovw = (MainPage as MasterDetailPage).Detail as OuterViewWrapper;
            return ovw.Replace(view, dir);
        }

        public View TopView() {
            OuterViewWrapper ovw = (MainPage as MasterDetailPage).Detail as OuterViewWrapper;
            return ovw.TopView();
        }

        public Task Pop() {
            OuterViewWrapper ovw = (MainPage as MasterDetailPage).Detail as OuterViewWrapper;
            return ovw.Pop();
        }

        public bool Back() {
            OuterViewWrapper ovw = (MainPage as MasterDetailPage).Detail as OuterViewWrapper;
            return ovw.Back();
        }

		/// <summary>
		/// Unlike the navigation methods, this one does nothing before SetMenu has created the
		/// MasterDetailPage.
		/// </summary>
		public void SetMainPageNotificationBadge(bool badged)
		{
            MasterDetailPage mdp = MainPage as MasterDetailPage;
            if (mdp != null) {
                OuterViewWrapper ovw = mdp.Detail as OuterViewWrapper;
			    ovw.SetNotificationBadge(badged);
            }
		}

        /// <summary>
        /// For example, "diary: 2" is broken into ("diary", "2") and passed to MakePage; a route
        /// with no name, or one for which MakePage returns null, is silently ignored.
        /// </summary>
        public void MakePushDirect(string route, Direction dir = Direction.RightToLeft) {
			Tuple<string, string> vdef = BreakRoute(route, null);
            if (vdef.Item1 == null)
                return;
            View view = MakePage(vdef.Item1, vdef.Item2);
            if (view == null)
                return;

            AsyncReport(Push(view,dir));         
        }

        /// <summary>
        /// These Direct variants do not wait for the transition and only log a failure through
        /// AsyncReport.
        /// </summary>
        public void PushDirect(View view, Direction dir = Direction.RightToLeft) {
            AsyncReport(Push(view,dir));        
        }

        public void ReplaceDirect(View view, Direction dir = Direction.RightToLeft) {
            AsyncReport(Replace(view,dir));
        }

        public void PopDirect() {
            AsyncReport(Pop());
        }

        public void CloseMenu() {
            MasterDetailPage mdp = MainPage as MasterDetailPage;

            if (mdp != null) {
                mdp.IsPresented = false;
            }
        }

        /// <summary>
        /// Replaces the root of the whole view stack, closes the menu, and tells the menu which
        /// full route string, argument included, was selected.
        /// </summary>
        public void TopLevel(string route) {
            MasterDetailPage mdp = MainPage as MasterDetailPage;
			Tuple<string, string> vdef = BreakRoute(route, null);
            if (vdef.Item1 == null)
                return;
            View view = MakePage(vdef.Item1, vdef.Item2);
            if (view == null)
                return;
            
            OuterViewWrapper ovw = mdp.Detail as OuterViewWrapper;

            ovw.SetRoot(view);
            mdp.IsPresented = false;
            IMenu imenu = mdp.Master as IMenu;
            if (imenu != null) {
                imenu.TopSelected(route);
            }
            // The old stack has just been dropped, so memory is logged before and after a forced
            // full collection to show the difference.
            CurrentCommonApp.Log ("Memory use: {0}", GC.GetTotalMemory(false));
            GC.Collect ();
            CurrentCommonApp.Log ("Memory use: {0}", GC.GetTotalMemory(false));
        }

        /// <summary>
        /// The finaliser only logs the instance id, so the end of an app instance can be seen in
        /// the logs.
        /// </summary>
        ~CommonApp() {
            Log("CommonApp {0} Finaliser", new object[]{app_id_});            
        }

        /// <summary>
        /// The first failure pushes the relogin view from the bottom, and later failures are
        /// ignored; finishing the relogin pops the view but does not clear the flag, which only
        /// ResetAuthNag does.
        /// </summary>
        public void AuthFailed() {
            if (auth_nagged_)
                return;
            
            auth_nagged_ = true;
            View login_view = MakeReloginView(()=>PopDirect());
            PushDirect(login_view, Direction.BottomToTop);
        }

        /// <summary>
        /// Rebuilds the menu for the current login state and resets the detail to the menu's route.
        /// </summary>
        public void TandCRequired() {
            bool logged_in = platform_.getDataModel().IsLoggedIn();
            Tuple<Page,string> menu=MakeMenu(logged_in);
            SetMenu(menu.Item1, menu.Item2);
        }

        /// <summary>
        /// Reuses UserChanged so that the menu and first page are rebuilt after the locale changes.
        /// </summary>
        public void LocaleChanged() {
            UserChanged ();
        }

        /// <summary>
        /// A failure while clearing the badge is logged and does not stop the menu from being
        /// rebuilt.
        /// </summary>
        public virtual void UserChanged(){
            bool logged_in = platform_.getDataModel().IsLoggedIn();
            Log ("CommonApp AppId {0} DM {1} received User Change Event Logged In: {2}", new object[]{ app_id_, platform_.getDataModel().DataModelId(), logged_in });

            try {
                ClearMessageBadge ();
            } catch {
                Log ("Clear Badge Failed");
            }

            Tuple<Page,string> menu=MakeMenu(logged_in);
            SetMenu(menu.Item1, menu.Item2);
        }

        /// <summary>
        /// The first call creates the MasterDetailPage with an empty wrapper as its detail, and
        /// later calls reuse it. Each call swaps the Master and resets the detail root to the
        /// route's page. MainPage is assigned only once.
        /// </summary>
        public void SetMenu(Page menu, string route) {
            MasterDetailPage mdp = MainPage as MasterDetailPage;

            Log ("App {0} Changing top view to {1},{2}", new object[]{ app_id_, menu, route });

            if (mdp == null) {
                mdp = new MasterDetailPage();
                mdp.IsGestureEnabled = false;
                mdp.Detail = new OuterViewWrapper();
                // Split-on-portrait master behaviour is set only on Android.
                if (Device.RuntimePlatform == "Android") {
                    mdp.MasterBehavior = MasterBehavior.SplitOnPortrait;
                }
            }

            mdp.Master = menu;
			// No default route is given, so a null or blank route reaches MakePage as (null,
			// null).
			Tuple<string, string> vdef = BreakRoute(route, null);
            (mdp.Detail as OuterViewWrapper).SetRoot(MakePage(vdef.Item1, vdef.Item2));

            if (MainPage == null) {
                MainPage = mdp;
            } 
        }

		/// <summary>
		/// Splits at the first colon only and trims both parts. For example, " weight : 3 " gives
		/// ("weight", "3"), "weight:" gives ("weight", null), and "a:b:c" gives ("a", "b:c"). A
		/// null or blank route gives (default_route, null).
		/// </summary>
		public Tuple<string, string> BreakRoute(string route, string default_route)
		{
			if (route == null)
				return new Tuple<string, string> (default_route, null);

			route = route.Trim ();
			int arg_pos = route.IndexOf (':');
			string vname = route;
			string arg = null;
			if (arg_pos > 0) {
				vname = route.Substring (0, arg_pos).Trim ();
				arg = route.Substring (arg_pos + 1).Trim ();
			}
			if (String.IsNullOrEmpty (vname)) {
				return new Tuple<string, string> (default_route, null);
			}
			if (String.IsNullOrEmpty (arg)) {
				arg = null;
			}
			return new Tuple<string, string> (vname, arg);
		}

        /// <summary>
        /// Both alert helpers show on MainPage; DisplayAlert2 completes with true when the ok
        /// button is pressed.
        /// </summary>
        public Task DisplayAlert1(string title, string message, string button) {
            return MainPage.DisplayAlert(title, message, button);
        }

        public Task<bool> DisplayAlert2(string title, string message, string ok, string cancel) {
            return MainPage.DisplayAlert(title, message, ok, cancel);
        }

        public void ToggleMenu() {
            MasterDetailPage mdp = MainPage as MasterDetailPage;
            if (mdp != null) {
                mdp.IsPresented = ! mdp.IsPresented;  
            }
        }

        public bool IsBusy() {
            return busy_counter_ > 0;
        }

        private void UpdateBusy() {
            MasterDetailPage mdp = MainPage as MasterDetailPage;
            if (mdp != null) {
                mdp.IsBusy = busy_counter_ != 0;
            }
        }

        /// <summary>
        /// Always returns true; callers hand that value back to decBusy, which decrements only when
        /// given true.
        /// </summary>
        public bool incBusy() {
            lock (this) {
                if (busy_counter_++ == 0) {
                    // Only the change from 0 to 1 posts an update; UpdateBusy reads the counter
                    // when it runs on the main thread, so it shows the state at that moment.
                    Device.BeginInvokeOnMainThread(() => { UpdateBusy(); });
                }
                return true;
            }
        }

        public void decBusy(bool bv) {
            if (bv) {
                lock (this) {
                    // Only the last matching decrement, the one that reaches zero, posts the
                    // update that clears IsBusy.
                    if (--busy_counter_ == 0) {
                        Device.BeginInvokeOnMainThread(() => { UpdateBusy(); });
                    }
                }
            }
        }

        /// <summary>
        /// The ticker's callback is passed on as a "DayChanged" message for any listeners.
        /// </summary>
        public void DayOrZoneChanged() {
            MessageCenterUtils.Send("DayChanged");
        }

        public Synchroniser getSynchroniser() {
            return platform_.getSynchroniser();
        }

        /// <summary>
        /// Does the same as TandCRequired, rebuilding the menu and resetting the detail view.
        /// </summary>
        public void RefreshMenu() {
            bool logged_in = platform_.getDataModel().IsLoggedIn();
            Tuple<Page, string> menu=MakeMenu(logged_in);
            SetMenu(menu.Item1, menu.Item2);
        }

        public Dictionary<string, Subscription.SubscriptionItem> GetProductSkuData(List<string> sku_list)
        {
            return platform_.GetProductSkuData( sku_list );
        }

        public  void PurchaseProduct(string sku)
        {
             platform_.PurchaseProduct(sku);
        }

        public void CheckNewerSubscription()
        {
             platform_.CheckNewerSubscription();
        }

        public async Task<CommonApp.CameraPermState> RequestCameraPermission(bool silent) {
            return await platform_.RequestCameraPermission(silent);
        }

        public IPhoneStepCounter getPhoneStepCounter() {
            return platform_.getPhoneStepCounter();
        }

        public string getPlatformDescriptionString() {
            return platform_.getPlatformDescriptionString();
        }

        public void HideKeyboard() {
            platform_.HideKeyboard();
        }

        public Task<bool> CheckFingerprintSupported() {
            return platform_.CheckFingerprintSupported();
        }

        public bool ScanFingerprint(Activ8FingerprintView scanner) {
            return platform_.ScanFingerprint(scanner, getAppName());
        }

         /// <summary>
         /// The setter ignores its argument, and GetCarerMode always returns false.
         /// </summary>
         public void SetCarerMode( bool carer ) {}
         public bool GetCarerMode() { return false; }
    }

    public static class IMiberioEx {

        /// <summary>
        /// Skips the push, with a log line, when the top view is already of RequiredType, so
        /// repeated taps do not stack duplicate views; the factory is called only when a view is
        /// actually pushed.
        /// </summary>
        public static void PushDirectIfNot<RequiredType>(this IMiberio self, Func<View> factory, Direction dir = Direction.RightToLeft)
        {
            View top_view = self.TopView();
            if (top_view != null && top_view is RequiredType) {
                self.Log("Not creating {0}", typeof(RequiredType));
                return;
            }
            self.PushDirect(factory(), dir);
        }
    }
}
