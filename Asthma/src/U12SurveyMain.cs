/*
 * Builds the U12 survey screen as two tabs, a recent-results summary and the survey form, each
 * given as a localized label and a page factory.
 */
using Miberio;
using Xamarin.Forms;
using Xamarin;
using System.Collections.Generic;

namespace Asthma
{
    public class U12SurveyMain : TabLayout
    {
        List<TabDefinition> tabs;
        public U12SurveyMain(int tab = 0)
        {
            this.tabs = new List<TabDefinition>
            {
                new TabDefinition()
                {
                    Label = Vernacular.Catalog.GetString("View Recent Results"),
                    Factory = () => new U12SurveySummary()
                },
                new TabDefinition()
                {
                    Label = Vernacular.Catalog.GetString("Take Survey"),
                    Factory = () => new U12SurveyPage()
                }
            };
            // The constructor's tab argument, 0 by default, is passed unchanged to SetTabs as the
            // initial tab.
            SetTabs(this.tabs, initial_tab: tab);

        }
    }
}
