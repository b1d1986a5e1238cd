/*
 * View model for a single shop item's detail page. Assigning CurrentShopItem copies the item's
 * title, descriptions, image paths and ASIN into bindable properties. BuyOnAmazon opens the
 * store's product page for that ASIN outside the app. Each bindable property raises its own change
 * notification and then OnIsBusyChanged from the base, but only when the new value differs. The
 * authentication service and navigator are only stored.
 */
using System;
using System.Collections.Generic;
using Miberio.Interfaces;
using Miberio.Helpers;
using Miberio.Core.ViewModels;
using Xamarin.Forms;

using Miberio.Entities;

namespace Miberio.ViewModels
{
    using Miberio.Core.Interfaces;
    using Miberio.Services;

    public class ShopDetailViewModel : ViewModelBase
    {
        public ShopDetailViewModel(IAuthenticationService authenticationService, INavigator navigator)
        {
            _authenticationService = authenticationService;
            _navigator = navigator;
        }

        public void BuyOnAmazon()
        {
            // The ASIN fills both {0} placeholders in the product address. A null CurrentShopItem
            // throws here, before the address is built.
            string url = string.Format("http://www.amazon.co.uk/gp/product/{0}/ref=as_li_ss_tl?ie=UTF8&camp=1634&creative=19450&creativeASIN={0}&linkCode=as2&tag=AFFILIATE_TAG", 
                                       CurrentShopItem.ASIN);
            // Device.OpenUri hands the address to the platform, which opens it outside the app.
            Device.OpenUri(new Uri(url));
        }
        public ShopItem CurrentShopItem
        {
            get { return _currentShop; }
            set
            {
                // Assigning the same item again does nothing. Assigning null keeps the previous
                // item's copied values on screen, because only a non-null item is copied. No
                // change notification is raised for CurrentShopItem itself.
                if (_currentShop != value)
                {
                    _currentShop = value;
                    if (_currentShop != null)
                    {
                        ItemTitle = _currentShop.Title;
                        ShortDescription = _currentShop.ShortDescription;
                        LongDescriptionBullets = _currentShop.LongDescriptionBullets;
                        ImagePath = _currentShop.ImagePath;
                        SmallImagePath = _currentShop.SmallImagePath;
                        ASIN = _currentShop.ASIN;
                    }
                }
            }
        }

        public string ItemTitle 
        { 
            get { return _itemTitle; }
            set
            {
                if (_itemTitle != value)
                {
                    _itemTitle = value;
                    OnPropertyChanged("ItemTitle");
                    OnIsBusyChanged();
                }
            }
        }

        public string ShortDescription 
        { 
            get { return _shortDescription; }
            set
            {
                if (_shortDescription != value)
                {
                    _shortDescription = value;
                    OnPropertyChanged("ShortDescription");
                    OnIsBusyChanged();
                }
            }
        }

        public List<string> LongDescriptionBullets
        { 
            get { return _longDescriptionBullets; }
            set
            {
                // The list is compared by reference, so a different list with the same bullets
                // still counts as a change and notifies.
                if (_longDescriptionBullets !=value)
                {
                    _longDescriptionBullets = value;
                    OnPropertyChanged("LongDescriptionBullets");
                    OnIsBusyChanged();
                }
            }
        }

        public string ImagePath 
        { 
            get { return _imagePath; }
            set
            {
                if (_imagePath != value)
                {
                    _imagePath = value;
                    OnPropertyChanged("ImagePath");
                    OnIsBusyChanged();
                }
            }
        }

        public string SmallImagePath 
        { 
            get { return _smallImagePath; }
            set
            {
                if (_smallImagePath != value)
                {
                    _smallImagePath = value;
                    OnPropertyChanged("SmallImagePath");
                    OnIsBusyChanged();
                }
            }
        }

        public string ASIN 
        { 
            get { return _asin; }
            set
            {
                if (_asin != value)
                {
                    _asin = value;
                    OnPropertyChanged("ASIN");
                    OnIsBusyChanged();
                }
            }
        }


        #region Private Fields

        IAuthenticationService _authenticationService;               
        readonly INavigator _navigator;
        ShopItem _currentShop;

        /// <summary>
        /// The text fields start empty and the bullet list starts as an empty list, so bindings see
        /// no nulls before an item is assigned.
        /// </summary>
        string _itemTitle = string.Empty;
        string _shortDescription = string.Empty;
        List<string> _longDescriptionBullets = new List<string>();
        string _imagePath = string.Empty;
        string _smallImagePath = string.Empty;
        string _asin = string.Empty;

        #endregion
    }
}
