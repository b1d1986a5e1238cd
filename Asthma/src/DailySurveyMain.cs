/*
 * Builds the daily diary screen as two tabs, one for viewing recent entries and one for completing
 * the diary; each tab pairs a localized label with a page factory.
 */
using Miberio;
using Xamarin.Forms;
using System.Collections.Generic;

namespace Asthma
{
    public class DailySurveyMain : TabLayout
    {
        List<TabDefinition> tabs;
        public DailySurveyMain(int tab = 0)
        {
            this.tabs = new List<TabDefinition>
            {
                new TabDefinition()
                {
                    Label = Vernacular.Catalog.GetString("View Recent Entries"),
                    Factory = () => new QuickSurveyResultsPage()
                },
                new TabDefinition()
                {
                    Label = Vernacular.Catalog.GetString("Complete Diary"),
                    Factory = () => new QuickSurvey2Page()
                }
            };
            // The constructor's tab argument, 0 by default, is passed unchanged to SetTabs as the
            // initial tab.
            SetTabs(this.tabs, initial_tab: tab);

        }
    }
}
