/*
 * Builds a reports screen with two tabs, Summary and Schedule, each backed by a web page, and
 * supplies a help action that opens the reports help page.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Xamarin.Forms;
using Miberio;
using Vernacular;

namespace Asthma
{
    public class ReportsPage : TabLayout
    {
        List<TabDefinition> tabs;

        public ReportsPage(string prescription_event = null, DateTime? target_date = null, int tab = 0)
        {
            // Each Factory is a lambda, so no web page is built here; a tab's page is only created
            // when its delegate is invoked.
            tabs = new List<TabDefinition>()
            {
                new TabDefinition { Label = Catalog.GetString("Summary"), Factory = () => WebFactory.MakeWebPage("report", Catalog.GetString("Reports"), "asthma/reports") },
                new TabDefinition { Label = Catalog.GetString("Schedule"), Factory = () => WebFactory.MakeWebPage("report/#/schedule", Catalog.GetString("Reports"), "asthma/reports/schedule") }
            };

            SetTabs(tabs, tab);
        }

        void KickSettings()
        {
            CommonApp.CurrentCommonApp.getSynchroniser().kick(false, false, false, true, false);
        }

        /// <summary>
        /// Each read of HelpAction returns a new delegate; the help page is only built and pushed
        /// when that delegate runs.
        /// </summary>
        public override System.Action HelpAction { get { return delegate
                    {
                        CommonApp.CurrentCommonApp.PushDirect(
                            WebFactory.MakeWebPage("help/#/asthma/reports", Catalog.GetString("Reports Help")), default(Direction));
            };
        } }
    }
}
