/*
 * Builds a two-tab rewards screen, a summary tab and a setup tab, each backed by a web page that
 * WebFactory builds from a stored factory delegate, and passes the list to the TabLayout base
 * through SetTabs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Miberio;
using Vernacular;
using Xamarin.Forms;

namespace Asthma
{
    public class RewardsPage : TabLayout
    {
        System.Collections.Generic.List<TabDefinition> tabs;

        public RewardsPage(IEnumerable<KeyValuePair<string, string>> carerMode, DateTime? target_date = default(DateTime?)) : base()
        {
            tabs = new List<TabDefinition>
            {
                new TabDefinition
                {
                    // The carer-mode pairs are copied into a new dictionary each time this factory
                    // runs, so a null sequence or a repeated key makes that copy throw then.
                    Label = Catalog.GetString("Summary"),
                    Factory = () => WebFactory.MakeWebPage("asthma_rewards", Catalog.GetString("Rewards"), route: "asthma/child_rewards/", tags: new Dictionary<string, string>(carerMode)),
                },
                new TabDefinition
                {
                    Label = Catalog.GetString("Setup"),
                    Factory = () => WebFactory.MakeWebPage("asthma_rewards/#/setup_0/", title: Catalog.GetString("Rewards"), route: "asthma/parent_rewards/"),
                },
            };

            SetTabs(tabs, 0);
        }

        void KickSettings()
        {
            // Asks the shared synchroniser to run with parameter upload and download both switched
            // on.
            CommonApp.CurrentCommonApp.getSynchroniser().kick(upload_parms: true, download_enabled: true);
        }
    }
}
