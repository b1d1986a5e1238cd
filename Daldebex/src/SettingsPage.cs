/*
 * Shows a two-tab settings screen. Each tab is built by its factory delegate. The first tab holds
 * general settings. The second tab shows tracker instructions the first time the primary user
 * opens it. Afterwards it shows a web page whose callback asks the synchroniser to download
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using Miberio;
using SelviTro;
using Daldebex.Pages;

namespace Daldebex
{
    public class SettingsPage : TabLayout
    {
        public SettingsPage(DateTime? target_date = null)
            : base()
        {
            // Tab order matters, because SetupTracker selects index 1, the Custom Trackers tab.
            tabs = new List<TabDefinition>()
            {
                new TabDefinition()
                {
                    Label = Vernacular.Catalog.GetString("Settings"),
                    Factory = () => { return new Settings(); },
                },
                new TabDefinition()
                {
                    Label = Vernacular.Catalog.GetString("Custom Trackers"),
                    Factory = delegate
                    {
                        // The flag is stored per primary user, so each user sees the instructions
                        // once before getting the web page.
                        if (model_.GetBoolLocalParameter("hide-custom-trackers-info", false, model_.PrimaryUser.UserId))
                        {
                            return WebFactory.MakeWebPage("custom", Vernacular.Catalog.GetString("My Custom Trackers"), "custom", null, KickSettings);
                        }
                        else
                        {
                            // The flag is set before the instructions are returned, so any later
                            // build of this tab for the same user takes the web-page branch.
                            model_.SetBoolLocalParameter("hide-custom-trackers-info", true, model_.PrimaryUser.UserId);
                            return new CustomTrackersInstructionView(SetupTracker);
                        }
                    },
                },
            };
            
            SetTabs(tabs, 0);
        }
        
        /// <summary>
        /// Reapplies the tab list with index 1 selected. The instruction view receives this as its
        /// callback.
        /// </summary>
        public Action SetupTracker { get { return () => { SetTabs(tabs, 1); }; } }
        
        private void KickSettings()
        {
            // Asks for a pass that downloads the changed settings, without forcing uploads.
            CommonApp.CurrentCommonApp.getSynchroniser().kick(download_enabled: true);
        }
        
        private List<TabDefinition> tabs;
        /// <summary>
        /// Field initializers run before the constructor body, so model_ is already set whenever
        /// the factories run.
        /// </summary>
        private DataModel model_ = CommonApp.CurrentCommonApp.getDataModel();
    }
}
