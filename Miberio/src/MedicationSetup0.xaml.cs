/*
 * Shows the first setup screen, styled from the shared theme, whose button passes control to the
 * owning MedicationSetup's Disclaimer step.
 */
using System;
using System.Text;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Vernacular;
using SelviTro;

namespace Miberio
{
    public partial class MedicationSetup0 : ScrollView
    {
        public String Title
        {
            get { return Catalog.GetString("Setup New Prescription"); }
        }
        public MedicationSetup0(MedicationSetup main_page)
        {
            // Resources are set before InitializeComponent so the XAML can find theme resources
            // while it loads.
            this.Resources = Theme.GetResourceDictionary();

            InitializeComponent();

            _new_prescription.Clicked += (sender, e) =>
            {
                main_page.Disclaimer();
            };



        }
    }
}
