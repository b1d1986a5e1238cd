/*
 * Shows or hides a comment's attached photo and a loading spinner, depending on whether the bound
 * Message has a photo URL and whether the image is still loading. Both a new binding context and a
 * change in the image's IsLoading lead to RefreshImage, which sets the visibility of the image
 * container and the indicator.
 */
using System.ComponentModel;
using Miberio.Model.Entities;
using Xamarin.Forms;

namespace Miberio
{
    public partial class CommentView : StackLayout
    {

        readonly StackLayout _myImageContainer;
        readonly Image _myImage;
        readonly ActivityIndicator _myActivityIndicator;
        Message _comment;

        public CommentView()
        {
            InitializeComponent();

            _myImageContainer = _imageContainer;
            _myImage = _image;
            // Listening to the image itself lets the spinner swap back to the photo when loading
            // ends, with no further binding change.
            _myImage.PropertyChanged += HandlePropertyChanged;
            _myActivityIndicator = _activityIndicator;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any binding context that is not a Message becomes null here, and the early return
            // leaves the current visibility untouched.
            _comment = BindingContext as Message;

            if (_comment == null)
            {
                //comment not set, we just return
                return;
            }
            RefreshImage();
        }

        void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsLoading":
                    RefreshImage();
                    break;
            }
        }

        void RefreshImage()
        {
            // There are three states: no photo URL hides both, a loading image shows only the
            // running spinner, and a loaded image shows only the container.
            if (_comment == null || string.IsNullOrEmpty(_comment.PhotoImageUrl))
            {
                _myImageContainer.IsVisible = false;
                _myActivityIndicator.IsVisible = false;
            }
            else if (_myImage.IsLoading)
            {
                _myImageContainer.IsVisible = false;
                _myActivityIndicator.IsVisible = true;
                _myActivityIndicator.IsRunning = true;
            }
            else
            {
                _myImageContainer.IsVisible = true;
                _myActivityIndicator.IsVisible = false;
                _myActivityIndicator.IsRunning = false;
            }
        }
    }
}
