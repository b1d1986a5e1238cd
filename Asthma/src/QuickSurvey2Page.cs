/*
 * Runs a quick asthma survey as a sliding view. The constructor settles my_child_mode and shows
 * the main step; CompleteMainSurvey then shows a contact step if the contact flag is set, or else
 * a completion step. Each recording helper writes one "app" record through the shared data model,
 * keyed by a new Guid and using the given time as both start and end. Survey preferences are
 * stored as a single object under "user-asthma-survey-prefs".
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;

using Miberio;


namespace Asthma
{
    public class QuickSurvey2Page : SlidingView
    {
        DataModel data_model;

        /// <summary>
        /// Starts true; the constructor clears it when the singleton parameter is set, or when the
        /// user has carees but carer mode is off.
        /// </summary>
        public bool my_child_mode = true;

        public bool contact;		// NOTE: Flag to add in the contact survey
        public bool cough;
        public bool asthma_attack;

        QuickSurvey2Main main;


        public QuickSurvey2Page ()
        {
            data_model = CommonApp.CurrentCommonApp.getDataModel();

            // NOTE: Here we determine whether we are doing this as a child or parent mode
            //
            bool carermode = AsthmaApp.CurrentApp.GetCarerMode();
            int num_carers = data_model.GetCarers().Count;
            // True when the data model lists at least one caree.
            bool is_carer = data_model.GetCarees().Count > 0;

            if (data_model.GetBoolParameter("user-asthma-singleton" ) )
            {
                this.my_child_mode = false;		// NOTE: These users have the name  current user values in all inputs already
            }

            if ( is_carer && !(carermode) )
            {
                this.my_child_mode = false;
            }

            // my_child_mode is settled before the main step is built with a reference to this
            // page.
            this.main = new QuickSurvey2Main(this);

            CommonApp.CurrentCommonApp.AsyncReport(this.Top(this.main));
        }

        public void CompleteMainSurvey ( )
        {
            // contact is read here and nowhere else in this class.
            if ( this.contact )
            {
                // NOTE: We have saved the information above and now we go to the contact survey
                //
                CommonApp.CurrentCommonApp.AsyncReport(this.Top(new QuickSurvey2Contact(this)));

                // Clearing the flag means a repeated call goes to the completion step rather than
                // showing the contact step a second time.
                this.contact = false;
            }
            else
            {
                // NOTE: No follow up surveys, so we are finished
                //
                CommonApp.CurrentCommonApp.AsyncReport(this.Top(new QuickSurvey2Complete(this)));
            }
        }

        /// <summary>
        /// Both skip flags default to false, so a new preferences object skips nothing.
        /// </summary>
        public class UserAsthmaSurveyPreferences
        {
            public bool SkipEpiPen { get; set; }
            public bool SkipPhysio { get; set; }

            public UserAsthmaSurveyPreferences ()
            {
                this.SkipEpiPen = this.SkipPhysio = false;
            }
        }

        public UserAsthmaSurveyPreferences GetSurveyPreferences ()
        {
            UserAsthmaSurveyPreferences pref = data_model.GetObjectParameter<UserAsthmaSurveyPreferences>("user-asthma-survey-prefs" );

            // When nothing is stored, defaults are returned, so callers never receive null; these
            // defaults are not saved until SetSurveyPreferences is called.
            if ( pref == null )
            {
                pref = new UserAsthmaSurveyPreferences();
            }

            return pref;
        }

        public void SetSurveyPreferences ( UserAsthmaSurveyPreferences prefs )
        {
            data_model.SetObjectParameter<UserAsthmaSurveyPreferences> ( "user-asthma-survey-prefs", prefs );
        }

        public void StartedAntibiotics (DateTime t)
        {
            // No drug name is collected, so the record holds a one-element array containing
            // "Unknown"; StartedSteroids does the same.
            string[] antibiotics = {"Unknown"};

            data_model.SetData ( "app", Guid.NewGuid(), t, t, null, new Dictionary<string, object>() { 
                { "Antibiotic", antibiotics }
            } );
        }

        public void StartedSteroids (DateTime t)
        {
            string[] steroids = { "Unknown" };

            data_model.SetData("app", Guid.NewGuid(), t, t, null, new Dictionary<string, object>() { 
                { "Steroid", steroids }
            } );
        }

        public void UsedEpiPen (DateTime t, bool answer)
        {
            data_model.SetData("app", Guid.NewGuid(), t, t, null, new Dictionary<string, object>() { 
                { "Epipen", new Dictionary<string, bool>() { {"used_epipen", answer} }
                }
            } );
        }

        public void CompletedPhysio (DateTime t, bool answer)
        {
            data_model.SetData ( "app", Guid.NewGuid(), t, t, null, new Dictionary<string, object>() {
                { "Asthma-Physio", new Dictionary<string, bool> () { {"done_physio", answer} }
                }
            } );
        }

        public void HasWheeze ( DateTime t )
        {
            data_model.SetData ( "app", Guid.NewGuid(), t, t, null, new Dictionary<string, object>() {
                { "Asthma-Wheeze", 1 }
            } );
        }

        public void HasCough (DateTime t)
        {
            // Only the presence of a cough is recorded; the dry and wet sub-flags are always
            // stored as false.
            data_model.SetData ( "app", Guid.NewGuid(), t, t, null, new Dictionary<string, object>() {
                { "Asthma-Cough", new Dictionary<string, bool>() { {"asthma-cough-dry", false}, {"asthma-cough-wet", false} }
                }
            } ); 
        }

        public void HasAsthmaAttack (DateTime t)
        {
            // Only the occurrence of an attack is recorded; hospitalised, trigger and
            // break-routine are always stored as 0.
            data_model.SetData ( "app", Guid.NewGuid(), t, t, null, new Dictionary<string, object>() {
                { "Asthma-Attack", new Dictionary<string, int> () { {"hospitalised", 0}, {"trigger", 0}, {"break-routine", 0} }
                }
            } );
        }

        public void MissedSchool (DateTime t, bool answer)
        {
            data_model.SetData("app", Guid.NewGuid(), t, t, null, new Dictionary<string, object>() {
                { "Missed-School-Work", new Dictionary<string, bool>() { {"missed_school_work", answer} }
                }
            } );
        }

        public void AddMedicalContact ( DateTime t, int contact_type, string contact_string )
        {
            // contact_type 0 gives "Resp-Contact", and any other value, for example 2, gives
            // "Other-Contact"; contact_string is stored as a one-element array under that key.
            string value_string = "Resp-Contact";

            if ( contact_type != 0 )
            {
                value_string = "Other-Contact";
            }

            data_model.SetData("app", Guid.NewGuid(), t, t, null, new Dictionary<string, object>() {
                { value_string, new String[]{ contact_string } }
                }
            );
        }

        public Action EditAction
        {
            get
            {
                // Each read of this property returns a new delegate that pushes the settings step,
                // sliding in from the left.
                return () =>
                {
                    CommonApp.CurrentCommonApp.PushDirect(new QuickSurvey2Settings(this), Direction.Left);

                };
            }
        }

        public override Action HelpAction
        {
            get
            {
                return () =>
                {
                    // The title is formatted before the catalog lookup, so a Title of "Daily"
                    // looks up "Daily Help" as the key; the help page is pushed with no slide
                    // direction.
                    CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/dailysurvey/", Vernacular.Catalog.GetString(String.Format
                        ("{0} Help", this.Title)), null, null, null, null), Direction.None); 
                };
            }
        }
    }

}
