/*
 * Shows an asthma care plan as three tabs, loads the most recent stored "Care-Plan" JSON item into
 * cpo, and writes a single "Care-Plan-Reviewed" record once all three tabs have been marked
 * viewed. The constructor fetches the data model, validates the stored plan, and then registers
 * tab factories that each receive this page. Each public set_viewed method sets its flag and
 * rechecks whether the review record is due. BadgeEdit reads the completeness flag that
 * UpdateCarePlanObject clears, and the nested classes match the JSON shape.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using Xamarin.Forms;
using Miberio;
using Vernacular;
using SelviTro;

namespace Asthma
{
    public class CarePlanPage : TabLayout
    {
        public DataModel data_model;
        public CarePlanObject cpo;  // JSON object deserialized
        public string cpo_guid;

        /// <summary>
        /// These flags are never reset, so the review record is written at most once for each page
        /// instance.
        /// </summary>
        private bool viewed_every_day = false;
        private bool viewed_feeling_worse = false;
        private bool viewed_asthma_attack = false;
        private bool added_review_event = false;

        public CarePlanPage ()
        {
            data_model = CommonApp.CurrentCommonApp.getDataModel ();

            // Runs before SetTabs, so cpo and cpo_guid are already loaded when the tab factories
            // are registered.
            UpdateCarePlanObject ();

            var lst = new List<TabDefinition> ();

            lst.Add (new TabDefinition {
                Label = Catalog.GetString ("Every day care"),
                Factory = () => new CarePlanEveryDay (this)
            });
            lst.Add (new TabDefinition {
                Label = Catalog.GetString ("Feeling worse"),
                Factory = () => new CarePlanFeelingWorse (this)
            });
            lst.Add (new TabDefinition {
                Label = Catalog.GetString ("Asthma attack"),
                Factory = () => new CarePlanAsthmaAttack (this)
            });

            SetTabs (lst);

        }

        void check_add_review_event ()
        {
            // The tabs can be viewed in any order. The record is written on whichever view sets
            // the last of the three flags, and later views change nothing because
            // added_review_event is then true.
            if (!added_review_event && viewed_asthma_attack && viewed_every_day && viewed_feeling_worse) {
                var utcTime = DateTime.Now;

                var pd = CommonApp.CurrentCommonApp.getDataModel ();

                // The record goes under "app" with a fresh Guid, and the same timestamp is passed
                // for both time arguments.
                pd.SetData ("app", System.Guid.NewGuid (), utcTime, utcTime, null, new Dictionary<string, object> {
                    {"Care-Plan-Reviewed", new Dictionary<string, bool>{{"care_plan_reviewed", true }} }
                });

                added_review_event = true;
            }
        }

        public void set_viewed_every_day ()
        {
            viewed_every_day = true;
            check_add_review_event ();
        }

        public void set_viewed_feeling_worse ()
        {
            viewed_feeling_worse = true;
            check_add_review_event ();
        }

        public void set_viewed_asthma_attack ()
        {
            viewed_asthma_attack = true;
            check_add_review_event ();
        }

        public void UpdateCarePlanObject ()
        {
            var timestamp = DateTime.Today.AddDays (1); // get todays and all past items

            // first get the latest JSON item
            var cpo_j_item = data_model.GetLatestJsonItemForType ("Care-Plan", timestamp);

            // if we find an item in the past they may have edited it, even today
            if (cpo_j_item != null) {
                // cpo_guid is stored before validation, so it is set even when the plan stays
                // incomplete. Deserialization can yield null, which the first check below catches.
                cpo = JsonConvert.DeserializeObject<CarePlanObject> (cpo_j_item.Value);
                cpo_guid = cpo_j_item.Guid;
                // default to incomplete in any of these conditions
                if (cpo == null) {
                    return;
                } else if (cpo.asthma == null) {
                    return;
                } else if (cpo.asthma.peak_flow_thresholds == null) {
                    return;
                } else {
                    // no default value set
                    foreach (int thresh in cpo.asthma.peak_flow_thresholds) {
                        if (thresh == 0) {
                            return;
                        }
                    }
                }

                // Only null triggers fail this check, so an empty array is accepted.
                if (cpo.asthma.triggers == null) {
                    return;
                } else if (cpo.asthma.next_review == null) {
                    return;
                } else if (cpo.asthma.next_review.date_time == "") {
                    return;
                } else if (cpo.asthma.next_review.location == "" // no default to set
                    ) {
                    return;
                } else if (cpo.asthma.fw_reliever_dose_puffs == 0
                    ) {
                    return;
                } else if (cpo.asthma.asthma_attack_reliever_dose == 0
                    ) {
                    return;
                }

                // This line is reached only when every check above passes. If no item is found,
                // cpo keeps its previous value, which is null on first load.
                cpo.schedule_incomplete = false;

            }
        }

        /// <summary>
        /// Returns null when the user lacks edit-medication permission, so no edit action is
        /// offered.
        /// </summary>
        public Action EditAction {
            get {
                return 
                CommonApp.CurrentCommonApp.HasEditMedicationPermission()
                ? new Action(() =>
                {
                    CommonApp.CurrentCommonApp.PushDirect (new CarePlanSettingsPage (this), Direction.Up);
                })
                : null;
            }
        }

        public bool BadgeEdit {
            get {
                // True when no plan was loaded or when any validation step returned early.
                return cpo == null || cpo.schedule_incomplete
                ;
            }
        }

        public override Action HelpAction {
            get {
                return new Action (delegate {
                    // Opens the care plan help page in a web view, titled with this page's Title
                    // followed by " Help".
                    CommonApp.CurrentCommonApp.PushDirect (WebFactory.MakeWebPage ("help/#/asthma/careplan", Catalog.GetString (string.Format ("{0} Help", Title))));
                });
            }
        }

        public class CarePlanObject
        {
            public AsthmaCarePlanObject asthma;

            public List<CarePlanScheduleObject> schedule;
            /// <summary>
            /// Each new instance starts as true. Deserialization also copies a stored
            /// schedule_incomplete value from the JSON into this field by name.
            /// </summary>
            public bool schedule_incomplete = true;
        }
        public class CarePlanScheduleObject
        {
            public string action;
            public string data_type;
            public string repeat;
        }

        public class AsthmaCarePlanObject
        {
            public int asthma_attack_reliever_dose;
            /// <summary>
            /// Every entry must be non-zero for the plan to count as complete.
            /// </summary>
            public int[] peak_flow_thresholds;
            public string[] triggers;
            public int fw_reliever_dose_puffs;
            public int pre_sport_reliever_dose;
            public AsthmaReviewObject next_review;
        }
        public class AsthmaReviewObject
        {
            public string date_time;
            public string location;

        }
    }
}
