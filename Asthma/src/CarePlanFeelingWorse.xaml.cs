/*
 * Builds the "feeling worse" section of an asthma care plan from the page's plan data, filling in
 * peak flow and reliever text and hiding the rows that have no data.
 */
using Xamarin.Forms;
using Vernacular;
using Xamarin.Forms.Xaml;
using System.Text;
using Newtonsoft.Json.Linq;
using Miberio;

namespace Asthma
{
    public partial class CarePlanFeelingWorse : StackLayout
    {
        public CarePlanFeelingWorse(CarePlanPage main)
        {
            // Resources are set before InitializeComponent so the XAML can resolve theme resources
            // while it loads.
            this.Resources = Theme.GetResourceDictionary();
            InitializeComponent();
            // Runs before the early returns, so the section counts as viewed even when there is no
            // plan.
            main.set_viewed_feeling_worse();
            if (main.cpo == null)
            {
                // Zero height hides the peak flow row.
                _signs.RowDefinitions[4].Height = 0;
                return;
            }
            if (main.cpo.asthma == null)
            {
                _signs.RowDefinitions[4].Height = 0;
                return;
            }
            if (main.cpo.asthma.peak_flow_thresholds != null) {
                // Uses the second threshold, so a plan whose thresholds are {300, 250} shows
                // "below 250".
                _pef_threshold.Text = Catalog.Format("My peak flow is below {0}", main.cpo.asthma.peak_flow_thresholds[1]);
            }
            else {
                _signs.RowDefinitions[4].Height = 0; // if not appropriate to show records of peak flow
            }

            // Zero puffs means no reliever dose, so the whole reliever outline is hidden.
            if (main.cpo.asthma.fw_reliever_dose_puffs!= 0){ 
                _reliever_puffs.Text = Catalog.Format("Take {0} puffs of my reliever inhaler, every 4 hours when needed", main.cpo.asthma.fw_reliever_dose_puffs);
            }
            else
                _reliever_puffs_outline.IsVisible=false; //hide any mention of relievers



        }
        public string Title
        {
            get { return Catalog.GetString("My Care Plan"); }
        }
       
    }
}
