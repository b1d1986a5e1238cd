/*
 * Code-behind for the post page. It wires named XAML controls to handlers and passes their actions
 * on to the PostMessageViewModel held in BindingContext. The gallery and camera toggles both go to
 * OnClickAction, which picks a view-model command by the action string. The page listens for
 * SelectedImage changes and shows the image container when a picture arrives. Removing a picture
 * runs the view model's RemoveCommand and hides the container again. Posting first checks that
 * there is text or an image, then runs PostMessageCommand.
 */
using Xamarin.Forms;
using Miberio.Controls;
using Miberio.ViewModels;
using System;
using System.ComponentModel;

namespace Miberio
{
    public partial class PostMessageView : Activ8ContentPage
	{

        Activ8ToggleButton _button_gallery, _button_photo;        
        Controls.Activ8ClickableLabel _label_addPicture;
        Controls.Activ8ClickableStackLayout _layout_removePicture;
		PostMessageViewModel _binding;
         
		StackLayout _layout_imageContainer;
		Editor _editor_messageText;

		public PostMessageView ()
		{
			InitializeComponent ();

			_button_gallery = this._gallery;
            _button_gallery.ClickAction = OnClickAction;
            _button_gallery.State = false;

            _button_photo = this._photo;
            _button_photo.ClickAction = OnClickAction;
            _button_photo.State = false;

            Activ8Button _button_postMessage = this._postMessage;
            _button_postMessage.Clicked += OnPostMessage;

            _label_addPicture = this._addPicture;
			_label_addPicture.ClickAction = OnAddPicture;

            _layout_removePicture = this._removePicture;
			_layout_removePicture.ClickAction = OnRemovePicture;

			_layout_imageContainer = this._imageContainer;
			_editor_messageText = this._messageText;

			// KeyboardFlags.All turns on sentence capitalisation, spellcheck and suggestions
			// together.
			_editor_messageText.Keyboard = Keyboard.Create (KeyboardFlags.All);

		}

		protected override void OnBindingContextChanged ()
		{
			
			// BindingContext is expected to be a PostMessageViewModel. The handler is subscribed
			// each time the context changes to one; any other context, or null, is not.
			_binding = BindingContext as PostMessageViewModel;
			if (_binding != null)
				_binding.PropertyChanged += HandlePropertyChanged;

			base.OnBindingContextChanged();
			
		}


		void HandlePropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName) {

			// Only a non-null image is handled here. When the image is cleared, nothing happens in
			// this handler, so OnRemovePicture hides the container and resets the label itself.
			case "SelectedImage":
				//show label
				if (_binding.SelectedImage != null) {					
					_layout_imageContainer.IsVisible = true;
					_label_addPicture.Text = "Change picture";

				}
				break;
			}

		}


		public void OnRemovePicture(string action, string[] args){
			_binding.RemoveCommand.Execute (null);

			// The view state is reset here, after the command runs, because the property handler
			// ignores a null SelectedImage.
			_layout_imageContainer.IsVisible = false;
			_label_addPicture.Text = "Add a picture";
		}

		public void OnAddPicture(string action, string[] args){
		}


		public void OnPostMessage(object sender, EventArgs e)
		{			
			
			//validation
			if (_binding.MessageText.Length < 1 && _binding.SelectedImage == null) {
				DisplayAlert ("Error", "Your message must contain at least one character or a photo", "OK");
				return;
			}

			_binding.PostMessageCommand.Execute (null);

		}

		public void OnClickAction(string action, string[] args){
             
            // The view model is read from BindingContext again here rather than from _binding.
            var viewModel = this.BindingContext as PostMessageViewModel;
            
            switch(action){
                case "SelectGallery":
                viewModel.PhotoGalleryCommand.Execute(null);
                break;
                case "SelectPhoto":
                    // If the device reports no camera, tapping the photo toggle does nothing.
                    if(viewModel.CameraIsAvailable)
                        viewModel.TakePictureCommand.Execute(null);
                break;
            }
         }

    }
}
