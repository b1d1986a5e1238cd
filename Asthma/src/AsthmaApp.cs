/*
 * Application root for the asthma app: it builds the menus and routed pages, keeps carer mode,
 * theme and chart defaults in step with the active user, and works out subscription state from
 * stored subscription and cancellation records. The constructor restores the stored default user
 * and checks the subscription before it sets carer mode and theme, then subscribes to
 * message-center notifications. Subscription results live in shared fields (is_subscribed_,
 * status_, last source and expiry) that MakeLoginMenu, CarersChanged and the getters read.
 * DataUpdated, CarersChanged and UserChanged re-run the check when subscription data, carers or
 * the user change. MakeMenu picks the menu and MakePage maps each route string to a page.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;



using Xamarin.Forms;
using Newtonsoft.Json;

using SelviTro;
using Miberio;

namespace Asthma {

// ------------------------------------------------------------------------

public class AsthmaApp : CommonApp, IAsthmaApp, IMiberio, IMessageBadgeSubscriber, IApplicationBadgeSubscriber, IDataSubscriber, ICarerChangedSubscriber
   {
   private IAsthmaPlatform platform_;
   /// <summary>
   /// Assembly holding this class; it is handed to every DashboardPage that MakePage builds.
   /// </summary>
   private Assembly assembly_;
   /// <summary>
   /// True when the menus and dashboard are built for a carer; set by InitCarerMode and
   /// SetCarerMode.
   /// </summary>
   private bool carer_mode_;
   /// <summary>
   /// Assigned only in MakeLoginMenu on the subscribed path, so the dashboard route uses the value
   /// from the last such call and is false until then.
   /// </summary>
   private bool is_a_singleton_ = false;
   /// <summary>
   /// Built from the carer dashboard definitions; DashboardLink forwards tracker lists to it.
   /// </summary>
   private DashboardLinker linker_;
   /// <summary>
   /// Guard so SetDummy writes its entry at most once per app instance.
   /// </summary>
   private bool dummy_attack_ = false;
   private DataModel data_model;

   public static readonly string DB_PREFIX = "asthma1";
   public const string AppName = "Asthma+me";

   /// <summary>
   /// Subscription state shared by the Check* methods: is_subscribed_ drives the menu choice,
   /// status_ is returned by GetSubscriptionStatus, and the last source and expiry hold the most
   /// recent subscription found to be cancelled.
   /// </summary>
   bool is_subscribed_ = false;
   SubscriptionStatus status_ = SubscriptionStatus.Unknown;
   string last_subscription_source_ = null;
   DateTime last_subscription_expiry_ = DateTime.MinValue;

   public AsthmaApp(IAsthmaPlatform platform, string start_route = null) : base(platform, start_route)
      {
      platform_ = platform;
      assembly_ = typeof(AsthmaApp).GetTypeInfo().Assembly;
      linker_ = new DashboardLinker(DashboardDefs.CarerDashboards.Dashboards);

      // Fetched once and cached; the rest of the constructor and InitTheme, InitCarerMode and
      // InitCharts all read this instance.
      data_model = getDataModel();

      // sort out the default user
      double active_user = data_model.GetNumericLocalParameter("active-user", -1);
      // The stored parameter is numeric, so -1 means no active user was saved; otherwise the
      // double is turned back into a user id through its string form and made the default, with
      // notify set.
      if (active_user != -1)
         data_model.SetDefaultUser(Int64.Parse(active_user.ToString()), notify:true);

      CheckSubscription();

      InitCarerMode(); // has to be done after the above
      InitTheme();

      Initialise();

      // These registrations wire this instance to badge, data and carer notifications; CloseDown
      // removes them.
      MessageCenterUtils.ApplicationBadgeUpdated(this);
      MessageCenterUtils.MessageBadgeUpdated(this);
      MessageCenterUtils.DataUpdated(this);
      MessageCenterUtils.SubscribeToCarerChanges(this);
      // Runs both badge handlers once so the main page badge matches the platform state at
      // start-up instead of waiting for the first message.
      MessageBadgeChanged();
      ApplicationBadgeChanged();
      }

   /// <summary>
   /// Only defers to the base class.
   /// </summary>
   public override void Initialise()
      {
      base.Initialise();
      }

   /// <summary>
   /// Decides the primary user's subscription from the "Asthma-Subscription" records between the
   /// two dates and the "Asthma-Subscription-Cancelled" records linked to each one by guid. It
   /// resets status_, source and expiry first, then walks subscriptions from newest to oldest and
   /// stops at the first one that counts. Example: newest A has a cancellation dated yesterday and
   /// older B has none; A is recorded as last source with yesterday as expiry and the walk goes on,
   /// then B sets Active and ends it.
   /// </summary>
   void CheckPrimarySubscription(DateTime start_date, DateTime end_date, bool check_for_subscription, bool update_menu)
      {

      long user = CurrentCommonApp.getDataModel().PrimaryUser.UserId;

      List<JsonItem> sub_list = new List<JsonItem>();

      // The callback collects each matching record as a JsonItem, keeping its source so an ended
      // subscription can be reported by GetLastSubscription.
      CurrentCommonApp.getDataModel().JsonDataForTrackerWithSource("Asthma-Subscription", start_date, end_date, (st, va, id, src) => 
         sub_list.Add(new JsonItem { StartDate = st, Value = va, Guid = id, Source = src}), user);

      bool found_subscription = false;
      bool found_active_one = false;
      this.status_ = SubscriptionStatus.None;
      this.last_subscription_source_ = null;
      this.last_subscription_expiry_ = DateTime.MinValue;

      // The comparer's parameters are swapped (y, x), so comparing x to y sorts newest start date
      // first.
      sub_list.Sort((y, x) => DateTime.Compare(x.StartDate, y.StartDate));

      foreach (JsonItem subscription in sub_list)
         {
         List<JsonItem> cancelled_list = new List<JsonItem>();

         // Cancellations are looked up by the subscription's guid; Guid.Parse throws if a stored
         // guid is not in guid format.
         CurrentCommonApp.getDataModel().JsonDataForTrackerByRelatedToGuid("Asthma-Subscription-Cancelled", Guid.Parse(subscription.Guid), (st, va, id, src) =>
            cancelled_list.Add(new JsonItem { StartDate = st, Value = va, Guid = id }), user);

         // if there is no cancellation sent, then it's still good!
         if (cancelled_list.Count < 1)
            {
            this.status_ = SubscriptionStatus.Active;
            found_subscription = true;
            found_active_one = true;
            break;
            }

         bool active_subscription = false;
         DateTime now = DateTime.Now;

         // Both branches end in break, so only the first cancellation in the list is looked at.
         foreach (JsonItem cancellation in cancelled_list)
            {
            // Converted to local time so it compares correctly with DateTime.Now.
            DateTime cancel_d = TimeZoneInfo.ConvertTime(cancellation.StartDate, TimeZoneInfo.Local);
            // A cancellation dated at or before now means this subscription is over, despite the
            // flag's name; only the first ended subscription met (the newest) is kept as last
            // source and expiry.
            if (cancel_d <= now)
               {
               active_subscription = true;

               //  cancelled!!!
               if (this.last_subscription_source_ == null)
                  {
                  last_subscription_source_ = subscription.Source;
                  last_subscription_expiry_ = cancel_d;
                  }
               break;
               }

            // so, we have some kind of cancellation in the future... we should see
            // how far it is away, and if it's close, set the right subscription status

            check_for_subscription = false;

            // Example: a cancellation 3 days ahead is within now plus 7 days, so status becomes
            // Expiring; one 10 days ahead keeps it Active. Either way the subscription still
            // counts as held.
            DateTime warning_date = now.AddDays(7);
            if (cancel_d <= warning_date)
               this.status_ = SubscriptionStatus.Expiring;
            else
               this.status_ = SubscriptionStatus.Active;
            break;

            }

         // No past-dated cancellation means the subscription is still in force, so the walk stops
         // with the user subscribed.
         if (!active_subscription)
            {
            found_subscription = true;
            break;
            }
         else
            {
            // this subscription is over so see if we have an older one, or indeed
            // a later one again
            check_for_subscription = true;
            }
         }

      // Reached when no subscription lacked cancellations; if the last one examined had ended,
      // status becomes Expired.
      if (!found_active_one)
         {
         if (check_for_subscription)
            {
            this.status_ = SubscriptionStatus.Expired;

            // force us to show the subscription menu
            if (!update_menu)
               CheckNewerSubscription();
            }
         }

      // True after an uncancelled subscription or one whose first cancellation is still in the
      // future; false when none exist or all have ended.
      is_subscribed_ = found_subscription;

      if (update_menu)
         CurrentCommonApp.RefreshMenu();
      }

   /// <summary>
   /// Same decision as CheckPrimarySubscription, but built from the subscription data carried on
   /// each carer record, with epoch-second dates converted to DateTime. Carers without a
   /// subscription are skipped, and a carer subscription with no cancellations ends the loop as
   /// Active. Unlike the primary check it leaves the last source and expiry untouched.
   /// </summary>
   void CheckCarerSubscription(List<CarerItem> carers, DateTime start_date, DateTime end_date, bool check_for_subscription, bool update_menu)
      {
      List<JsonItem> sub_list = new List<JsonItem>();

      bool found_subscription = false;
      this.status_ = SubscriptionStatus.None;

      foreach (CarerItem carer in carers)
         {
         if (carer.asthmasub != null)
            {
            sub_list.Add(new JsonItem {
               StartDate = DateConverter.EpochSecondsToDateTime(carer.asthmasub.purchase_date),
               Value = carer.asthmasub.sku,
               Guid = carer.asthmasub.guid
               });

            List<JsonItem> cancelled_list = new List<JsonItem>();
            foreach (SubscriptionCancelledData cancel in carer.asthmasub.cancellations)
               cancelled_list.Add(new JsonItem {
                  StartDate = DateConverter.EpochSecondsToDateTime(cancel.cancellation_date),
                  Value = cancel.cancellation_id,
                  Guid = carer.asthmasub.guid
                  });

            // if there is no cancellation sent, then it's still good!
            if (cancelled_list.Count < 1)
               {
               this.status_ = SubscriptionStatus.Active;
               found_subscription = true;
               break;
               }

            bool active_subscription = false;
            DateTime now = DateTime.Now;

            // A past-dated cancellation breaks at once, but future ones do not, so status_ ends up
            // set by the last future cancellation in the list.
            foreach (JsonItem cancellation in cancelled_list)
               {
               DateTime cancel_d = TimeZoneInfo.ConvertTime(cancellation.StartDate, TimeZoneInfo.Local);
               if (cancel_d <= now)
                  {
                  active_subscription = true;
                  break;
                  }

               // we are subscribed already, but we need to check if the cancellation is happening very soon
               check_for_subscription = false;

               DateTime warning_date = now.AddDays(7);
               if (cancel_d <= warning_date)
                  this.status_ = SubscriptionStatus.Expiring;
               else
                  this.status_ = SubscriptionStatus.Active;
               }

            if (!active_subscription)
               found_subscription = true;
            else
               {
               // this subscription is over so see if we have an older one, or indeed
               // a later one again
               check_for_subscription = true;
               }
            }
         // Checked after each carer; an ended subscription sets Expired only when the caller will
         // not refresh the menu.
         if (check_for_subscription)
            {
            if (!update_menu)
               this.status_ = SubscriptionStatus.Expired;
            }
         }

      is_subscribed_ = found_subscription;

      if (update_menu)
         CurrentCommonApp.RefreshMenu();
      }

   /// <summary>
   /// Entry point for the subscription check; it does nothing when logged out. The end date is
   /// midnight at the start of tomorrow, so records dated any time today are included, and the
   /// start date of MinValue takes in all history. With carers present and no default user (-1),
   /// carer subscriptions are checked first and the user's own only if that finds none; otherwise
   /// only the user's own are checked.
   /// </summary>
   void CheckSubscription(bool update_menu = false)
      {
      if (!data_model.IsLoggedIn())
         return;

      bool check_for_subscription = false;

      // This value is not read again; IsSubscribed is called afresh after the carer check.
      bool m_isSubscribed = IsSubscribed();

      List<CarerItem> carers = null;

      DateTime start_date = DateTime.MinValue;
      DateTime end_date;

      end_date = DateTime.Today;
      end_date = end_date.Date.AddDays(1).Date;

      carers = CurrentCommonApp.getDataModel().GetCarers();
      long primary = CurrentCommonApp.getDataModel().GetDefaultUser();
      if (carers.Count > 0 && primary == -1)
         {
         CheckCarerSubscription(carers, start_date, end_date, check_for_subscription, update_menu);
         // CheckPrimarySubscription resets status_, so when it runs its result replaces the carer
         // result.
         if (!IsSubscribed()) // if carer not subscribed, check subscription of our own
            CheckPrimarySubscription(start_date, end_date, check_for_subscription, update_menu);
         }
      else
         {
         CheckPrimarySubscription(start_date, end_date, check_for_subscription, update_menu);
         }

      }

   public SubscriptionStatus GetSubscriptionStatus()
      {
      return status_;
      }

   public void RecheckSubscriptionStatus()
      {
      }

   // last subscription if there is one, and when it expired
   // source is null if it's still active, or not a valid sub
   public void GetLastSubscription(out string source, out DateTime expired)
      {
      source = last_subscription_source_;
      expired = last_subscription_expiry_;
      }

   /// <summary>
   /// A null set of names is treated as any data changing; otherwise only subscription or
   /// cancellation records trigger a re-check, with the menu refreshed afterwards.
   /// </summary>
   public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
      {
      if (names == null || names.Contains("Asthma-Subscription") || names.Contains("Asthma-Subscription-Cancelled"))
         {
         CheckSubscription(true);
         }
      }

   public void CloseDown()
      {
      // Undoes the message-center registrations made in the constructor.
      MessageCenterUtils.Unsubscribe(this);
      }

   public bool IsSubscribed()
      {
      return is_subscribed_;
      }

   /// <summary>
   /// A change to the app icon badge is passed on as a "MessageBadgeChanged" message.
   /// </summary>
   public void ApplicationBadgeChanged()
      {
      MessageCenterUtils.Send("MessageBadgeChanged");
      }

   public void MessageBadgeChanged()
      {
      // The main page badge mirrors the application icon badge reported by the platform.
      Log("Badging Menu: {0}", IsMessageBadged());
      SetMainPageNotificationBadge(IsMessageBadged());
      }

   // this refers to the badge that's on the application icon itself
   public override bool IsMessageBadged()
      {
      return platform_.IsApplicationBadged();
      }

   // clear the badge that's on the application icon itself
   public override void ClearMessageBadge()
      {
      // After clearing, "ApplicationBadgeChanged" is sent so subscribers update their badge
      // display.
      platform_.ClearApplicationBadge();
      MessageCenterUtils.Send("ApplicationBadgeChanged");
      }

   /// <summary>
   /// Registers each measurement, survey and medication type the app works with through
   /// MetaData.AddMetaData, one call per type.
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

      MetaData.AddMetaData(MetaData.ASTHMA_OVER12_SURVEY);
      MetaData.AddMetaData(MetaData.ASTHMA_UNDER12_SURVEY);
      MetaData.AddMetaData(MetaData.ASTHMA_QUICK_SURVEY);
      MetaData.AddMetaData(MetaData.CARE_PLAN);

      MetaData.AddMetaData(MetaData.PRESCRIPTION);
      MetaData.AddMetaData(MetaData.MED_STEROID);
      MetaData.AddMetaData(MetaData.MED_ANTIBIOTIC);
      MetaData.AddMetaData(MetaData.MED_LTRA);
      MetaData.AddMetaData(MetaData.MED_DECONGESTANT);
      MetaData.AddMetaData(MetaData.MED_ANTIHISTAMINE);
      MetaData.AddMetaData(MetaData.MED_BRONCHODILATOR);
      MetaData.AddMetaData(MetaData.MED_OTHER);
      }

   public override void GotoUploadStatus()
      {
      // Upload status is shown through the "network" route, which MakePage maps to UploadSettings.
      TopLevel("network");
      }

   public override void GotoDisclaimer(Action complete_action)
      {
      // The disclaimer page receives the caller's completion action and is pushed forward onto the
      // navigation stack.
      Push(new Daldebex.A8_Disclaimer(complete_action), Direction.Forward);
      }

   /// <summary>
   /// Seeds default graph settings for the current user when none are stored: "graphs-main" gets
   /// metric, coloured, standard options and "graph-main" gets a starting list of trackers.
   /// Existing settings are left as they are.
   /// </summary>
   private void InitCharts()
      {
      // in an effort to keep all resources together (but this should be avoided)
      // ensure that the tops graphs are in place so that the specific guys
      // can be defaulted properly

      try
         {
         if (data_model.GetObjectLocalParameter<GraphSettings>("graphs-main") == null)
            {
            var graph_settings = new GraphSettings(null)
               {
               IsMetric = true,
               IsColored = true,
               IsStandard = true
               };

            data_model.SetObjectLocalParameter<GraphSettings>("graphs-main", graph_settings);
            }

         // Without a stored date of birth the default is 30 years ago, which gives the over-12
         // survey.
         DateTime dt = CurrentCommonApp.getDataModel().GetDateParameter("user-dateofbirth", DateTime.Now.AddYears(-30));

         DateTime now = DateTime.Now.ToLocalTime();
         DateTime t = dt.ToLocalTime();
         // Age in years as days divided by 365; for example a birth date 3652 days ago gives about
         // 10.0, so the under-12 survey is chosen.
         double years = (now - t).TotalDays / 365.0;

         if (data_model.GetObjectLocalParameter<GraphSettings>("graph-main") == null)
            {
            var trackerhs = new List<string>();
            trackerhs.Add("InhalerPreventer");
            trackerhs.Add("InhalerReliever");
            trackerhs.Add("PercentPEF");
            trackerhs.Add("PercentFEV");
            if (years < 12)
               trackerhs.Add("Asthma-Under12-Survey");
            else
               trackerhs.Add("Asthma-Over12-Survey");
            trackerhs.Add("Steps");
            trackerhs.Add("Weight");

            data_model.SetObjectLocalParameter<GraphSettings>("graph-main", new GraphSettings(trackerhs));
            }
         }
      catch
         {
         // this was all added on NOV-18-15 and people can come back to 2014
         // and find settings in unexpected states
         }
      }

   /// <summary>
   /// Carer mode is false only when the user has carers and no carees; having carees, or having
   /// neither, turns it on.
   /// </summary>
   public void InitCarerMode()
      {
      // decide upfront if we're in carer mode or not
      DataModel data = data_model;
      bool has_caree = data.GetCarees().Count > 0;
      bool has_carer = data.GetCarers().Count > 0;

      if (has_carer && has_caree)
         carer_mode_ = true;
      else if (has_carer)
         carer_mode_ = false;
      else if (has_caree)
         carer_mode_ = true;
      else if (!has_carer && !has_caree)
         carer_mode_ = true;
      else
         carer_mode_ = false;
      }

   /// <summary>
   /// Re-derives theme, carer mode, chart defaults and subscription state for the new user before
   /// the base class handles the change.
   /// </summary>
   public override void UserChanged()
      {
      InitTheme();

      InitCarerMode();

      InitCharts();

      CheckSubscription();

      // placement is interesting here, as we need to ensure that the database
      // is already set up, so we need to call our parent's method first 
      base.UserChanged();
      }

   /// <summary>
   /// Maps the stored theme name to a palette, with the first theme as default; an unrecognised
   /// name leaves the current theme in place. "ThemeChanged" is sent in every case.
   /// </summary>
   public void InitTheme()
      {
     // this does indeed require the data model to be set correctly
     switch (data_model.GetParameter("user-asthma-theme", "asthma_theme_0"))
        {
        case "asthma_theme_0":
           Theme.SetTheme(AsthmaColors.A8Theme);
           break;
        case "asthma_theme_1":
           Theme.SetTheme(AsthmaColors.AutumnGold);
           break;
        case "asthma_theme_2":
           Theme.SetTheme(AsthmaColors.IceBlue);
           break;
        case "asthma_theme_3":
           Theme.SetTheme(AsthmaColors.Cucumber);
           break;
        case "asthma_theme_4":
           Theme.SetTheme(AsthmaColors.SpicyHot);
           break;
        case "asthma_theme_5":
           Theme.SetTheme(AsthmaColors.Festive);
           break;
        case "asthma_theme_6":
           Theme.SetTheme(AsthmaColors.Bulldog);
           break;
        }

      MessageCenterUtils.Send("ThemeChanged");
      }

   /// <summary>
   /// Writes one "Asthma-Attack" entry with an empty value dictionary, dated seven days before
   /// today, under source "app". The guard flag is set only once the write has happened, so a call
   /// while logged out can be repeated later.
   /// </summary>
   public void SetDummy()
      {
      if (dummy_attack_ == true)
         return;

      if (data_model.IsLoggedIn())
         {
         DateTime dt = DateTime.Today;
         dt = dt.AddDays(-7);
         data_model.SetData("app",
               Guid.NewGuid(), dt, dt, null, new Dictionary<string, object> { { "Asthma-Attack", new Dictionary<string, string>() } }, true
               );

         dummy_attack_ = true;
         }
      }

   /// <summary>
   /// Always false in this app.
   /// </summary>
   public override bool AllowBodyAnalysisforU16()
      {
      return false;
      }

   /// <summary>
   /// The four survey and care-plan trackers get their own pages; any other tracker uses the base
   /// class page.
   /// </summary>
   public override View GetPageForMeasure(MetaData tname)
      {
      switch (tname.Tracker)
         {
         case "Asthma-Over12-Survey":
            return new Plus12SurveyPage();

         case "Asthma-Under12-Survey":
            return new U12SurveyPage();

         case "Asthma-Quick-Survey":
            return new QuickSurvey2Page();

         case "Care-Plan":
            return new CarePlanPage();

         default:
            return base.GetPageForMeasure(tname);
         }
      }

   /// <summary>
   /// The menu is rebuilt only when the mode actually changes, but it is closed in every case.
   /// </summary>
   public void SetCarerMode(bool carer)
      {
      if (carer_mode_ != carer)
         {
         carer_mode_ = carer;
         var st = MakeLoginMenu();
         SetMenu(st.Item1, st.Item2);
         }
      CloseMenu();
      }

   public bool GetCarerMode()
      {
      return carer_mode_;
      }

   /// <summary>
   /// Used only for a logged-in user with valid terms and conditions. Without a subscription the
   /// subscription menu is returned. Otherwise a carer with carees, or one not flagged as a
   /// singleton, gets the caree chooser, while patients and singleton carers with no carees go to a
   /// dashboard. The second tuple item is the starting route.
   /// </summary>
   public Tuple<Page, string> MakeLoginMenu()
      {
      if (IsSubscribed())
         {
         is_a_singleton_ = data_model.GetBoolParameter("user-asthma-singleton");
         if (carer_mode_)
            {
            // these states are entered when we are a carer and the selected account is allowed to be managed
            if (data_model.GetCarees().Count > 0 || !is_a_singleton_)
               return Tuple.Create(new Menu_Carer("caree-choice") as Page, "caree-choice");

            // the only other option is that we are looking at our own data, having accounts though
            return Tuple.Create(new Menu_Carer("dashboard") as Page, "dashboard");
            }

         // not in carer mode, so show the patient dashboard
         return Tuple.Create(new Menu_Patient("dashboard") as Page, "dashboard");
         }

      return Tuple.Create(new Menu_Unsubscribed() as Page, "subscription");
      }

   /// <summary>
   /// Logged-out users get the login menu; logged-in users must have valid terms and conditions
   /// before MakeLoginMenu is used.
   /// </summary>
   public override Tuple<Page, string> MakeMenu(bool logged_in)
      {
      if (logged_in)
         {
         if (CurrentCommonApp.getDataModel().IsTandCValid() == true)
            return MakeLoginMenu();

         return Tuple.Create(new Menu_TermsConditions("tandc") as Page, "tandc");
         }

      return Tuple.Create(new Menu_LoggedOut("login") as Page, "login");
      }

      #region routing

	/// <summary>
	/// Passed as a callback to the medication, upload and manual data pages so trackers they touch
	/// gain dashboard widgets for the given source.
	/// </summary>
	void DashboardLink(IList<string> trackers, string source)
         {
         // link the contents of source to the dashboard (if it's not already)
         linker_.EnsureWidgetsFor(trackers, source);
         }

      /// <summary>
      /// Decides whether the "groups" route may be shown. With carers the stored access flag
      /// decides; with carees it is granted; with neither it is granted if the flag is set or the
      /// user is 18 or older.
      /// </summary>
      public bool CanAccessGroups()
         {
         bool can_access = data_model.GetBoolParameter("user-groups-access");
         bool is_carer = CurrentApp.GetCarerMode();
         bool has_carers = data_model.GetCarers().Count > 0;
         bool has_carees = data_model.GetCarees().Count > 0;
         bool singleton = data_model.GetBoolParameter("user-asthma-singleton");

         // With no stored date of birth, now is used as the default.
         int age = data_model.GetDateParameter("user-dateofbirth", DateTime.Now).AsAge();

         // we have carers: so we're on the patient dash, thus no groups
         // show it if it's explicitly set in the database
         if (has_carers)
            return can_access;

         // we have carees so we've got lots of options here
         if (has_carees)
            {
            // if we're wearing our patient regalia
            if (is_carer && has_carers)
               return can_access;

            return true;
            }

         // no carers, no carees
         // if the database is set to explicitly show these, show it
         if (can_access)
            return true;

         // or if I'm 18+ you know I no longer need a carer to protect me
         if (age >= 18)
            return true;

         return false;
         }

     /// <summary>
     /// Only the "groups" route is validated; when access is refused the user goes to the
     /// dashboard.
     /// </summary>
     public override string GetLocalRouteOverride(string route)
         {
         // this one's subject to validation!
         if (route == "groups" && !CanAccessGroups())
            return "dashboard";

         return route;
         }

	/// <summary>
	/// Builds the view for a route, using arg where the route needs it (prescription, measurement,
	/// lesson). Unknown routes return null.
	/// </summary>
	public override View MakePage(string route, string arg)
		{
		Dictionary<string,string> tags = new Dictionary<string, string>();
		// bool.ToString gives "True" or "False"; the tag is passed to both rewards pages.
		tags ["carer_mode"] = carer_mode_.ToString();

		switch (route)
			{
            case "dashboard":
               {
               // Singletons get the patient dashboards in state mode; other patients get them
               // without it; carers get the carer dashboards in state mode.
               if (is_a_singleton_)
					      return new DashboardPage(assembly_, true, DashboardDefs.PatientDashboards, is_a_singleton_);

				   if (!carer_mode_)
					   return new DashboardPage(assembly_, false, DashboardDefs.PatientDashboards, is_a_singleton_);

				   // with this option the number represents the number of carees, not the number of carer notifications
				   // thus we don't pass it in and need it to be working with states as the caree's dashboard structures
				   // are somewhat different to the carer's
				   return new DashboardPage(assembly_, true, DashboardDefs.CarerDashboards, true);
               }

            case "login":
               return new LoginPage();

            case "network":
               return new UploadSettings();

			case "rewards":
				return WebFactory.MakeWebPage(
					"asthma_rewards",
					Vernacular.Catalog.GetString("Rewards"),
					"asthma/child_rewards/",
					tags
					);

			case "rewards-carer":
	            return new RewardsPage(tags);

            case "messages":
               return WebFactory.MakeWebPage(
                  "messages",
                  Vernacular.Catalog.GetString("My Messages"),
                  "messages"
                  );

			case "learn":
				return WebFactory.MakeWebPage(
					"edu",
					Vernacular.Catalog.GetString("Learn"),
					"asthma/learn/",
					new Dictionary<string,string>() {
						{
							"subs",
							"Asthma-Subscription"
						}
					}
					);

			case "register":
				return WebFactory.MakeWebPage(
						"asthma_registration",
						Vernacular.Catalog.GetString("Register"),
						"asthma/registration/"
						);

            case "puffclicker":
               return new PuffClickerPage();

            case "survey":
               // The "survey" route always opens the under-12 survey; the over-12 one is at
               // "surveyplus12".
               return new U12SurveyPage();

            case "quicksurvey":
               return new QuickSurvey2Page();

            case "medication":
               return new MedicationPage(DashboardLink);

            case "medication_prescription":
               return new HelloPrescription(arg);

            case "medication_low":
               return new MedicationPage();

            case "graphs":
               return new GraphPage(
                  CurrentCommonApp.getDataModel().AllMetadataTypes(),
                  "graph-main"
                  );

            case "groups":
               return new GroupPage();

			case "adventures":
				return WebFactory.MakeWebPage(
					"adventures",
					Vernacular.Catalog.GetString("My Adventures"),
					"adventures"
					);

			case "post":
				return WebFactory.MakeWebPage(
					"post",
					Vernacular.Catalog.GetString("Post Pictures & Messages"),
					"post"
					);

			case "shop":
				return WebFactory.MakeWebPage(
					"shop_themed",
					Vernacular.Catalog.GetString("Shop"),
					"asthma/shop/"
					);

			case "food":
				return WebFactory.MakeWebPage(
					"food",
					Vernacular.Catalog.GetString("Food Diary"),
					"food"
					);

            case "careplan":
               return new CarePlanPage();

            case "clinicreport":
               return new ReportsPage(null);

            case "surveyplus12":
               return new Plus12SurveyPage();

			case "upload":
				return new AsthmaUploadDevices(DashboardLink);

			case "manual-data":
               return new ManualData(DashboardLink, "");

            case "childs-settings":
               return new ChildSettings();

            case "caree-settings-direct":
					return new CarerSettings();

            case "settings":
               return new CarerSettingsPage();

            case "carer-settings":
               return new CarerSettingsPage();

            case "caree-choice":
               return new CareeChoice();

            case "manage-family":
               return WebFactory.MakeWebPage(
                  "asthma_registration/#/reg_0d",
                  Vernacular.Catalog.GetString("Manage Family"),
                  "manage_family/");

            case "measurement":
               // The argument names the measurement; the lookup is left to GetPageForMeasureRoute.
               return GetPageForMeasureRoute(arg);

            case "help":
               return new HelpPage();

            case "bar-code":
               return new BarCodePage();

            case "style-check":
               return new StyleCheck();

            case "lesson":
               // The lesson id from arg is placed in the web page's path.
               return WebFactory.MakeWebPage(
                  string.Format("edu/#/lessons/{0}", arg),
                  Vernacular.Catalog.GetString("Learn"),
                  "asthma/learn/"
                  );

            case "subscription":
               return new Subscribe();

            case "tandc":
               return new TermsConditionsPage();

            case "logout":
               // This route has side effects: it logs the user out before returning the login
               // page.
               return Logout();

            case "learnmore":
               {
               return WebFactory.MakeWebPage(
                  "help/#/asthma/reports/",
                  Vernacular.Catalog.GetString("Reports Help"));
               }

            default:
               return null;
			}
		}

      /// <summary>
      /// Clears the sync token, reporting the result asynchronously, then logs out of the data
      /// model and resets the terms-and-conditions check before showing the login page.
      /// </summary>
      private View Logout()
         {
         CurrentCommonApp.AsyncReport(CurrentCommonApp.getSynchroniser().clear_token());
               
         CurrentCommonApp.getDataModel().Logout(true);
         CurrentCommonApp.getDataModel().resetTandCCheck();
         return new LoginPage();
         }
      #endregion

      public override View MakeReloginView(Action done)
         {
         return new ReloginPage(done);
         }

   /// <summary>
   /// Editing is allowed in carer mode, or when the "user-asthma-edit-careplan" flag is set.
   /// </summary>
   public override bool HasEditMedicationPermission()
      {
      DataModel data = CurrentCommonApp.getDataModel();
      bool childsettings = data.GetBoolParameter("user-asthma-edit-careplan");
      bool iscarer = CurrentApp.GetCarerMode();
      bool hascarers = data.GetCarers().Count > 0;

      return iscarer || childsettings;
      }

   /// <summary>
   /// Re-checks the subscription after a carer change only when logged in, with no default user and
   /// no Active or Expiring status.
   /// </summary>
   public void CarersChanged()
      {
      // if we are logged in and there is a default user, then get out
      if (!data_model.IsLoggedIn())
         return;

      if (CurrentCommonApp.getDataModel().GetDefaultUser() != -1)
         return;

      // if we are in an ok status, then also get out
      if (this.status_ == SubscriptionStatus.Active || this.status_ == SubscriptionStatus.Expiring)
         return;

      // so check our subscription again
      CheckSubscription();

      // now check the status
      if (this.status_ == SubscriptionStatus.Active || this.status_ == SubscriptionStatus.Expiring)
         CurrentCommonApp.RefreshMenu();
      }

   /// <summary>
   /// Casting Application.Current throws InvalidCastException if the running application is not an
   /// AsthmaApp.
   /// </summary>
   public static IAsthmaApp CurrentApp => (AsthmaApp)Xamarin.Forms.Application.Current;
   }

}
