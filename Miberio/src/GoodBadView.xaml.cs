/*
 * Code-behind for a two-choice page. The constructor looks up the named good and bad clickable
 * layouts and routes their clicks to OnClickAction, which calls the matching method on the bound
 * GoodBadViewModel. LayoutChildren sizes the image to fill the height left above the button grid.
 */
using System;
using Miberio.Controls;
using Xamarin.Forms;

namespace Miberio
{
    public partial class GoodBadView : Activ8ContentPage
    {
        private GoodBadViewModel _vm;
        private Image _myImage;
        private Grid _myButtons;

        public GoodBadView()
        {
            InitializeComponent();
            try
            {
                var layout = Content.FindByName<Controls.Activ8ClickableStackLayout>("_goodchoice");
                layout.ClickAction = OnClickAction;

                layout = Content.FindByName<Controls.Activ8ClickableStackLayout>("_badchoice");
                layout.ClickAction = OnClickAction;

                _myImage = Content.FindByName<Image>("_image");
                _myButtons = Content.FindByName<Grid>("_grid");

            }
            catch (Exception)
            {

            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _vm = BindingContext as GoodBadViewModel;
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);

            // Example: a page height of 800 with a 200-high button grid gives the image 600. The
            // request is written only when it changes, because each write triggers another layout
            // pass.
            var newHeight = height - _myButtons.Height;
            if (_myImage.HeightRequest != newHeight)
            {
                _myImage.HeightRequest = newHeight;
            }
        }

        public void OnClickAction(string action, string[] args)
        {
            var vm = BindingContext as GoodBadViewModel;

            // Actions other than GoodChoice and BadChoice are ignored.
            switch (action)
            {
                case "GoodChoice":
                    vm.GoodChoiceMade();
                    break;
                case "BadChoice":
                    vm.BadChoiceMade();
                    break;
            }
        }
    }
}
