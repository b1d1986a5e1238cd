/*
 * Connects the page's meal and drink tiles and two media-source toggle buttons to one shared click
 * handler. It also keeps the gallery or camera choice in step with the view model and a persisted
 * setting. The constructor looks up the named controls and assigns the handler to each of them.
 * When the binding context arrives, the view model is cached and the stored preference is replayed
 * through that same handler. The two toggle actions flip the button pair and call into the view
 * model, while every other action name is passed on to the image command.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Miberio.ViewModels;
using Miberio.Helpers;
using Miberio.Model.Entities;

namespace Miberio
{
    public partial class AddFoodDrinkView
    {
        /// <summary>
        /// Set only in OnBindingContextChanged; SetDefaultState and OnClickAction dereference it,
        /// so they depend on a binding context of this type being assigned first.
        /// </summary>
        AddFoodDrinkViewModel _vm;
        /// <summary>
        /// With _button_photo this forms a pair that OnClickAction keeps mutually exclusive, one
        /// true and the other false.
        /// </summary>
        Controls.Activ8ToggleButton _button_gallery;
        Controls.Activ8ToggleButton _button_photo;
        Grid _myButtons;

        public AddFoodDrinkView()
        {
            InitializeComponent();

            try
            {
                // Whatever action string a tile passes reaches OnClickAction; unless it is
                // "SelectGallery" or "SelectPhoto" it ends in AddFoodDrinkImageCommand.
                Controls.Activ8ClickableStackLayout cs;
                cs = this.Content.FindByName<Controls.Activ8ClickableStackLayout>("_breakfast");
                cs.ClickAction = OnClickAction;
                cs = this.Content.FindByName<Controls.Activ8ClickableStackLayout>("_lunch");
                cs.ClickAction = OnClickAction;
                cs = this.Content.FindByName<Controls.Activ8ClickableStackLayout>("_dinner");
                cs.ClickAction = OnClickAction;
                cs = this.Content.FindByName<Controls.Activ8ClickableStackLayout>("_snacks");
                cs.ClickAction = OnClickAction;

                cs = this.Content.FindByName<Controls.Activ8ClickableStackLayout>("_alcohol");
                cs.ClickAction = OnClickAction;
                cs = this.Content.FindByName<Controls.Activ8ClickableStackLayout>("_soft");
                cs.ClickAction = OnClickAction;

                _button_gallery = this.Content.FindByName<Controls.Activ8ToggleButton>("_gallery");
                _button_gallery.ClickAction = OnClickAction;
                // Gallery is shown selected until SetDefaultState replays the stored choice once
                // the binding context is set.
                _button_gallery.State = true;
                _button_photo = this.Content.FindByName<Controls.Activ8ToggleButton>("_photo");
                _button_photo.ClickAction = OnClickAction;
                _button_photo.State = false;
            }
            catch (Exception)
            {
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _vm = this.BindingContext as AddFoodDrinkViewModel;
            SetDefaultState();
        }

        void SetDefaultState() 
        {
            // Any stored value other than "gallery", including "photo" or an unset value, takes
            // the camera path.
            switch (Settings.DefaultMediaPicker)
            {
                case "gallery":
                    OnClickAction("SelectGallery", null);
                    break;
                default:  // camera
                    if (_vm.CameraIsAvailable) 
                    {
                        OnClickAction("SelectPhoto", null);
                    }
                    else 
                    {
                        // Falling back to gallery also rewrites the stored setting to "gallery"
                        // inside OnClickAction.
                        OnClickAction("SelectGallery", null);
                    }
                    break;
            }
        }

        public void OnClickAction(string action, string[] args)
        {
            switch (action)
            {
                case "SelectGallery":
                    _button_gallery.State = true;
                    _button_photo.State = false;
                    _vm.SelectGallery();
                    Settings.DefaultMediaPicker = "gallery";
                    break;
                case "SelectPhoto":
                    // Without a camera the request is ignored, so the buttons and the stored
                    // setting stay as they were.
                    if (_vm.CameraIsAvailable)
                    {
                        _button_gallery.State = false;
                        _button_photo.State = true;
                        _vm.SelectPhoto();
                        Settings.DefaultMediaPicker = "photo";
                    }
                    break;
                default:
                    _vm.AddFoodDrinkImageCommand.Execute(action);
                    break;
            }
        }
    }
}
