/*
 * First registration wizard step, a view holding a date-of-birth picker capped at the current
 * time. Each picked date is passed to Validation.InvalidAge, and the result is stored on the bound
 * RegistrationViewModel's InvalidAge flag. Title and HelpKey are fixed strings for the IWizardView
 * host, and ReDraw does nothing.
 */
using Miberio.Controls;
using Miberio.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class RegistrationWizardView1 : ContentView, IWizardView
    {
        RegistrationView    _parent;
        Activ8DatePicker    _birthdayPicker;

        public RegistrationWizardView1(RegistrationView parent)
        {
            InitializeComponent();
            _parent = parent;

            _birthdayPicker = (Activ8DatePicker)Content.FindByName("DateOfBirth");
            // DateTime.Now is read once, when the view is built, so dates after that moment cannot
            // be chosen.
            _birthdayPicker.MaximumDate = DateTime.Now;

            _birthdayPicker.DateSelected += async (sender, e) =>
            {
                DateTime newBirthday = e.NewDate;

                // Get the view model, check if age is valid
                RegistrationViewModel vm = this.BindingContext as RegistrationViewModel;
                // BindingContext is read at selection time, so the flag is set on whichever view
                // model is bound when the date changes.
                vm.InvalidAge = Validation.InvalidAge(newBirthday);
            };
        }

        public string Title
        {
            get
            {
                return "Registration";
            }
        }

        public void ReDraw()
        {
        }

        public string HelpKey
        {
            get
            {
                return "register_registration";
            }
        }
    }
}
