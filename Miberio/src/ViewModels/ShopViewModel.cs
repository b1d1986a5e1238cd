/*
 * Loads shops and shop categories from the shop service and exposes the shops grouped by category
 * for a grouped list. Init starts both loads, and each load sets IsBusy around its own request.
 * Choosing a shop through CurrentShopItem opens ShopDetailViewModel for it and then clears the
 * selection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Miberio.Interfaces;
using Miberio.Core.ViewModels;
using Miberio.Core.Interfaces;
using System;
using Miberio.Entities;

namespace Miberio.ViewModels
{
    public class ShopViewModel : ViewModelBase
    {
        IShopService _shopService;
        private readonly INavigator _navigator;

        private List<ShopItem> _shops = new List<ShopItem>();

        private ShopItem _currentShop = null;

        private ObservableCollection<Grouping<string, ShopItem>> _shopGroups;

        private List<ShopCategory> _shopCategories = new List<ShopCategory>();

        public ShopViewModel(IShopService shopService, INavigator navigator)
        {
            _shopService = shopService;
            _navigator = navigator;
        }

        public override async void Init()
        {
            base.Init();

            // Neither call is awaited, so both requests can be in flight together and Init returns
            // before either completes.
            GetShops();
            GetShopCategories();
        }

        public List<ShopItem> Shops
        {
            get
            {
                return _shops;
            }
            set
            {
                if (_shops != value)
                {
                    _shops = value;

                    // OnIsBusyChanged follows the property change each time a new list is
                    // assigned.
                    OnPropertyChanged("Shops");
                    OnIsBusyChanged();
                }
            }
        }

        public List<ShopCategory> ShopCategories
        {
            get
            {
                return _shopCategories;
            }
            set
            {
                if (_shopCategories != value)
                {
                    _shopCategories = value;

                    OnPropertyChanged("ShopCategories");
                    OnIsBusyChanged();
                }
            }
        }

        public ShopItem CurrentShopItem
        {
            get
            {
                return _currentShop;
            }
            set
            {
                if (_currentShop != value)
                {
                    _currentShop = value;

                    OnPropertyChanged("CurrentShopItem");

                    // Setting null, as ShowShopDetail does, raises the change but opens nothing.
                    if (_currentShop != null)
                    {
                        ShowShopDetail();
                    }
                }
            }
        }

        public ObservableCollection<Grouping<string, ShopItem>> ShopGroups
        {
            get { return _shopGroups; }
            set
            {
                if (_shopGroups != value)
                {
                    _shopGroups = value;
                    OnPropertyChanged("ShopGroups");
                }

            }
        }

        public async Task GetShopCategories()
        {
            IsBusy = true;

            ShopCategories = await _shopService.GetShopCategoriesAsync();

            IsBusy = false;
        }

        public async Task GetShops()
        {
            IsBusy = true;

            Shops = await _shopService.GetShopsAsync();

            // Sorting before grouping gives groups in category order, so shops in categories B, A,
            // B become group A with one shop and group B with two.
            var groups = from shop in Shops.OrderBy(shop => shop.Category)
                         group shop by shop.Category into shopGroup
                         select new Grouping<string, ShopItem>(shopGroup.Key, shopGroup);

            // A new collection is assigned on each load, so the setter raises ShopGroups once
            // instead of once per group.
            ShopGroups = new ObservableCollection<Grouping<string, ShopItem>>(groups);

            IsBusy = false;
        }

        async void ShowShopDetail()
        {
            await _navigator.PushAsync<ShopDetailViewModel>(viewModel =>
            {
                viewModel.CurrentShopItem = CurrentShopItem;

                // Clearing the selection re-enters the setter, and its null check stops a second
                // navigation; because the value is now null, picking the same shop again counts as
                // a change and opens it again.
                CurrentShopItem = null;

            });
        }

    }
}
