/*
 * Shows the shop categories. Whenever the view model raises "ShopCategories", the category stack
 * is rebuilt with one ShopCategoryView for each category that has shops. Each category view
 * receives this page and its category, and OnItemSelected stores the chosen item on the view
 * model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Miberio.Controls;
using Miberio.Helpers;
using Miberio.Entities;
using System.Collections.Generic;
using Miberio.ViewModels;
using System.ComponentModel;
using Miberio.Core;

namespace Miberio
{
  public partial class ShopView : Activ8ContentPage
  {
    ShopViewModel _binding;
    StackLayout _myCategoryList;
    public ShopView ()
    {
      InitializeComponent ();
      _myCategoryList = this.Content.FindByName<StackLayout> ("_categoryList");
    }

    protected override void OnBindingContextChanged ()
    {
      // The null check means a non-shop context leaves _binding null, and no handler is attached.
      _binding = BindingContext as ShopViewModel;
      if (_binding != null)
        _binding.PropertyChanged += HandlePropertyChanged;
      base.OnBindingContextChanged ();
    }

    void HandlePropertyChanged (object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
      case "ShopCategories":
        AddCategories ();
        break;
      }
    }

    void AddCategories ()
    {
      _myCategoryList.Children.Clear ();
      List <ShopCategory> categories = _binding.ShopCategories;
      foreach(ShopCategory category in categories)
      {
        // Categories with no shops get no row.
        if (category.Shops.Count > 0)
        {
          var item = new ShopCategoryView (this, category);
          // The old rows are cleared first, so each ShopCategories change rebuilds the list.
          _myCategoryList.Children.Add(item);
        }
      }
    }

    public void OnItemSelected (ShopCategory category, ShopItem item)
    {
      // Only the item is stored; the view model's CurrentShopItem holds the selection.
      _binding.CurrentShopItem = item;
    }
  }
}
