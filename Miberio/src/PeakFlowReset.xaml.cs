using System;
using System.Linq;
using System.Text;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class PeakFlowReset : ScrollView
    {
        public PeakFlowReset()
        {
            // Constructor

            // Use determined Theme
            this.Resources = Theme.GetResourceDictionary();

            // Prepare the XAML to be displayed
            InitializeComponent();

            // Setup button actions

            _back.Clicked += (sender, e) => { GoBack(); };
            _forget.Clicked += (sender, e) => { Forget(); };

            // Setup the XLM information shoan

            string monitorChoice = CommonApp.CurrentCommonApp.getDataModel().GetParameter("user-peakflow-choice");

            // Only the exact value "peakflow/manual" shows the manual panel; any other value,
            // including an empty one left by Forget, falls through to the Bluetooth panel.
            if (monitorChoice == "peakflow/manual")
            {
                _manual.IsVisible = true;
                // Return early so the Bluetooth panel stays hidden.
                return;
            }

            // OK devices selected via bluetooth
            _bluetooth.IsVisible = true;
            // The stored choice is shown as the device name by replacing the [MONITOR] token in
            // the XAML text, so that token must stay in the label.
            _info.Text = _info.Text.Replace("[MONITOR]", monitorChoice);

        }
        public void GoBack()
        {
            // Return from where previously called

            CommonApp.CurrentCommonApp.Pop();

        }

        /// <summary>
        /// Clears the choice and both device entries, then jumps to the dashboard rather than
        /// popping back.
        /// </summary>
        public void Forget()
        {
            // Remove details of current monitor

            CommonApp.CurrentCommonApp.getDataModel().SetParameter("user-peakflow-choice", string.Empty);
            CommonApp.CurrentCommonApp.getDataModel().SetParameter("user-peakflow1-device", string.Empty);
            CommonApp.CurrentCommonApp.getDataModel().SetParameter("user-peakflow2-device", string.Empty);

            // Return to dashboard to allow new selection to be made
            CommonApp.CurrentCommonApp.TopLevel("dashboard");
        }

        public String Title { get { return Vernacular.Catalog.GetString("Peak Flow Monitor Selection"); } }
    }
}
