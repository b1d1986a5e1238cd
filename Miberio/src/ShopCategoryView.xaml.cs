/*
 * Builds one shop category as a stack of item rows, one ShopItemView for each shop, added in list
 * order. When a row is selected, the item is passed up to the owning shop view together with this
 * category.
 */
using System.Runtime.CompilerServices;
using Miberio.Controls;
using Miberio.Entities;
using Miberio.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class ShopCategoryView : StackLayout
    {
        private ShopCategory _category;
        private StackLayout _myItemList;
        private ShopView _parent;

        public ShopCategoryView(ShopView parent, ShopCategory category)
        {
            InitializeComponent();

            _category = category;
            _parent = parent;

            // This lookup must follow InitializeComponent, because the named layout exists only
            // after the XAML loads.
            _myItemList = this.FindByName<StackLayout>("_itemList");

            BindingContext = this;
            AddItems();
        }

        private void AddItems()
        {
            foreach(var shopItem in _category.Shops) {
                var itemView = new ShopItemView(this, shopItem);
                _myItemList.Children.Add(itemView);
            }
        }

        public ShopCategory Category
        {
            get { return _category; }
        }

        public void OnItemSelected(ShopItem item)
        {
            _parent.OnItemSelected(_category,item);
        }
    }
}
