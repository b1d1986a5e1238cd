/*
 * Second wizard step ("About You"), holding height and weight entries that are looked up by name
 * in the constructor. When the binding context changes, it clears each entry whose
 * RegistrationViewModel value is zero, so the field shows empty instead of 0. Title, HelpKey and
 * an empty ReDraw fulfil IWizardView.
 */
using System;
using Miberio.Controls;
using Miberio.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class RegistrationWizardView2 : ContentView, IWizardView
    {
        RegistrationView    _parent;
        Entry               _heightEntry;
        Entry               _weightEntry;

        public RegistrationWizardView2(RegistrationView parent)
        {
            InitializeComponent();
            _parent = parent;

            _heightEntry = (Entry)this.FindByName("HeightEntry");
            _weightEntry = (Entry)this.FindByName("WeightEntry");
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            RegistrationViewModel record = this.BindingContext as RegistrationViewModel;

            // Zero counts as not yet entered. For example, a new record with Height 0 leaves
            // HeightEntry blank while a saved Weight of 70 is left alone. The same check covers
            // Height2 and Weight2 through the _height2 and _weight2 entries.
            if (record.Height == 0)
            {
                _heightEntry.Text = String.Empty;
            }
            if (record.Weight == 0)
            {
                _weightEntry.Text = String.Empty;
            }
            if (record.Height2 == 0)
            {
                _height2.Text = String.Empty;
            }
            if (record.Weight2 == 0)
            {
                _weight2.Text = String.Empty;
            }
        }

        public string Title
        {
            get
            {
                return "About You";
            }
        }

        public void ReDraw()
        {
        }

        public string HelpKey
        {
            get
            {
                return "register_stridelength";
            }
        }
    }
}
