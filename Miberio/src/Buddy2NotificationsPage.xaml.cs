/*
 * Mirrors six notification switches against six boolean properties of the band settings view
 * model. When the binding context becomes that view model, SetToggles copies the properties onto
 * the switches, and every later PropertyChanged from it does so again. Each switch's Toggled
 * handler writes its new state back to one property, and Done closes the modal page.
 */
using System;
using Miberio.Controls;
using Miberio.Helpers;
using Xamarin.Forms.Xaml;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Autofac;

namespace Miberio
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class Buddy2NotificationsPage : Activ8ContentPage
    {
        BuddyBand2SettingsViewModel _vm;

        public Buddy2NotificationsPage()
        {
            InitializeComponent();

            _switchCalendar.Toggled += CalendarToggled;
            _switchCall.Toggled += CallToggled;
            _switchMail.Toggled += MailToggled;
            _switchSocialMedia.Toggled += SocialMediaToggled;
            _switchText.Toggled += TextToggled;
            _switchVoicemail.Toggled += VoicemailToggled;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _vm = null;

            // With any other binding context _vm stays null and the switches are not loaded.
            if (!(BindingContext is BuddyBand2SettingsViewModel vm)) return;

            _vm = vm;
            SetToggles();

            vm.PropertyChanged += (sender, e) =>
            {
                SetToggles();
            };
        }

        /// <summary>
        /// The calendar switch is stored in ScheduleEnable; the names of switch and property differ
        /// here and for the text switch.
        /// </summary>
        private void CalendarToggled(object sender, EventArgs args)
        {
            Switch s = sender as Switch;
            _vm.ScheduleEnable = s.IsToggled;
        }

        private void CallToggled(object sender, EventArgs args)
        {
            Switch s = sender as Switch;
            _vm.IncomingCallEnable = s.IsToggled;
        }

        private void MailToggled(object sender, EventArgs args)
        {
            Switch s = sender as Switch;
            _vm.EmailEnable = s.IsToggled;
        }

        private void SocialMediaToggled(object sender, EventArgs args)
        {
            Switch s = sender as Switch;
            _vm.SocialEnable = s.IsToggled;
        }

        private void TextToggled(object sender, EventArgs args)
        {
            Switch s = sender as Switch;
            // The text switch maps to OtherEnable.
            _vm.OtherEnable = s.IsToggled;
        }

        private void VoicemailToggled(object sender, EventArgs args)
        {
            Switch s = sender as Switch;
            _vm.VoiceMailEnable = s.IsToggled;
        }

        /// <summary>
        /// Setting IsToggled raises Toggled when the value changes, so each line here runs its
        /// handler, which writes the same value back.
        /// </summary>
        private void SetToggles()
        {
            _switchCalendar.IsToggled = _vm.ScheduleEnable;
            _switchCall.IsToggled = _vm.IncomingCallEnable;
            _switchMail.IsToggled = _vm.EmailEnable;
            _switchSocialMedia.IsToggled = _vm.SocialEnable;
            _switchText.IsToggled = _vm.OtherEnable;
            _switchVoicemail.IsToggled = _vm.VoiceMailEnable;
        }
        
        //Events
        async void NotificationsDoneClicked(object sender, EventArgs args)
        {
            await Navigation.PopModalAsync();
        }
    }
}
