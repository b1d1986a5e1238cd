/*
 * Search page that sends each edit of the search box to the view model's Search property. When the
 * view model reports a new Groups value, it shows either a results panel or a no-results panel.
 * The search button hides both panels until that report arrives. Leaving the page clears the list
 * selection.
 */
namespace Miberio
{
    using System;
    using System.ComponentModel;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Miberio.Entities;
    using Miberio.Interfaces;
    using Miberio.ViewModels;
    using Miberio.Helpers;
    using Miberio.Controls;

    public partial class GroupFindView : Activ8ContentPage 
	{
        GroupFindViewModel _binding; 
        StackLayout _myResultsContainer;
        StackLayout _myNoResultsContainer;
        Button _mySearch;

		public GroupFindView ()
		{
			InitializeComponent();

            var _mySearchBar = (Activ8Entry)FindByName("_searchBar");
            _mySearchBar.TextChanged += new EventHandler<TextChangedEventArgs>(OnSearchChanged);
            _myResultsContainer = (StackLayout)FindByName("_resultsContainer");
            _myNoResultsContainer = (StackLayout)FindByName("_noResultsContainer");
            _mySearch = (Button)FindByName("_search");
            _mySearch.Clicked += OnSearchClicked;
		}

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Clearing SelectedItem lets the same row be chosen again on return, since a ListView
            // raises selection only when it changes.
            var lv = (ListView)FindByName("_groupListView");

            if (lv != null)
            {
                lv.SelectedItem = null;
            }
        }

        public void OnSearchClicked(object sender, EventArgs e)
        {
            _myResultsContainer.IsVisible = false;
            _myNoResultsContainer.IsVisible = false;
        }

        protected override void OnBindingContextChanged()
        {
            _binding = BindingContext as GroupFindViewModel;

            // This subscription is the only path by which a panel is shown again after the search
            // button hides both.
            _binding.PropertyChanged += HandlePropertyChanged;

            base.OnBindingContextChanged();
        }

        void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Groups":
                    // An empty result shows the no-results panel; any count above zero shows the
                    // results.
                    if (_binding.Groups.Count > 0)
                    {
                        _myResultsContainer.IsVisible = true;
                        _myNoResultsContainer.IsVisible = false;
                    }
                    else
                    {
                        _myResultsContainer.IsVisible = false;
                        _myNoResultsContainer.IsVisible = true;
                    }
                    break;
            }
        }

        async void OnSearchChanged(object sender, TextChangedEventArgs e)
        {
            var me = sender as Activ8Entry;

            // Text typed before a view model is bound is not passed on.
            if (_binding != null)
            {
                _binding.Search = e.NewTextValue;
            }
        }
    }
}
