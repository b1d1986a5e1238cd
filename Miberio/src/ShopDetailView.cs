/*
 * Code-behind for a shop item page. Once a ShopDetailViewModel is bound, it fills in the header
 * title, a test identifier, a bulleted description and the item image. The buy control passes
 * clicks to the view model's purchase call. Later ItemTitle changes update only the header title.
 */
using System;
using System.ComponentModel;
using Miberio.Services;
using Miberio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Miberio.Controls.Activ8ClickableStackLayout;

namespace Miberio
{
	public partial class ShopDetailView : Controls.Activ8ContentPage
	{
		private ShopDetailViewModel _binding;
		private PageHeaderView _myHeader;


		public ShopDetailView ()
		{
            InitializeComponent ();

		    _myHeader = this.Content.FindByName<PageHeaderView>("_pageHeader");

		    var thisBuyButton = this.FindByName<Miberio.Controls.Activ8ClickableStackLayout>("_buyButton");
		    thisBuyButton.ClickAction = OnClickAction;
		}

		protected override void OnBindingContextChanged()
		{
		    _binding = BindingContext as ShopDetailViewModel;

		    _binding.PropertyChanged += HandlePropertyChanged;

		    _pageHeader.Title = _binding.ItemTitle;
		    // Builds the test identifier from the title: spaces and slashes become underscores and
		    // parentheses are dropped, so a title Band (Blue/Red) gives
		    // StoreDetail_Band_Blue_Red_TestID.
		    var testID1 = _binding.ItemTitle.Replace(" ", "_");
		    testID1 = testID1.Replace("(", string.Empty);
		    testID1 = testID1.Replace(")", string.Empty);
		    testID1 = testID1.Replace("/", "_");
		    StyleId = "StoreDetail_" + testID1 + "_TestID";

		    // Each bullet becomes a horizontal row of a bullet glyph and its text, and all rows go
		    // inside one stack added to the description container.
		    var bulletsStack = new StackLayout();
		    foreach (var bullet in _binding.LongDescriptionBullets)
		    {
		        var itemStack = new StackLayout { Orientation = StackOrientation.Horizontal };
		        var bulletLabel = new Controls.Activ8Label { Style = "DeviceBindText", Text = "•" };
		        var bulletText = new Controls.Activ8Label { Style = "DeviceBindText", Text = bullet };
		      
                itemStack.Children.Add(bulletLabel);
                itemStack.Children.Add(bulletText);
		        bulletsStack.Children.Add(itemStack);

		    }

		    _longDescriptionBulletsStack.Children.Add(bulletsStack);

		    var detailImage = this.FindByName<Controls.Activ8Image>("_image");
		    // The image source is the view model's image path with an si_ prefix.
		    detailImage.RawSource = $"si_{_binding.ImagePath}";

		    base.OnBindingContextChanged();
		}



        public void OnClickAction(string action, string[] args)
        {
            _binding.BuyOnAmazon();
        }

	    private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
	    {
	        switch (e.PropertyName)
	        {
                case "ItemTitle":
	                _pageHeader.Title = _binding.ItemTitle;
	                break;

	        }
		}
	}
}
