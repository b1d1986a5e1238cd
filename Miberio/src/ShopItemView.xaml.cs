/*
 * Shows one shop item as a clickable row that reports clicks to its category view. The row's image
 * and test id are derived from the item. The file also defines DataTracker, which holds a label, a
 * data type and a position.
 */
using System;
using System.Runtime.CompilerServices;
using Miberio.Controls;
using Miberio.Entities;
using Miberio.Helpers;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class ShopItemView : Controls.Activ8ClickableStackLayout
    {
        private ShopItem _item;
        private ShopCategoryView _parent;

        public ShopItemView(ShopCategoryView parent, ShopItem item)
        {
			InitializeComponent();
            _item = item;
            _parent = parent;

            BindingContext = this;

            var smallImage = this.FindByName<Activ8Image>("_smallImage");
            // The image name gets an "si_" prefix, so "clip.png" becomes "si_clip.png".
            smallImage.RawSource = "si_"+item.ImagePath;

            // In the test id, spaces and slashes become underscores and parentheses are dropped.
            // For example, "Belt Clip (Blue/Red)" becomes "Store_Belt_Clip_Blue_Red_TestID".
            var trackingIdBuilder = item.Title.Replace(" ", "_");
            trackingIdBuilder = trackingIdBuilder.Replace("(", string.Empty);
            trackingIdBuilder = trackingIdBuilder.Replace(")", string.Empty);
            trackingIdBuilder = trackingIdBuilder.Replace("/", "_");
            StyleId = "Store_" + trackingIdBuilder + "_TestID";
        }

        public ShopItem Item
        {
            get { return _item; }
        }

        /// <summary>
        /// The action and args are ignored; every click selects this item.
        /// </summary>
        public override void OnClickAction(string action, string[] args)
        {
            _parent.OnItemSelected(_item);
        }
    }

    public class DataTracker
    {
        public DataTracker(string l, int dt, int dp)
        {
            Label = l;
            DataType = dt;
            DataPos = dp;
        }

        public string Label { get; set; }
        public int DataType { get; set; }
        public int DataPos { get; set; }
    }
}
