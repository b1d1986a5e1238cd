/*
 * A list view that shows items in batches. A source list is copied into a pending collection, and
 * up to 15 items at a time are moved from its front into the collection bound as ItemsSource. When
 * the last bound item appears on screen, the LoadMoreCommand bindable property is executed. The
 * list constructor wires that property to a command that moves the next batch; Reset only rebinds
 * the collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
namespace Miberio.Components
{
    public class InfiniteListView : Activ8ListView
    {

        /// <summary>
        /// Batch size; when fewer items are pending, only those are moved.
        /// </summary>
        private int itemsToLoad = 15;
        private ObservableCollection<object> allItems;
        private ObservableCollection<object> visibleItems;

        public ObservableCollection<object> VisibleItems => visibleItems;

        public InfiniteListView()
        {
            // This constructor creates no collections and sets no LoadMoreCommand, so the
            // appearing handler does nothing until a command is bound.
            this.ItemAppearing += InfiniteListView_ItemAppearing;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
        }

        public InfiniteListView(List<object> list) : base()
        {
            this.ItemAppearing += InfiniteListView_ItemAppearing;
            allItems = new ObservableCollection<object>(list);
            visibleItems = new ObservableCollection<object>();
            AddItems();

            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            ItemsSource = visibleItems;

            LoadMoreCommand = LoadItemsCommand;
        }

        void InfiniteListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = ItemsSource as System.Collections.IList;
            // Only the appearance of the last bound item triggers a load, and only when the
            // command reports that it can run.
            if (items != null && e.Item == items[items.Count - 1] &&
                LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
            {
                LoadMoreCommand.Execute(null);
            }
        }

        void AddItems()
        {
            int tempItems = itemsToLoad;

            if (allItems.Count < tempItems)
            {
                tempItems = allItems.Count;
            }

            // Items always move from the front, so display order matches the source list. Example:
            // 40 items give 15 visible and 25 pending, then 30 and 40 visible; after that a load
            // moves nothing.
            for (int i = 0; i < tempItems; i++)
            {
                visibleItems.Add(allItems[0]);
                allItems.RemoveAt(0);
            }
        }

        public ICommand LoadItemsCommand
        {
            get
            {
                // Each get builds a new Command with no can-execute check, so it always reports
                // that it can run.
                return new Command(() =>
                {
                    AddItems();
                });
            }
        }

        public void Reset(List<object> list)
        {
            // New collections replace the old ones rather than being cleared, and ItemsSource is
            // reassigned so the view binds to the new visible set.
            allItems = new ObservableCollection<object>(list);
            visibleItems = new ObservableCollection<object>();
            AddItems();
            ItemsSource = visibleItems;
        }
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(InfiniteListView), null);

        public ICommand LoadMoreCommand
        {
            set { SetValue(LoadMoreCommandProperty, value); }
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
        }
    }
}
