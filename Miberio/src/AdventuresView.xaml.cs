/*
 * Code-behind for a page listing adventures. Once its binding context is set, it listens for
 * property changes on the AdventuresViewModel. Each time the Adventures collection is replaced, it
 * either shows the empty-state panel or rebuilds a stack of AdventureItemView children. A button
 * makes the groups page the new navigation root.
 */
using System.ComponentModel;
using Miberio.Controls;
using Miberio.Core.Interfaces;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using Miberio.ViewModels;
using Xamarin.Forms;

namespace Miberio
{
    public partial class AdventuresView : Activ8ContentPage
    {
        AdventuresViewModel _vm;

        private readonly INavigator _nav;
        private readonly IGroupsService _groupService;

        public AdventuresView(INavigator nav, IGroupsService groupService)
        {
            this._nav = nav;
            _groupService = groupService;

            InitializeComponent();

            _goToGroups.Clicked += (sender, e) =>
            {
                nav.PushToRootAsync<GroupsViewModel>();
            };

        }
        #region Overridden Methods

        protected override void OnBindingContextChanged()
        {

            _vm = BindingContext as AdventuresViewModel;

            _vm.PropertyChanged += HandlePropertyChanged;
            base.OnBindingContextChanged();
        }

        void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(AdventuresViewModel.Adventures):
                    // Only assigning a whole new collection raises this notification, because
                    // items added to the existing ObservableCollection raise CollectionChanged
                    // instead and are not picked up here.
                    if (_vm.Adventures == null || _vm.Adventures.Count == 0)
                    {
                        stkNoAdventures.IsVisible = true;
                    }
                    else
                    {
                        // The clear is queued to the main thread ahead of the additions that
                        // AddAdventures queues, so the old items are removed first.
                        Device.BeginInvokeOnMainThread(() => stkAdventures.Children.Clear());
                        AddAdventures();
                    }

                    break;
            }
        }
        #endregion

        #region Private Methods
        private void AddAdventures()
        {
            // Item views are built on the calling thread and collected here, so the main thread
            // only has to attach them.
            var to_be_added = new System.Collections.Generic.List<AdventureItemView>();
            foreach (var a in _vm.Adventures)
            {
                var av = new AdventureItemView(_nav, _groupService, a);
                av.StyleId = "Adventures_AdventureItem_TestID";
                to_be_added.Add(av);
            }

            // All items are attached in one main-thread callback, since this property change can
            // arrive from an awaited continuation off the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                foreach (var av in to_be_added)
                {
                    stkAdventures.Children.Add(av);
                }
            });
        }

        #endregion
    }
}
