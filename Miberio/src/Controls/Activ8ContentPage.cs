/*
 * Base page that, once placed inside a NavigationPage, styles that navigation bar, sets a masthead
 * title icon and an optional back-button title, and adds a Help toolbar button when the bound
 * ViewModelBase has a HelpKey. The page ties the view model's lifetime to navigation:
 * OnBindingContextChanged calls Init on the first view model it sees, and the Popped handler
 * disposes the current view model when this page leaves the stack. BindingContext and
 * BackButtonText are read only in OnParentSet, so they must be set before the page gets its
 * parent.
 */
using Miberio.Core.ViewModels;
using Miberio.Helpers;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Miberio.Controls
{
    public class Activ8ContentPage : ContentPage
    {
        private NavigationPage _navPage;
        /// <summary>
        /// Guards Init so it runs once per page instance, even if BindingContext is later replaced.
        /// </summary>
        private bool _initialised = false;

        public string BackButtonText;

        public Activ8ContentPage()
        {
            this.BackgroundColor = UI.ColorWhite;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            _navPage = Parent as NavigationPage;

            if (_navPage != null)
            {
                // Popped fires for any page leaving this navigation stack, so the handler checks
                // that the popped page is this one.
                _navPage.Popped += OnPagePopped;
                _navPage.BarBackgroundColor = UI.ColorMidGrey;
                _navPage.BarTextColor = UI.ColorDarkGrey;

                NavigationPage.SetTitleIcon(this, new FileImageSource { File = "masthead.png" });

                if (!string.IsNullOrEmpty(BackButtonText))
                {
                    NavigationPage.SetBackButtonTitle(this, BackButtonText);
                }

                ViewModelBase vmBase = BindingContext as ViewModelBase;
                if (vmBase != null && !String.IsNullOrEmpty(vmBase.HelpKey))
                {
                    var helpButton = new ToolbarItem
                    {
                        Name = "Help",
                        Order = ToolbarItemOrder.Primary,
                        Command = new Command(() =>
                        {
                            Navigation.PushModalAsync(new HelpView(Navigation, vmBase.HelpKey));
                        })
                    };

                    //if it exists, delete it first
                    var old = _navPage.ToolbarItems.Where(b => b.Name == "Help").Select(b => b);
                    // Toolbar items belong to the NavigationPage that every pushed page shares, so
                    // without this each page with a HelpKey would add another Help button; only
                    // the first match is removed.
                    if (old.Count() >= 1)
                    {
                        var bad = old.First<ToolbarItem>();
                        _navPage.ToolbarItems.Remove(bad);
                    }

                    _navPage.ToolbarItems.Add(helpButton);
                }
            }
        }

        private void OnPagePopped(object s, NavigationEventArgs e)
        {
            if (e.Page == this)
            {
                if (_navPage != null)
                {
                    // Unsubscribing drops the navigation page's reference to this page before the
                    // view model is disposed.
                    _navPage.Popped -= OnPagePopped;
                }

                var vmBase = BindingContext as ViewModelBase;
                if (vmBase != null)
                {
                    vmBase.Dispose();
                }
            }
        }

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = BindingContext as ViewModelBase;
            if (vm != null && !_initialised)
            {
                vm.Init();
                _initialised = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
