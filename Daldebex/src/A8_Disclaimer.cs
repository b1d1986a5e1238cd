/*
 * Builds a scrollable disclaimer page whose labels and continue button come from the XAML loaded
 * by InitializeComponent. The constructor fills each label with fixed text, most of it built
 * around one product name. A click on the continue button hands control back to the caller through
 * the supplied action.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular;
using Vernacular.Xaml;
using Miberio;

namespace Daldebex
{
    public partial class A8_Disclaimer : ScrollView
    {
        public A8_Disclaimer(Action complete_action)
        {
            // The theme dictionary is assigned before InitializeComponent so resource lookups made
            // while the XAML loads can find its entries.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            // The action runs again on every click, since the handler is never removed.
            _continue.Clicked += (sender, e) =>
            {
                complete_action();
            };

            // Each String.Format below puts this name into its {0} placeholder.
            const string app_name = "Miberio⁴ Health+Wellness";

            intended_use.Text = String.Format ("{0} is an application for mobile devices intended for use in the home to assist people to receive and review information from connected medical and non-medical devices, track medication use, for effective health self-management. The user also can share the data via sharing functions.", app_name);
            intended_use2.Text = String.Format ("{0} is intended for use with adult and paediatric patients over five years of age.", app_name);
            health_and_safety_1.Text = String.Format ("{0} is not intended to monitor vital physiological parameters where variation could result in immediate danger.", app_name);
            label_1.Text = "Long-term health conditions (LTHC) can be life-threatening. Always take medication as prescribed. If you experience any LTHC-related symptoms, refer to your Care Plan and follow the instructions carefully. If you continue to have symptoms, consult your medical team.";
            label_2.Text = String.Format ("Do not rely on the {0} App to diagnose or treat any long-term health condition.", app_name) ;
            label_3.Text = "Only recommended for children 5 years of age and over and only under adult supervision.";
            label_4.Text = String.Format ("Do not rely solely on the Reminder capabilities of the {0} App to take your prescribed medication as directed by your medical team.", app_name);
            // With the name above, this label reads "Miberio⁴ Health+Wellness App".
            serious_incident.Text =  String.Format ("{0} App", app_name) ;
        }
    }
}
