/*
 * A three-tab blood pressure screen, with Summary, Charts and Measure tabs, where the Measure tab
 * shows a view chosen from the device selection stored in the local parameter
 * "bloodpressure-device-selection". Every measure view gets MeasureDone and ChooseAgain as
 * callbacks. MeasureDone forwards the result to an optional external callback, raises a flag and
 * jumps to the Summary tab. The Summary factory reads that flag and then clears it, so the
 * acknowledgement appears once. HelpAction reads the same stored selection to pick a help page.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
    public class BloodPressurePage : TabLayout
    {
        /// <summary>
        /// Set only through Measure; when it is null, MeasureDone just switches tabs.
        /// </summary>
        Action<IList<string>, string> external_measure_done_;

        /// <summary>
        /// One-shot flag, raised by MeasureDone and consumed by the Summary tab factory.
        /// </summary>
        bool show_measure_ack_;

        /// <summary>
        /// initial_tab indexes the list below: 0 is Summary, 1 is Charts, 2 is Measure. The
        /// factories read fields when they run, so values set by the object initializers in Summary
        /// and Measure are seen.
        /// </summary>
        private BloodPressurePage (int initial_tab, DateTime? target_date = null)
        {
            // The Summary factory copies the flag and then resets it, so a later rebuild of that
            // tab shows no acknowledgement.
            List<TabDefinition> tabs = new List<TabDefinition> {
                new TabDefinition { Label = Vernacular.Catalog.GetString("Summary"), Factory = () => { bool show_measure_ack = show_measure_ack_; show_measure_ack_ = false; return new BloodPressureSummary(target_date, show_measure_ack); } },
                new TabDefinition { Label = Vernacular.Catalog.GetString("Charts"), Factory = () => new GraphPage(TrackerGroups.CreateTrackerListForActivity("cardiovascular"), "graph-cardio", false, true) },
                new TabDefinition { Label = Vernacular.Catalog.GetString("Measure"), Factory = () => MakeMeasure() },
            };
            SetTabs(tabs, initial_tab);
            Spacing = 0;
        }

        public static BloodPressurePage Summary(DateTime? target_date = null)
        {
            return new BloodPressurePage(0, target_date) { show_measure_ack_ = false };
        }

        public static BloodPressurePage Measure(Action<IList<string>, string> measure_done)
        {
            // Opens on index 2, the Measure tab.
            return new BloodPressurePage(2) { external_measure_done_ = measure_done, show_measure_ack_ = false };
        }

        public void MeasureDone (IList<string> trackers, string source)
        {
            if (external_measure_done_ != null)
            {
                try
                {
                    external_measure_done_(trackers, source);
                }
                catch (Exception) // External measurement is a bonus, not essential, so don't let it disrupt the stream even if there's a crash.
                {
                }
            }

            // Raised before the jump so the Summary factory can see it.
            show_measure_ack_ = true;
            JumpToPage(0);
        }

        public Action HelpAction
        {
            get
            {
                // With no stored choice the value is empty, which falls to the last branch. Only
                // "bloodpressure2" gets the second help page.
                string selectedDevice = CommonApp.CurrentCommonApp.getDataModel().GetLocalParameter("bloodpressure-device-selection", String.Empty);

                if (selectedDevice.Equals("bloodpressure1"))
                {
                    return () => CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/bp_drilldown", Vernacular.Catalog.GetString(String.Format("{0} Help", Title))), Direction.RightToLeft);
                }
                else if(selectedDevice.Equals("bloodpressure2"))
                {
                    return () => CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/bp_drilldown2", Vernacular.Catalog.GetString(String.Format("{0} Help", Title))), Direction.RightToLeft);
                }
                else
                {
                    return () => CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/bp_drilldown", Vernacular.Catalog.GetString(String.Format("{0} Help", Title))), Direction.RightToLeft);
                }
            }
        }

        View MakeMeasure ()
        {
            // An empty or unknown selection shows the picker. Picking device 1 or 2 stores it, so
            // later calls skip the picker. Manual entry stores nothing.
            string deviceIndex = CommonApp.CurrentCommonApp.getDataModel().GetLocalParameter("bloodpressure-device-selection", string.Empty);
            if (deviceIndex.Equals("bloodpressure1"))
            {
                return new BluetoothBloodPressureView(MeasureDone, ChooseAgain);
            }
            else if (deviceIndex.Equals("bloodpressure2"))
            {
                return new BluetoothBloodPressure2View(MeasureDone, ChooseAgain);
            }
            else
            {
                return new BloodPressurePickerSlide(ChooseBloodPressure1, ChooseBloodPressure2, ChooseBloodPressure3);
            }
        }

        /// <summary>
        /// Public and static so the choice can be preset from outside the page.
        /// </summary>
        public static void SetBloodPressure1()
        {
            CommonApp.CurrentCommonApp.getDataModel().SetLocalParameter("bloodpressure-device-selection", "bloodpressure1");
        }

        public static void SetBloodPressure2()
        {
            CommonApp.CurrentCommonApp.getDataModel().SetLocalParameter("bloodpressure-device-selection", "bloodpressure2");
        }
        void ChooseBloodPressure1 ()
        {
            SetBloodPressure1();
            // Stores the choice before swapping in the device view under the Measure label.
            SetContent(new BluetoothBloodPressureView(MeasureDone, ChooseAgain), Vernacular.Catalog.GetString("Measure"));
        }

        void ChooseBloodPressure2 ()
        {
            SetBloodPressure2();
            SetContent(new BluetoothBloodPressure2View(MeasureDone, ChooseAgain), Vernacular.Catalog.GetString("Measure"));
        }

        void ChooseBloodPressure3 ()
        {
            // Manual entry leaves the stored selection unchanged.
            SetContent(new Miberio.Modules.BloodPressure.BloodPressureManual(MeasureDone, ChooseAgain), Vernacular.Catalog.GetString("Measure"));
        }

        /// <summary>
        /// Shows the picker again without clearing the stored selection. MakeMeasure still returns
        /// the last stored device view until another device is picked.
        /// </summary>
        void ChooseAgain ()
        {
            SetContent(new BloodPressurePickerSlide(ChooseBloodPressure1, ChooseBloodPressure2, ChooseBloodPressure3), Vernacular.Catalog.GetString("Measure"));
        }
    }
}
