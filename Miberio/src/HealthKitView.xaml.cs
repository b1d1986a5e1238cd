/*
 * Apple Health settings page. While no item has requested access, it shows a logo, setup prompt
 * and instructions button. Once any item has, it shows a two-column grid of items and a sync
 * button instead. OnAppearing builds this through UpdateList and subscribes to the foreground and
 * upload-finished messages. A confirmed sync marks the view model busy and disables the button
 * until the upload-finished message re-enables them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Miberio.Controls;
using Miberio.ViewModels;

namespace Miberio
{
    public partial class HealthKitView : Activ8ContentPage
    {
        readonly IHealthKitService _healthKit;

        HealthKitViewModel _vm;

        List<HealthKitItem> _healthItems;

        public HealthKitView(IHealthKitService hk)
        {
            _healthKit = hk;

            InitializeComponent();

            btnSetupHealtkit.Clicked += BtnSetupHealtkit_Clicked;

            btnSync.Clicked += BtnSync_Clicked;

            btnReadInstructions.Clicked += BtnReadInstructions_Clicked;
        }

        protected async override void OnBindingContextChanged()
        {
            // _vm is set only here. The sync handler and the upload message dereference it, so a
            // HealthKitViewModel must be bound before either runs.
            _vm = BindingContext as HealthKitViewModel;

            base.OnBindingContextChanged();
        }

        async void BtnSync_Clicked(object sender, EventArgs e)
        {
            var sync = await DisplayAlert("Warning", "A full sync with Apple Health could take up to 10 minutes if you have a lot of data. Press 'OK' to continue. If you haven't given read access AND write access then duplicates can occur.", "OK", "Cancel");

            if (sync)
            {
                _vm.IsBusy = true;

                btnSync.IsEnabled = false;

                // The sync call runs on the main thread. It passes null as its last argument and
                // spans from just after DateTime.MinValue up to now.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Start a job to sync all the data from Healthkit

                    _healthKit.SyncHealthKit(DateTime.MinValue.AddDays(2), DateTime.Now, null);
                });
            }
        }

        async void BtnSetupHealtkit_Clicked(object sender, EventArgs e)
        {
            // _healthItems is loaded by UpdateList in OnAppearing. Authorisation is requested only
            // while some item has not asked yet. Once every item has asked, the alert is shown
            // instead.
            if (_healthItems.Any(x => x.RequestedAccess == false))
            {
                await _healthKit.RequestAuthorisation();

                // Rebuilds the layout, so granting access swaps the setup view for the grid.
                UpdateList();
            }
            else
            {
                await DisplayAlert("Apple Health Integration", "Apple Health only allows applications to request access once. To change the access, you need to change the setting within the Health app in the 'Sources' section.", "OK");
            }
        }

        async void BtnReadInstructions_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpView(this.Navigation, "help_applehealth"));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            UpdateList();

            MessagingCenter.Subscribe<App>(this, Messages.AppWillEnterForeground, (sender) =>
            {
                // On return to the foreground this refreshes only the item list. The grid is not
                // redrawn until UpdateList runs again.
                _healthItems = _healthKit.GetHealthKitItems(false);
            });

            MessagingCenter.Subscribe<IHealthKitService>(this, Messages.UploadStatusFinishedTaskMessage, sender =>
            {
                // The message can come from off the UI thread, so the button and busy flag are
                // updated on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    btnSync.IsEnabled = true;
                    _vm.IsBusy = false;
                });
            });

        }

        void UpdateList()
        {
            // Get a list of items to populate our Grid
            _healthItems = _healthKit.GetHealthKitItems(false);

            // A single item that has requested access is enough to switch the page from setup mode
            // to grid mode.
            var showItems = _healthItems.Any(x => x.RequestedAccess == true);

            // Update UI
            stackHeader.Spacing = showItems ? 5 : 20;
            stackHeader.Padding = showItems ? new Thickness(0, 0, 0, 0) : new Thickness(0, 30, 0, 0);
            btnSetupHealtkit.IsVisible = !showItems;
            lblSetupHealtkit.IsVisible = !showItems;
            btnReadInstructions.IsVisible = !showItems;
            ItemGrid.IsVisible = showItems;
            ItemGridBox.IsVisible = showItems;
            ImgLogo.IsVisible = !showItems;
            btnSync.IsVisible = showItems;

            if (showItems)
            {
                // Setup the Grid
                SetupGrid();
            }
        }

        void SetupGrid()
        {
            var cols = 2;
            // Rounds up for an odd count: 5 items give (5+1)/2 = 3 rows.
            var rows = (_healthItems.Count + 1) / cols;

            // Clear everything from the Grid in case it's already been populated
            ItemGrid.Children.Clear();
            ItemGrid.ColumnDefinitions.Clear();
            ItemGrid.RowDefinitions.Clear();

            for (int i = 0; i < rows; i++)
            {
                ItemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(180, GridUnitType.Auto) });
            }

            ItemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            // A one-unit absolute column separates the two equal star columns.
            ItemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Absolute) });
            ItemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });

            for (var i = 0; i < _healthItems.Count; i++)
            {
                // Even indexes go to the right column (2) and odd ones to the left (0). So items 0
                // and 1 share row 0, and item 2 starts row 1 on the right.
                var x = i % 2 == 0 ? 2 : 0;
                var y = i / cols;

                var item = _healthItems[i];

                ItemGrid.Children.Add(new HealthKitItemView(item), x, y);
            }
        }
    }
}
