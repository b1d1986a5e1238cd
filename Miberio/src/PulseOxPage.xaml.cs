/*
 * Builds a pulse-oximetry screen with Summary, Charts and Measure tabs. The Measure tab shows the
 * view for whichever device was last picked, read from a stored local parameter, or a picker when
 * none matches. Picking a device stores the choice and swaps in that device's view. Each device
 * view gets MeasureDone and ChooseAgain. Finishing a measurement reports to an optional external
 * callback and returns to the Summary tab.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using Vernacular;

namespace Miberio
{
    public class PulseOxPage : TabLayout
    {
        /// <summary>
        /// Set only through Measure; null when the page is built directly.
        /// </summary>
        private Action<IList<String>, String> external_measure_done_;

        public PulseOxPage (int initial_tab = 0, DateTime? target_date = null) 
        {
            var tabs = new List<TabDefinition> {
                new TabDefinition 
                {
                    Label = Catalog.GetString("Summary"),
                    Factory = () => new PulseOxSummary (target_date)
                },
                new TabDefinition 
                {
                    Label = Catalog.GetString("Charts"),
                    Factory = () => 
                    { 
                        List<String> trackerlist = TrackerGroups.CreateTrackerListForActivity("oxygen");
                        return new GraphPage(trackerlist, "graph-pulseox", false, true); 
                    },
                },
                new TabDefinition 
                {
                    Label = Catalog.GetString("Measure"),
                    Factory = () => MakeMeasure()
                },
            };

            SetTabs(tabs, initial_tab);
        }

        public static PulseOxPage Measure(Action<IList<String>, String> measure_done)
        {
            // Index 2 is the Measure tab, so the page opens ready to measure.
            return new PulseOxPage(2)
            {
                external_measure_done_ = measure_done
            };
        }
        public void MeasureDone(IList<String> trackers, String source)
        {
            if (external_measure_done_ != null)
            {
                // An exception from the external callback is discarded, so the jump back to the
                // summary still happens.
                try
                {
                    external_measure_done_(trackers, source);
                }
                catch (Exception) { }
            }
            JumpToPage(0);
        }

        public Action HelpAction { get { return
            () => {
                var uri = "help/#/asthma/pulseox_drilldown";

                CommonApp.CurrentCommonApp.PushDirect(
                    WebFactory.MakeWebPage(
                        uri,
                        Catalog.GetString (string.Format ("{0} Help", Title))),
                    Direction.RightToLeft);
            };
        }}


        private View MakeMeasure()
        {           
            // Any value other than the two known device keys, including the empty default, leads
            // to the picker.
            String device = CommonApp.CurrentCommonApp.getDataModel().GetLocalParameter("pulseox-device-selection", string.Empty);

            if (device.Equals ("pulseox1")) {
                return new BluetoothPulseOx1View (MeasureDone, ChooseAgain);
            }
            else if (device.Equals ("pulseox2")) {
                return new BluetoothPulseOx2View(MeasureDone, ChooseAgain);
            }
            else 
                return new PulseOxPickerSlide (ChoosePulseOx1, ChoosePulseOx2);
        }

        static public void SetPulseOx1()
        {
            CommonApp.CurrentCommonApp.getDataModel().SetLocalParameter("pulseox-device-selection", "pulseox1");
        }

        static public void SetPulseOx2()
        {
            CommonApp.CurrentCommonApp.getDataModel().SetLocalParameter("pulseox-device-selection", "pulseox2");
        }

        void ChoosePulseOx1()
        {
            SetPulseOx1 ();
            SetContent(new BluetoothPulseOx1View(MeasureDone, ChooseAgain), Catalog.GetString("Measure"));
        }

        void ChoosePulseOx2()
        {
            SetPulseOx2 ();
            SetContent(new BluetoothPulseOx2View(MeasureDone, ChooseAgain), Catalog.GetString("Measure"));
        }

        /// <summary>
        /// Returns to the picker without clearing the stored selection, so the next build of the
        /// Measure tab still opens the old device until another is picked.
        /// </summary>
        void ChooseAgain ()
        {
            SetContent(new PulseOxPickerSlide(ChoosePulseOx1, ChoosePulseOx2), Catalog.GetString("Measure"));
        }
    }
}
