/*
 * Builds the daily section of an asthma care plan from the stored prescriptions and the care plan
 * object held by the parent page. The constructor scans every prescription once. It keeps the
 * newest open preventer and reliever, and it adds a bulleted row for each other medication. It
 * then fills the name, strength and reminder labels, loading label images in the background. Next
 * it fills best peak flow, triggers, pre-exercise dose and review details from main.cpo.asthma.
 * Empty sections are swapped for their "no …" prompts, and tap handlers depend on edit permission.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SelviTro;
using Miberio;

namespace Asthma
{
  public partial class CarePlanEveryDay : StackLayout
  {
    /// <summary>
    /// Created in the constructor and used only there, to list prescriptions and their batches.
    /// </summary>
    PrescriptionManager pr_manager;
    public CarePlanEveryDay (CarePlanPage main)
    {
      // Assigned before InitializeComponent so that theme resources exist when the XAML is loaded.
      Resources = Theme.GetResourceDictionary ();

      dataModel = CommonApp.CurrentCommonApp.getDataModel ();
      main.set_viewed_every_day ();
      InitializeComponent ();
      pr_manager = new PrescriptionManager ();
      List<PrescriptionObject> prescriptions = pr_manager.Prescriptions;
      PrescriptionBatchObject active_pres_preventer = new PrescriptionBatchObject ();
      // An empty object whose guid stays blank until a preventer is chosen; the check at 89 relies
      // on this to decide whether a preventer exists.
      PrescriptionObject _latest_preventer_pr = new PrescriptionObject ();
      PrescriptionBatchObject active_pres_reliever = new PrescriptionBatchObject ();
      PrescriptionObject _latest_reliever_pr = new PrescriptionObject ();

      var other_meds = new List<PrescriptionObject> ();
      var triggers = new List<string> ();

      // Sentinel start date. A batch wins only if it starts strictly after the current choice, and
      // the checks at 109 and 150 compare against this same value to see whether any batch was
      // chosen.
      active_pres_preventer.start_date = new DateTime (2000, 1, 1);
      active_pres_reliever.start_date = new DateTime (2000, 1, 1);

      foreach (PrescriptionObject po in prescriptions) {
        // Completed prescriptions are ignored entirely, so they never appear in any section.
        if (po.completed == true)
          continue;
        
        if (po.type == MedicationTypes.PREVENTER) {
          var pres_list = pr_manager.Batches (po);
          var pres_list_filtered = new List<PrescriptionBatchObject> ();
          foreach (PrescriptionBatchObject p in pres_list) {
            if (!p.completed)
              pres_list_filtered.Add (p);
          }
                                
          // Only the last open batch, in the order Batches returns them, is compared. A preventer
          // with no open batches becomes the chosen prescription whatever its dates, but
          // active_pres_preventer is left as it was.
          if (pres_list_filtered.Count > 0) {
            // Example: open batches A and B with B last; B's start date is compared against the
            // current best, and if it is later, B and this prescription replace the current pair.
            if (pres_list_filtered [pres_list_filtered.Count - 1].start_date > active_pres_preventer.start_date) {
              active_pres_preventer = pres_list_filtered [pres_list_filtered.Count - 1];
              _latest_preventer_pr = po;
            }
          } else
            _latest_preventer_pr = po;
        } else if (po.type == MedicationTypes.RELIEVER) {
          var pres_list = pr_manager.Batches (po);
          var pres_list_filtered = new List<PrescriptionBatchObject> ();
          foreach (PrescriptionBatchObject p in pres_list) {
            if (!p.completed)
              pres_list_filtered.Add (p);
          }

          if (pres_list_filtered.Count > 0) {
            if (pres_list_filtered [pres_list_filtered.Count - 1].start_date > active_pres_reliever.start_date) {
              active_pres_reliever = pres_list_filtered [pres_list_filtered.Count - 1];
              _latest_reliever_pr = po;
            }
          } else
            _latest_reliever_pr = po;
        } else {
          // Anything that is neither preventer nor reliever is counted here; the count later
          // decides whether the "no other medicines" prompt shows.
          other_meds.Add (po);

          // Each row is a fixed-width bullet label followed by "type: name".
          StackLayout _stacklayout = new StackLayout { Orientation = StackOrientation.Horizontal };
					
          Label _item = new Label { Text = "◉", TextColor = Colors.A8_CAREPLANGREEN_X, FontSize = 18 };
          _item.WidthRequest = 25;
          var _bullet = _item;

          _item = new Label { Text = po.type + ": " + po.name, TextColor = Color.Black, FontSize = 18 };
          _item.HorizontalOptions = LayoutOptions.Start;
          var _label = _item;

          _stacklayout.Children.Add (_bullet);
          _stacklayout.Children.Add (_label);

          _other_meds_outer.Children.Add (_stacklayout);
        }
      }

      if (!string.IsNullOrWhiteSpace (_latest_preventer_pr.guid)) {
        _preventer_name_lbl.Text = _latest_preventer_pr.name;
        _preventer_strength_lbl.Text = _latest_preventer_pr.strength;

        if (_latest_preventer_pr.schedule_obj != null) {
          // Each schedule entry is read positionally: index 1 is the dose count, index 2 the unit,
          // index 3 the time passed to Nice_time.
          foreach (string[] str in _latest_preventer_pr.schedule_obj.schedule) {
            string time = str [3];
            string strength = str [2];
            // Drops the final character of the unit for a single dose. Example: count "1", unit
            // "puffs", time "08:30" gives "Take 1 puff every morning\r\nat 8:30 AM".
            if (str [1] == "1") {
              strength = strength.Substring (0, strength.Length - 1); // remove s from puffs
            }
            IList<View> _reminders = _preventer_reminders.Children;
            Label _lab = new Label { Text = "Take " + str [1] + " " + strength + " " + Nice_time (time), TextColor = Color.Black, FontSize = 14 };
            _lab.HorizontalOptions = LayoutOptions.FillAndExpand;
            _lab.VerticalTextAlignment = TextAlignment.Center;
            _lab.HorizontalTextAlignment = TextAlignment.Center;
            _reminders.Add (_lab);
          }
        }
						
        // A custom image is looked up only when an open batch was selected; otherwise the
        // name-based default icon is used.
        if (active_pres_preventer.start_date != new DateTime (2000, 1, 1)) { // select image
          var img = main.data_model.GetImageByGuid (active_pres_preventer.label_image);
          if (img == null)
            _preventer_image.Source = GetDefaultPreventerIcon (_latest_preventer_pr);
          else {
            // The continuation may run off the UI thread, so the Source update is posted to the
            // main thread. IsFaulted is tested before Result because reading Result on a faulted
            // task throws. A null or failed load falls back to the default icon.
            main.data_model.GetImageFromGuid (img).ContinueWith ((Task<byte []> arg) => Device.BeginInvokeOnMainThread (() => {
              if (!arg.IsFaulted && arg.Result != null) {
                _preventer_image.Source = ImageSource.FromStream (() => new System.IO.MemoryStream (arg.Result));
                return;
              }
              _preventer_image.Source = GetDefaultPreventerIcon (_latest_preventer_pr);
              return;
            }));
          }
        } else
          _preventer_image.Source = GetDefaultPreventerIcon (_latest_preventer_pr);
      } else
        PreventerVisible (false);
						

      if (!string.IsNullOrWhiteSpace (_latest_reliever_pr.guid)) {
        _reliever_name_lbl.Text = _latest_reliever_pr.name;
        _reliever_strength_lbl.Text = _latest_reliever_pr.strength;

        if (_latest_reliever_pr.schedule_obj != null) {
          foreach (string[] str in _latest_reliever_pr.schedule_obj.schedule) {
            var time = str [3];
            var strength = str [2];
            if (str [1] == "1") {
              strength = strength.Substring (0, strength.Length - 1); // remove s from puffs
            }

            IList<View> _reminders = _reliever_reminders.Children;
            Label _lab = new Label { Text = "Take " + str [1] + " " + strength + " " + Nice_time (time), TextColor = Color.Black, FontSize = 14 };
            _lab.HorizontalOptions = LayoutOptions.FillAndExpand;
            _lab.VerticalTextAlignment = TextAlignment.Center;
            _lab.HorizontalTextAlignment = TextAlignment.Center;
            _reminders.Add (_lab);
          } 
        }
								
        // Same image selection as for the preventer, except that the fallback is always the
        // "reliever" resource.
        if (active_pres_reliever.start_date != new DateTime (2000, 1, 1)) { // select image
          var img = main.data_model.GetImageByGuid (active_pres_reliever.label_image);
          if (img == null)
            _reliever_image.Source = "reliever";
          else {
            main.data_model.GetImageFromGuid (img).ContinueWith ((Task<byte []> arg) => Device.BeginInvokeOnMainThread (() => {
              if (!arg.IsFaulted && arg.Result != null) {
                _reliever_image.Source = ImageSource.FromStream (() => new System.IO.MemoryStream (arg.Result));
                return;
              }
              _reliever_image.Source = "reliever";
              return;
            }));
          }
        } else
          _reliever_image.Source = "reliever";
      } else
        RelieverVisible (false);

      // With no care plan object, the triggers, peak flow and review sections all show their
      // prompts.
      if (main.cpo == null) {
        TriggersVisible (false);
        BesfPEFVisible (false);
        ReviewVisible (false);
      }
      else if (main.cpo.asthma != null) {
        if (main.cpo.asthma.peak_flow_thresholds != null) {
          // Only the first threshold is shown, as litres per minute; for example, a value of 450
          // displays "450 L/min".
          _pb_pef.Text = string.Format ("{0} L/min", main.cpo.asthma.peak_flow_thresholds [0].ToString ());
        }

        if (main.cpo.asthma.triggers != null) {
          foreach (string s in main.cpo.asthma.triggers) {
            // Blank triggers are skipped. Only non-blank ones are counted, so a list of only
            // blanks still hides the section at 237.
            if (!string.IsNullOrWhiteSpace (s)) {
              triggers.Add (s);
              StackLayout _stacklayout = new StackLayout { Orientation = StackOrientation.Horizontal };
										
              Label _item = new Label { Text = "◉", TextColor = Colors.A8_CAREPLANGREEN_X, FontSize = 18 };
              _item.WidthRequest = 25;
              var _bullet = _item;

              _item = new Label { Text = s, TextColor = Color.Black, FontSize = 18 };
              _item.HorizontalOptions = LayoutOptions.Start;
              var _label = _item;

              _stacklayout.Children.Add (_bullet);
              _stacklayout.Children.Add (_label);

              _triggers_outer.Children.Add (_stacklayout);
            }

          }
        }

        // A dose of zero hides the exercise sentence instead of showing "0 puffs".
        if (main.cpo.asthma.pre_sport_reliever_dose != 0) {
          _sports_lbl.Text = string.Format ("I can take {0} puffs of my reliever before exercise if needed", main.cpo.asthma.pre_sport_reliever_dose);
        } else
          _sports_lbl.IsVisible = false;

        if (main.cpo.asthma.next_review != null) {
          if (main.cpo.asthma.next_review.date_time != null && main.cpo.asthma.next_review.location != null) {
            DateTime reviewDate;
            // An unparsable date hides the review section rather than throwing.
            if (DateTime.TryParse (main.cpo.asthma.next_review.date_time, out reviewDate)) {
              // Convert.ToString of a TimeSpan gives "hh:mm:ss", so the first five characters keep
              // hours and minutes; 14:05 becomes "14:05". The date string is likewise cut to ten
              // characters of its culture-dependent form.
              var reviewTime = new TimeSpan (0, reviewDate.Hour, reviewDate.Minute, 0);
              // The stored state picks the wording. Any value other than "Future", "Not set" or
              // "Past" leaves the label text unchanged, though the location may still be appended.
              var state = CommonApp.CurrentCommonApp.getDataModel ().GetLocalParameter ("setting-careplan-date-state", "Not set");
              if (state == "Future" || state == "Not set") {
                _review_lbl.Text = string.Format ("My next asthma review: {0} at {1}", Convert.ToString (reviewDate.Date).Substring (0, 10), Convert.ToString (reviewTime).Substring (0, 5));
              } else if (state == "Past") {
                _review_lbl.Text = string.Format ("My most recent asthma review: {0} at {1}", Convert.ToString (reviewDate.Date).Substring (0, 10), Convert.ToString (reviewTime).Substring (0, 5));
              }

              // The location is appended unless it is empty or the placeholder text.
              if (main.cpo.asthma.next_review.location != "" && main.cpo.asthma.next_review.location != "Asthma review not yet set")
                _review_lbl.Text += " in " + main.cpo.asthma.next_review.location;
            } else {
              ReviewVisible (false);
            }
          }
          else {
              ReviewVisible (false);
          }
        } else {
          ReviewVisible (false);
        }
      } else {
        TriggersVisible (false);
        BesfPEFVisible (false);
        ReviewVisible (false);
      }  

      // Runs after the care plan block so an empty trigger list also hides the section when
      // main.cpo exists.
      if (triggers.Count == 0)
        this.TriggersVisible (false);

      // _pb_pef is only written at 176, so text left empty there hides the best peak flow section.
      if (string.IsNullOrEmpty (_pb_pef.Text))
        BesfPEFVisible (false);

      if (other_meds.Count == 0)
        _no_other_medicines.IsVisible = true;

      // The handler reads the variable when tapped, so it receives whichever preventer the scan
      // finally chose.
      _preventer_frame.OnClickEvent += delegate(object sender, EventArgs e) {
        var med_page = new MedicationPage ();
        med_page.MedicationSummaryDetailPageNew (_latest_preventer_pr);
      };
	
      _reliever_frame.OnClickEvent += delegate(object sender, EventArgs e) {
        var med_page = new MedicationPage ();
        med_page.MedicationSummaryDetailPageNew (_latest_reliever_pr);
      };
						
      // Users with edit permission can tap a prompt. Medication prompts open MedicationPage, and
      // care plan prompts open CarePlanSettingsPage for the same parent. The return skips the
      // read-only wording below.
      if (CommonApp.CurrentCommonApp.HasEditMedicationPermission ()) {
                
        _no_preventer.OnClickEvent += delegate(object sender, EventArgs e) {
          MedicationPage m_page = new MedicationPage ();
          CommonApp.CurrentCommonApp.PushDirect (m_page);
        };
						
        _no_reliever.OnClickEvent += delegate(object sender, EventArgs e) {
          MedicationPage m_page = new MedicationPage ();
          CommonApp.CurrentCommonApp.PushDirect (m_page);
        };
						
        _no_other_medicines.OnClickEvent += delegate(object sender, EventArgs e) {
          MedicationPage m_page = new MedicationPage ();
          CommonApp.CurrentCommonApp.PushDirect (m_page);
        };

        _no_best_pef.OnClickEvent += delegate(object sender, EventArgs e) {
          CommonApp.CurrentCommonApp.PushDirect (new CarePlanSettingsPage (main));
        };

        _no_triggers.OnClickEvent += delegate(object sender, EventArgs e) {
          CommonApp.CurrentCommonApp.PushDirect (new CarePlanSettingsPage (main));
        };

        _no_review.OnClickEvent += delegate(object sender, EventArgs e) {
          CommonApp.CurrentCommonApp.PushDirect (new CarePlanSettingsPage (main));
        };
        return;
      }

      // Without permission no tap handlers are attached; each prompt instead asks for a carer and
      // hides its icon.
      string _show_hide_text = "ask your carer to set it up";
      _no_preventer_inner_text.Text = _show_hide_text;
      _no_preventer_inner_icon.IsVisible = false;
				
      _no_reliever_inner_text.Text = _show_hide_text;
      _no_reliever_inner_icon.IsVisible = false;
				
      _no_other_medicines_inner_text.Text = _show_hide_text;
      _no_other_medicines_inner_icon.IsVisible = false;
				
      _no_best_pef_inner_text.Text = _show_hide_text;
      _no_best_pef_inner_icon.IsVisible = false;
				
      _no_triggers_inner_text.Text = _show_hide_text;
      _no_triggers_inner_icon.IsVisible = false;

      _no_review_inner_text.Text = _show_hide_text;
      _no_review_inner_icon.IsVisible = false;
    }

    /// <summary>
    /// Expects a two-digit hour, a separator and two-digit minutes. Example: "14:00" is afternoon
    /// and PM, giving "every afternoon\r\nat 2:00 PM", and "12:15" gives "every day\r\nat 12:15
    /// noon".
    /// </summary>
    private string Nice_time (string time)
    {
      // Times without a colon are treated as as-needed doses.
      if (!time.Contains (":")) {
        return "when needed";
      }
      int t = int.Parse (time.Substring (0, 2));
      String t2 = time.Substring (3, 2);
      string time_of_day = "morning";
      string am_pm = "AM";

      // Hours 0–5 and 22–23 are night, 12 is midday, 13–17 afternoon and 18–21 evening; hours 6–11
      // keep the default of morning.
      if ( t >= 0 && t < 6)
        time_of_day = "night";
      else if (t == 12) {
        am_pm = "noon";
        time_of_day = "day";
      } else if (t > 12 && t < 18)
        time_of_day = "afternoon";
      else if ( t >= 18 && t < 22)
        time_of_day = "evening";
      else if (t >= 22) 
        time_of_day = "night";

      // Only hours above 12 are shifted, so "00:30" reads "0:30 AM".
      if (t > 12) {
        am_pm = "PM";
        t = t - 12;
      }

      return "every " + time_of_day + "\r\nat " + t + ":" + t2 + " " + am_pm;
    }

    /// <summary>
    /// Maps a time to an icon name: hours 0–5 and 18 onward are "night", 12–17 "mid_day", and
    /// others "sun_rise"; times without a colon give an empty string.
    /// </summary>
    private string Get_time_of_day_icon (string _time)
    {
      if (!_time.Contains (":"))
        return "";
      int t = int.Parse (_time.Substring (0, 2));
      string time_of_day = "sun_rise";
      if (t >= 0 && t < 6 || t >= 18)
        time_of_day = "night";
      else if (t >= 12 && t < 18)
        time_of_day = "mid_day";

      return time_of_day;
    }

    /// <summary>
    /// Filled from CommonApp in the constructor. The image lookups use main.data_model instead.
    /// </summary>
    DataModel dataModel;

    /// <summary>
    /// Localised through the Vernacular catalog.
    /// </summary>
    public string Title {
      get {
        return Vernacular.Catalog.GetString ("My Care Plan");
      }
    }

    /// <summary>
    /// Each visibility helper shows either the section or its matching prompt, so the two never
    /// appear at once.
    /// </summary>
    void ReviewVisible (bool visible)
    {
      _review_outer.IsVisible = visible;
      _no_review.IsVisible = !visible;
    }

    void BesfPEFVisible (bool visible)
    {
      _best_pef_stack.IsVisible = visible;
      _no_best_pef.IsVisible = !visible;

    }

    void TriggersVisible (bool visible)
    {
      _triggers_outer.IsVisible = visible;
      _no_triggers_outer.IsVisible = !visible;
    }

    void RelieverVisible (bool visible)
    {
      _reliever_outer.IsVisible = visible;
      _no_reliever.IsVisible = !visible;
    }

    void PreventerVisible (bool visible)
    {
      _preventer_outer.IsVisible = visible;
      _no_preventer.IsVisible = !visible;
    }

    /// <summary>
    /// Compares the lower-cased prescription name against two names that have coloured icons; all
    /// other names get the plain "preventer" icon.
    /// </summary>
    ImageSource GetDefaultPreventerIcon (PrescriptionObject pr_obj)
    {
      if (pr_obj.name.ToLower () == "seretide")
        return "preventer_purple";
      if (pr_obj.name.ToLower () == "flixotide")
        return "preventer_orange";
      return "preventer";
    }
  }
}
