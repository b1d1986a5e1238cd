/*
 * Supplies the app-specific behaviour for the shared app base: route names, the pages they open,
 * the menus, the metadata types to register, and the badge handling. The constructor keeps the
 * platform, builds a dashboard linker from the dashboard definitions and sets the theme before
 * calling Initialise, then syncs the badges. Navigation calls such as TopLevel and Push go through
 * MakePage, which turns each route string into a view. MakeMenu chooses between the logged-in,
 * terms and logged-out menus. Badge state is read from the platform and announced with
 * MessageCenterUtils messages.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Miberio;
using Xamarin.Forms;

namespace Daldebex
{
    /// <summary>
    /// Route keys used by MakePage, MakeMenu and TopLevel calls. Only the string values matter, and
    /// they must stay distinct because MakePage switches on them. MEDICATION_BATCH has no case in
    /// MakePage, so it opens the dashboard through the default branch.
    /// </summary>
    public sealed class Routes
    {
        public const string SETTINGS = "settings";
        public const string DASHBOARD = "dashboard";
        public const string LOGIN = "login";
        public const string GRAPHS = "graphs";
        public const string UPLOAD = "upload";
        public const string GROUPS = "groups";
        public const string ADVENTURES = "adventures";
        public const string POST = "post";
        public const string MESSAGES = "messages";
        public const string REWARDS = "rewards";
        public const string SHOP = "shop";
        public const string REGISTRATION = "registration";
        public const string FOOD = "food";
        public const string RECORD_MEAL = "record-meal";
        public const string MANUAL_DATA = "manual-data";
        public const string NETWORK = "network";
        public const string HELP = "help";
        public const string HEALTHKIT = "healthkit";
        public const string PATIENT_INFO = "patient-info";
        public const string BARCODE = "bar-code";
        public const string TANDC = "tandc";
        public const string LOGOUT = "logout";
        public const string MEDICATION = "medication";
        public const string MEDICATION_PRESCRIPTION = "medication_prescription";
        public const string MEDICATION_LOW = "medication_low";
        public const string MEDICATION_BATCH = "medication_batch";
    }

    public class A4App : CommonApp, IDaldebexApp
    {
        public const string AppName = "Daldebex";
        public static readonly string DB_PREFIX = "data23";
        /// <summary>
        /// Platform services: the HealthKit menu item factory and the application badge state.
        /// </summary>
        private IA4Platform platform_;
        /// <summary>
        /// Built from the dashboard definitions; DashboardLink forwards tracker lists to it for the
        /// pages that take that delegate.
        /// </summary>
        private DashboardLinker linker_;
        /// <summary>
        /// Casts the base class's Current, so the cast throws if the running application is not an
        /// A4App.
        /// </summary>
        static public IDaldebexApp CurrentApp => (A4App)Current;
        /// <summary>
        /// The assembly that contains A4App, passed to every DashboardPage that MakeDashboard
        /// builds.
        /// </summary>
        private Assembly assembly_;

        public A4App(IA4Platform platform, string start_route = null) : base(platform, start_route)
        {
            platform_ = platform;
            assembly_ = (typeof(A4App)).GetTypeInfo().Assembly;
            // The linker and the theme are set up before Initialise runs. After it, the two
            // MessageCenterUtils updates and the local badge refresh bring the badges in line with
            // the platform at start-up.
            linker_ = new Miberio.DashboardLinker(DashboardDefs.Dashboards.Dashboards);
            Miberio.Theme.SetTheme(A4Colors.Theme);
            Initialise();
            MessageCenterUtils.ApplicationBadgeUpdated(this);
            MessageCenterUtils.MessageBadgeUpdated(this);
            MessageBadgeChanged();
            ApplicationBadgeChanged();

        }

        override public void GotoUploadStatus()
        {
            // NETWORK is the route that MakePage maps to UploadSettings.
            TopLevel(Routes.NETWORK);
        }

        public override void GotoDisclaimer(Action complete_action)
        {
            // Pushed on top of the current page instead of replacing it; complete_action goes to
            // the disclaimer page.
            Push(new A8_Disclaimer(complete_action));
        }

        public Func<Xamarin.Forms.View> HealthKitMenuItem()
        {
            // Returns the platform's factory without calling it; the HEALTHKIT case in MakePage
            // calls it.
            return platform_.HealthKitMenuItem();
        }

        /// <summary>
        /// Given as a delegate to A4UploadDevices, ManualData and both medication routes. It passes
        /// the trackers and their source on to linker_.EnsureWidgetsFor.
        /// </summary>
        void DashboardLink(IList<string> trackers, string source)
        {
            linker_.EnsureWidgetsFor(trackers, source);
        }

        public override bool AllowBodyAnalysisforU16()
        {
            return true;
        }

        /// <summary>
        /// Registers the full set of metadata types this app works with, one AddMetaData call per
        /// type, in this order.
        /// </summary>
        public override void MakeMetaData()
        {
            MetaData.AddMetaData(MetaData.WEIGHT);
            MetaData.AddMetaData(MetaData.STEPS);
            MetaData.AddMetaData(MetaData.FEV);
            MetaData.AddMetaData(MetaData.PEF);
            MetaData.AddMetaData(MetaData.INHALER_PREVENTER);
            MetaData.AddMetaData(MetaData.INHALER_RELIEVER);
            MetaData.AddMetaData(MetaData.WEIGHT_TARGET);
            MetaData.AddMetaData(MetaData.STEP_TARGET);
            MetaData.AddMetaData(MetaData.FEV_TARGET);
            MetaData.AddMetaData(MetaData.PEF_TARGET);
            MetaData.AddMetaData(MetaData.HEIGHT);
            MetaData.AddMetaData(MetaData.CALORIES);
            MetaData.AddMetaData(MetaData.MEAL_FAT);
            MetaData.AddMetaData(MetaData.MEAL_SUGAR);
            MetaData.AddMetaData(MetaData.MEAL_PROTEIN);
            MetaData.AddMetaData(MetaData.MEAL_CALORIES);
            MetaData.AddMetaData(MetaData.MEAL_VITAMIN_K);
            MetaData.AddMetaData(MetaData.MEAL_SALT);
            MetaData.AddMetaData(MetaData.MEAL_CARBOHYDRATE);
            MetaData.AddMetaData(MetaData.MEAL_FIBRE);
            MetaData.AddMetaData(MetaData.DURATION);
            MetaData.AddMetaData(MetaData.DISTANCE);
            MetaData.AddMetaData(MetaData.PERCENT_PEF);
            MetaData.AddMetaData(MetaData.PERCENT_FEV);
            MetaData.AddMetaData(MetaData.BODY_TEMPERATURE);
            MetaData.AddMetaData(MetaData.ROOM_TEMPERATURE);
            MetaData.AddMetaData(MetaData.MUSCLE_MASS);
            MetaData.AddMetaData(MetaData.VISCERAL_FAT);
            MetaData.AddMetaData(MetaData.BODY_WATER);
            MetaData.AddMetaData(MetaData.BODY_FAT);
            MetaData.AddMetaData(MetaData.BONE_MASS);
            MetaData.AddMetaData(MetaData.NECK_SIZE);
            MetaData.AddMetaData(MetaData.WAIST_HIP);
            MetaData.AddMetaData(MetaData.SYS);
            MetaData.AddMetaData(MetaData.DIA);
            MetaData.AddMetaData(MetaData.IRREGULAR_HEARTBEAT);
            MetaData.AddMetaData(MetaData.OXYGEN);
            MetaData.AddMetaData(MetaData.RESP);
            MetaData.AddMetaData(MetaData.PULSE);
            MetaData.AddMetaData(MetaData.BLOOD_PRESSURE);
            MetaData.AddMetaData(MetaData.BMI);
            MetaData.AddMetaData(MetaData.BMR);
            MetaData.AddMetaData(MetaData.RMR);
            MetaData.AddMetaData(MetaData.SLEEP_END_QUALITY);
            MetaData.AddMetaData(MetaData.SLEEP_END_AWAKE);
            MetaData.AddMetaData(MetaData.SLEEP_END_DISTURBED);
            MetaData.AddMetaData(MetaData.SLEEP_END_GOOD);
            MetaData.AddMetaData(MetaData.SLEEP_END_TOTAL);
            MetaData.AddMetaData(MetaData.SLEEP_MOVEMENTS);
            MetaData.AddMetaData(MetaData.WELLNESS);
            MetaData.AddMetaData(MetaData.COUGH);
            MetaData.AddMetaData(MetaData.APPETITE);
            MetaData.AddMetaData(MetaData.BREATHING);
            MetaData.AddMetaData(MetaData.ENERGY);
            MetaData.AddMetaData(MetaData.PAIN_SCORE);
            MetaData.AddMetaData(MetaData.INSPIRED_O2);
            MetaData.AddMetaData(MetaData.CONSCIOUSNESS);
            MetaData.AddMetaData(MetaData.BLOOD_GLUCOSE_MMOL);
            MetaData.AddMetaData(MetaData.BLOOD_KETONE_MMOL);
            MetaData.AddMetaData(MetaData.BLOOD_CHOLESTEROL);
            MetaData.AddMetaData(MetaData.BLOOD_GLUCOSE_READING_TYPE);
            MetaData.AddMetaData(MetaData.HBA1C);
            MetaData.AddMetaData(MetaData.P_AERUGINOSA1);
            MetaData.AddMetaData(MetaData.P_AERUGINOSA2);
            MetaData.AddMetaData(MetaData.INR);
            MetaData.AddMetaData(MetaData.C_REACTIVE_PROTEIN);
            MetaData.AddMetaData(MetaData.PRESCRIPTION);
            MetaData.AddMetaData(MetaData.MED_STEROID);
            MetaData.AddMetaData(MetaData.MED_ANTIBIOTIC);
            MetaData.AddMetaData(MetaData.MED_DECONGESTANT);
            MetaData.AddMetaData(MetaData.MED_ANTIHISTAMINE);
            MetaData.AddMetaData(MetaData.MED_BRONCHODILATOR);
            MetaData.AddMetaData(MetaData.MED_OTHER);
        }

        /// <summary>
        /// Returns the menu page together with the route it opens on. When logged in, a valid terms
        /// acceptance gives the dashboard menu; otherwise it gives the terms menu on TANDC. When
        /// logged out, it gives the login menu.
        /// </summary>
        public override Tuple<Page, string> MakeMenu(bool logged_in)
        {
            if( logged_in )
            {
                if (CommonApp.CurrentCommonApp.getDataModel().IsTandCValid())
                {
                    return Tuple.Create<Page, string>(new Menu_LoggedIn(Routes.DASHBOARD), Routes.DASHBOARD);
                }
                else
                {
                    return Tuple.Create<Page, string>(new Menu_TermsConditions(Routes.TANDC), Routes.TANDC);
                }
            }
            else
            {
                return Tuple.Create<Page, string>(new Menu_LoggedOut(Routes.LOGIN), Routes.LOGIN);
            }
        }

        /// <summary>
        /// A blank, empty or null arg gives the plain messages route. An id such as "42" gives
        /// "messages/#/message_detail/42", with arg inserted exactly as given.
        /// </summary>
        string MakeMessagesPrefix(string arg)
        {
            if (string.IsNullOrWhiteSpace(arg))
                return Routes.MESSAGES;
            return $"{Routes.MESSAGES}/#/message_detail/{arg}";
        }

        /// <summary>
        /// Sends the "MessageBadgeChanged" message. ClearMessageBadge sends
        /// "ApplicationBadgeChanged" instead.
        /// </summary>
        public void ApplicationBadgeChanged()
        {
            MessageCenterUtils.Send("MessageBadgeChanged");
        }

        public void MessageBadgeChanged()
        {
            // IsMessageBadged is called twice, so the platform is asked again for the value that
            // is applied.
            Log("Badging Menu: {0}", IsMessageBadged());
            SetMainPageNotificationBadge(IsMessageBadged());
        }

        /// <summary>
        /// Software overiride of the icon badge or the upload badge
        /// </summary>
        /// <returns><c>true</c>, if message badged was ised, <c>false</c> otherwise.</returns>
        public override bool IsMessageBadged()
        {
            // The answer comes from the platform's application badge, not from a count of
            // messages.
            return platform_.IsApplicationBadged();
        }

        public override void ClearMessageBadge()
        {
            // The platform badge is cleared before the message is sent, so anything that reacts to
            // it reads the cleared state.
            platform_.ClearApplicationBadge();
            MessageCenterUtils.Send("ApplicationBadgeChanged");
        }

        /// <summary>
        /// Builds a new view for each route on each call. Only MESSAGES and MEDICATION_PRESCRIPTION
        /// use arg. Unknown routes open the dashboard.
        /// </summary>
        public override View MakePage(string route, string arg)
        {
            switch (route)
            {
                case Routes.SETTINGS: return new SettingsPage();
                case Routes.LOGIN: return new Pages.LoginPage();
                // AllMetadataTypes(-1) supplies the metadata types the graph page shows.
                case Routes.GRAPHS: return new GraphPage(CommonApp.CurrentCommonApp.getDataModel().AllMetadataTypes(-1), "graph-main", true, false);
                case Routes.UPLOAD: return new A4UploadDevices(DashboardLink);
                case Routes.GROUPS: return WebFactory.MakeWebPage(Routes.GROUPS, Vernacular.Catalog.GetString("My Groups", null), Routes.GROUPS);
                case Routes.ADVENTURES:
                    return WebFactory.MakeWebPage(Routes.ADVENTURES, Vernacular.Catalog.GetString("My Adventures", null), Routes.ADVENTURES);
                case Routes.POST: return WebFactory.MakeWebPage(Routes.POST, Vernacular.Catalog.GetString("Post Pictures & Messages", null), Routes.POST);
                case Routes.MESSAGES:
                    return WebFactory.MakeWebPage(MakeMessagesPrefix(arg), Vernacular.Catalog.GetString("My Messages", null), Routes.MESSAGES);
                case Routes.REWARDS:
                    return WebFactory.MakeWebPage(Routes.REWARDS, Vernacular.Catalog.GetString("Rewards & Points", null), Routes.REWARDS);
                case Routes.SHOP:
                    return WebFactory.MakeWebPage(Routes.SHOP, Vernacular.Catalog.GetString("Shop", null), Routes.SHOP);
                case Routes.PATIENT_INFO: return WebFactory.MakeExternalWebPage("http://patient.info/");
                case Routes.DASHBOARD: return MakeDashboard();
                case Routes.REGISTRATION:
                    return WebFactory.MakeWebPage(Routes.REGISTRATION, Vernacular.Catalog.GetString("Registration", null), Routes.REGISTRATION);
                case Routes.FOOD: return WebFactory.MakeWebPage(Routes.FOOD, Vernacular.Catalog.GetString("Food Diary", null), Routes.FOOD);
                case Routes.RECORD_MEAL: 
                    // The callback opens RECORD_MEAL again at top level, which gives a fresh meal
                    // entry view.
                    return new AddToFoodDiaryView(() => TopLevel(Routes.RECORD_MEAL));
                case Routes.MANUAL_DATA: return new ManualData(DashboardLink, "");
                case Routes.NETWORK: return new UploadSettings();
                case Routes.HELP: return new HelpPage();
                // The platform returns a factory, which is called at once to produce the view.
                case Routes.HEALTHKIT: return platform_.HealthKitMenuItem()();
                case Routes.BARCODE: return new BarCodePage();
                // TermsConditionsDone receives the page's result.
                case Routes.TANDC: return new Miberio.TermsConditionsPage(false, TermsConditionsDone);
                // Building this page logs the user out as a side effect before the login page is
                // returned.
                case Routes.LOGOUT: return Logout();
                case Routes.MEDICATION: return new MedicationPage(DashboardLink);
                case Routes.MEDICATION_PRESCRIPTION: return new HelloPrescription(arg);
                // Opens the same page as MEDICATION.
                case Routes.MEDICATION_LOW: return new MedicationPage(DashboardLink);
                default: return MakeDashboard();
            }
        }

        /// <summary>
        /// Accepting rebuilds the menu (now the logged-in one); refusing, or a failed sign-in,
        /// logs out.
        /// </summary>
        void TermsConditionsDone(TermsConditionsResult result)
        {
            // Both outcomes go to the LOGOUT route, whose MakePage case runs Logout and shows the
            // login page.
            if (result == TermsConditionsResult.REJECTED || result == TermsConditionsResult.AUTHERROR)
            {
                TopLevel(Routes.LOGOUT);
                return;
            }
            // The check still holds the refusal found before; the next sync asks the server again.
            CommonApp.CurrentCommonApp.getDataModel().resetTandCCheck();
            // After the reset, MakeMenu picks its menu again from the refreshed check.
            RefreshMenu();
            // A SETTINGS result opens settings after the menu has been rebuilt.
            if (result == TermsConditionsResult.SETTINGS)
                TopLevel(Routes.SETTINGS);
        }

        View MakeDashboard()
        {
            // Builds a new dashboard from the app assembly and the same definitions that fed
            // linker_.
            return new DashboardPage(assembly_, true, DashboardDefs.Dashboards, true);
        }

        public override View MakeReloginView(Action done)
        {
            return new Pages.ReloginPage(done);
        }

        public override string GetLocalRouteOverride(string route)
        {
            // Gives back every route unchanged, so no route is mapped to a local one.
            return route;
        }

        View Logout()
        {
            // The terms check is reset right after logging out, so the next login does not inherit
            // this user's terms result.
            CommonApp.CurrentCommonApp.getDataModel().Logout(true);
            CommonApp.CurrentCommonApp.getDataModel().resetTandCCheck();
            return new Pages.LoginPage();
        }

        public override bool HasEditMedicationPermission()
        {
            return true;
        }
    }
}
