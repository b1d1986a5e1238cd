/*
 * Runs a multi-step prescription setup as a sliding view. The constructor shows step zero,
 * Disclaimer leads to step one, and the PageNSetupNew methods each replace the current step with
 * the next one, sliding right to left. The step pages get this object and share its internal
 * fields, which carry the user's choices from step to step. SetupComplete then saves those choices
 * as two linked records and hands control back to the medication page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SelviTro;

namespace Miberio
{
    public class MedicationSetup : SlidingView
    {
        MedicationPage main_page_;
        DataModel model_;
        /// <summary>
        /// Read once, when the object is built, from a per-user local parameter; true means this
        /// user has already seen the disclaimer.
        /// </summary>
        bool hide_information_disclaimer;

        internal String _selected_med_type = "";
        internal String _selected_med_name = "";
        internal String _selected_med_strength = "";
        /// <summary>
        /// A value of -1 or an empty string marks a choice not yet made; ResetInputs puts these
        /// values back.
        /// </summary>
        internal int _selected_med_total_doses = -1;
        internal int _selected_med_reminder = -1;
        /// <summary>
        /// Each entry is one schedule row held as a string array; SetupComplete turns the list into
        /// a jagged array when it saves.
        /// </summary>
        internal List<String[]> _selected_med_schedule = new List<string[]>();
        internal int _low_dose_threshold = -1;

        // This stores the choice at the top level, because the inner levels might start at -1 but
        // we want the top level to remember state
        internal int _med_type_picker_choice = -1;
        // These store the choice at their respective levels
        internal int _med_name_picker_choice = -1;
        internal int _med_strength_picker_choice = -1;
        internal int _med_doses_picker_choice = -1;

        public MedicationSetup(MedicationPage main_page)
        {
            main_page_ = main_page;
            model_ = CommonApp.CurrentCommonApp.getDataModel();
            long uid = model_.PrimaryUser.UserId;
            hide_information_disclaimer = model_.GetBoolLocalParameter("seen-medication-disclaimer", false, uid);

            // Top makes step zero the first page; the returned task is passed to AsyncReport
            // rather than awaited here.
            CommonApp.CurrentCommonApp.AsyncReport(Top(new MedicationSetup0(this)));
        }

        /// <summary>
        /// Passed as the callback to GotoDisclaimer: it pops the top page directly, then slides in
        /// step one.
        /// </summary>
        public void Page1SetupNewPop()
        {
            CommonApp.CurrentCommonApp.PopDirect();
            Page1SetupNew();
        }

        public void Page1SetupNew()
        {
            CommonApp.CurrentCommonApp.AsyncReport(Replace(new MedicationSetup1(this), Direction.RightToLeft));
        }

        public void Disclaimer()
        {
            // The disclaimer shows only while this user's flag is false; the flag is stored before
            // navigating, so later MedicationSetup instances read true and go straight to step
            // one.
            if (!hide_information_disclaimer)
            {
                model_.SetBoolLocalParameter("seen-medication-disclaimer", true, model_.PrimaryUser.UserId);
                CommonApp.CurrentCommonApp.GotoDisclaimer(Page1SetupNewPop);

            }
            else
            {
                CommonApp.CurrentCommonApp.AsyncReport(Replace(new MedicationSetup1(this), Direction.RightToLeft));
            }        
        }

        public void Page2SetupNew()
        {
            CommonApp.CurrentCommonApp.AsyncReport(Replace(new MedicationSetup2(this), Direction.RightToLeft));
        }

        public void Page3SetupNew()
        {
            CommonApp.CurrentCommonApp.AsyncReport(Replace(new MedicationSetup3(this), Direction.RightToLeft));
        }

        public void Page4SetupNew()
        {
            CommonApp.CurrentCommonApp.AsyncReport(Replace(new MedicationSetup4(this), Direction.RightToLeft));
        }

        public void SetupComplete()
        {
            // Copies the list into a jagged array of the same rows; for example, two rows give a
            // String[2][] whose elements are the same inner arrays.
            String[][] schedule = new String[_selected_med_schedule.Count][];

            for (int i = 0; i < _selected_med_schedule.Count; i++)
            {
                schedule[i] = _selected_med_schedule[i];
            }

            //JSON Prescription Dictionary
            DataModel model = CommonApp.CurrentCommonApp.getDataModel();
            DateTime timestamp = DateTime.Now;
            Guid origin = Guid.NewGuid();
            // The prescription record is keyed by origin, and both records share the one timestamp
            // for both of their time values.
            model.SetData("app", origin, timestamp, timestamp, null, new Dictionary<string, object>
                {
                    { "Prescription", new Dictionary<String, Object>
                        {
                            { "type",  _selected_med_type },
                            { "name", _selected_med_name },
                            { "strength", _selected_med_strength },
                            { "notify", _selected_med_reminder },
                            { "usual_total_doses", _selected_med_total_doses }
                        }
                    }
                });

            //JSON Schedule Dictionary
            Guid id = Guid.NewGuid();
            // The schedule is saved as its own record and is linked back to the prescription
            // through relatedguid, the origin GUID as a string.
            model.SetData("app", id, timestamp, timestamp, null, new Dictionary<string, object>
                {
                    { "Prescription-Schedule", new Dictionary<String, Object>
                        {
                            { "schedule",  schedule },
                            { "enable_notifications", true }
                        }
                    }
                }, relatedguid: origin.ToString());

            // The main page is told about the "Prescription" measure first and then shows the
            // summary for the record just saved.
            main_page_.OnMeasure(new List<String>() { "Prescription" }, "");
            main_page_.MedicationSummaryNew(origin);
        }

        /// <summary>
        /// Clears every choice except the medication type and its top-level picker choice, so the
        /// type survives a reset.
        /// </summary>
        internal void ResetInputs()
        {
            _selected_med_name = "";
            _selected_med_strength = "";
            _selected_med_total_doses = -1;
            _selected_med_reminder = -1;
            _selected_med_schedule = new List<String[]>();
            _low_dose_threshold = -1;

            _med_name_picker_choice = -1;
            _med_strength_picker_choice = -1;
            _med_doses_picker_choice = -1;
        }
    }
}
