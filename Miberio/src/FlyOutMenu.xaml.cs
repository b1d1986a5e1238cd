/*
 * Code-behind for the flyout menu page. After the XAML loads, it looks up named controls and gives
 * them click actions: the cloud image runs the view model's upload-status command, while the
 * top-left image and label do nothing. Tapping a list item whose Route is "Logout" asks the user
 * to confirm before logging out through the view model. The view model is captured whenever the
 * binding context changes, so every handler checks it for null first.
 */
using System;
using Xamarin.Forms;
using Miberio.Entities;
using Miberio.ViewModels;

namespace Miberio
{
    public partial class MenuView : ContentPage
    {
        /// <summary>
        /// Stays null until a MenuViewModel becomes the binding context.
        /// </summary>
        public MenuViewModel vm;

        public MenuView ()
        {
            // Must run before the FindByName lookups, because the named elements exist only once
            // the XAML has loaded.
            InitializeComponent();
            var TopLeft1 = this.Content.FindByName<Miberio.Controls.Activ8ClickableImage>("TopLeft1");
            TopLeft1.ClickAction = TopLeftAction;
            var TopLeft2 = this.Content.FindByName<Miberio.Controls.Activ8ClickableLabel>("TopLeft2");
            TopLeft2.ClickAction = TopLeftAction;

            var Cloud = this.Content.FindByName<Miberio.Controls.Activ8ClickableImage>("Cloud");
            Cloud.ClickAction = CloudAction;

            var Menu = this.Content.FindByName<ListView>("Menu");
            // Only the "Logout" route is acted on here; a tap on any other item does nothing in
            // this handler.
            Menu.ItemTapped += async(object sender, ItemTappedEventArgs e) => {
                var mi = (Entities.MenuItem)e.Item;
                if(mi.Route == "Logout")
                {
                    var result = await this.DisplayAlert("Logout?", "Are you sure you would like to logout?", "Yes", "No");
                    if (result && vm != null)
                    {
                        vm.DoLogLout ();
                    }
                }
            };
        }

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The "as" cast yields null for any other context type, which turns the cloud and
            // logout actions into no-ops.
            vm = this.BindingContext as MenuViewModel;

        }

        /// <summary>
        /// Intentionally a no-op, shared by both top-left controls.
        /// </summary>
        public void TopLeftAction(string action, string[] args)
        {
            return;
        }

        public void CloudAction(string action, string[] args)
        {
            if(vm != null)
            {
                vm.ShowUploadStatusCommand.Execute(null);
            }
        }

        public void MenuItemSelected(object sender, EventArgs e)
        {
            return;
        }
    }
}
