/*
 * Builds a two-tab medication screen: Summary, which reuses one MedicationSummaryPage, and Setup,
 * whose factory creates a new MedicationSetup on each call. Both tab pages are handed this object,
 * so they can call back into it. The two public navigation methods select tab 0 and then pass
 * their argument to the shared summary page. OnMeasure passes tracker requests to the optional
 * callback given to the constructor.
 */
using Xamarin.Forms;
using System;
using Vernacular;
using System.Collections.Generic;
using View = Xamarin.Forms.View;
using SelviTro;
using System.Text;

namespace Miberio
{
    public class MedicationPage : TabLayout
    {
		/// <summary>
		/// Per instance, so each MedicationPage keeps the callback given to its own constructor,
		/// which may be null.
		/// </summary>
		Action<IList<string>, string> on_measure_;
		public string prescription_event_;
        List<TabDefinition> tabs;
        /// <summary>
        /// Kept in a field so that the Summary factory and both navigation methods use the same
        /// instance.
        /// </summary>
        MedicationSummaryPage med_summary_page;

        public MedicationPage(Action<IList<string>, string> _on_measure = null, string prescription_event = null, DateTime? target_date = null, int tab=0)
        {
            prescription_event_ = prescription_event;
            on_measure_ = _on_measure;

            // Summary Tabs
            med_summary_page = new MedicationSummaryPage(this);
            tabs = new List<TabDefinition>
            {
                new TabDefinition
                {
                    Label = Catalog.GetString("Summary"),
                    Factory = () => med_summary_page
                },
				new TabDefinition
				{
					Label = Catalog.GetString("Setup"),
					Factory = () => new MedicationSetup(this)
				}
			};

            // The tab argument indexes tabs: 0 selects Summary and 1 selects Setup.
            SetTabs(tabs, tab);
        }
        
        public void MedicationSummaryNew(Guid guid)
        {
            // Selecting index 0, the Summary tab, first means the new guid goes to the summary
            // page that tab uses.
            SetTabs(tabs, 0);
            med_summary_page.MedicationSetupConfirmationPageNew(guid);
        }

        public void MedicationSummaryDetailPageNew(PrescriptionObject po)
        {
            SetTabs(tabs, 0);
            med_summary_page.MedicationSummaryDetailNew(po);
        }

        public void OnMeasure(IList<string> trackers, string source)
        {
            // The callback is optional, so with no callback, measure requests are dropped
            // silently.
            if (on_measure_ != null)
            {
                on_measure_(trackers, source);
            }
        }

        void KickSettings()
		{
			CommonApp.CurrentCommonApp.getSynchroniser().kick(false, false, false, true, false);
		}

        public override Action HelpAction
        {
            get
            {
                // Each get builds a fresh action that pushes the help web page from right to left.
                return () =>
                {
                    CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/medication",
                            Catalog.GetString("Medication Help")), Direction.RightToLeft);
                };
            }
        }
    }
}
