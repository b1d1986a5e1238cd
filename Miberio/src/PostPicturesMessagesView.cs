/*
 * Code-behind for a page where the user writes a message, can attach a picture and picks one or
 * more groups to post it to. The constructor looks up named XAML elements and wires their click
 * handlers. Once a PostPicturesMessagesViewModel is set as binding context, the page listens to
 * its property changes to build the group checkbox list and to show the picture area. Group
 * checkboxes pass each toggle to the view model's add and remove commands. The post button checks
 * the input on the page before running the view model's command that posts to every selected
 * group.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Miberio.ViewModels;
using Xamarin.Forms;
using Miberio.Entities;
using Miberio.Services;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	public partial class PostPicturesMessagesView : Controls.Activ8ContentPage
	{
        /// <summary>
        /// Gallery and camera toggles; both start unset and share OnClickAction, which tells them
        /// apart by the action string they send.
        /// </summary>
        private Controls.Activ8ToggleButton _button_gallery;
        private Controls.Activ8ToggleButton _button_photo;
        private Controls.Activ8ClickableLabel _label_addPicture;
        private Controls.Activ8ClickableStackLayout _layout_removePicture;
        PostPicturesMessagesViewModel _binding;
        StackLayout _layout_imageContainer;
        StackLayout _layout_groupsContainer;
        Controls.Activ8ClickableStackLayout _layout_groupsHeader;
        Image _image_disclosure;
        Editor _editor_messageText;


        public PostPicturesMessagesView ()
		{
            InitializeComponent ();

            _button_gallery = this.Content.FindByName<Controls.Activ8ToggleButton>("_gallery");
            _button_gallery.ClickAction = OnClickAction;
            _button_gallery.State = false;

            _button_photo = this.Content.FindByName<Controls.Activ8ToggleButton>("_photo");
            _button_photo.ClickAction = OnClickAction;
            _button_photo.State = false;

            var postButton = this.Content.FindByName<Controls.Activ8Button>("_postMessage");
            postButton.Clicked += OnPostMessage;

            _label_addPicture = this.Content.FindByName<Controls.Activ8ClickableLabel>("_addPicture");
            _label_addPicture.ClickAction = OnAddPicture;

            _layout_removePicture = this.Content.FindByName<Controls.Activ8ClickableStackLayout>("_removePicture");
            _layout_removePicture.ClickAction = OnRemovePicture;

            _layout_imageContainer = this.Content.FindByName<StackLayout>("_imageContainer");
            _layout_groupsContainer = this.Content.FindByName<StackLayout>("_groupsContainer");

            _layout_groupsHeader = this.Content.FindByName<Controls.Activ8ClickableStackLayout>("_groupsHeader");
            _layout_groupsHeader.ClickAction = OnToggleGroupList;

            _image_disclosure = this.Content.FindByName<Image>("_disclosure");

            _editor_messageText = this.Content.FindByName<Editor>("_messageText");
            // Builds a keyboard with every KeyboardFlags option turned on for the message editor.
            _editor_messageText.Keyboard = Keyboard.Create(KeyboardFlags.All);
        }



        protected override void OnBindingContextChanged()
        {
            // The as-cast gives null for any other binding context type; the subscription below
            // routes Groups and SelectedImage changes from the view model to
            // HandlePropertyChanged.
            _binding = this.BindingContext as PostPicturesMessagesViewModel;

            _binding.PropertyChanged += HandlePropertyChanged;

            base.OnBindingContextChanged();
        }

        void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Groups":
                    AddGroups();
                    break;
                case "SelectedImage":
                    // Only a non-null image shows the picture area; hiding it again is done by
                    // OnRemovePicture, not here.
                    if (_binding.SelectedImage != null)
                    {
                        _layout_imageContainer.IsVisible = true;
                        _label_addPicture.Text = "Change picture";
                    }
                    break;
            }
        }

        void AddGroups()
        {
            var groups = _binding.Groups;

            // An empty list adds no rows and leaves the group list's visibility as it was.
            if (groups.Count == 0)
            {
                return;
            }

            foreach(Group group in groups)
            {
                var gView = new GroupCheckboxView(group);
                gView.ToggleAction = OnToggleGroup;
                // Gives each checkbox a test identifier built from the group name with spaces
                // turned into underscores, so a group named Running Club gets
                // PostPicturesMessages_GroupRunning_Club_TestId.
                gView.StyleId = "PostPicturesMessages_Group" + group.GroupName.Replace(" ", "_") + "_TestId";
                _layout_groupsContainer.Children.Add(gView);
            }

            // Opens the list once rows exist so the user sees the groups to choose from.
            ShowGroupList();
        }

        public void OnToggleGroup(Group group, bool isSelected)
        {
            // Selection state lives in the view model; the view only passes each checkbox change
            // to the matching command.
            if (isSelected)
            {
                _binding.GroupAddCommand.Execute(group);
            }
            else
            {
                _binding.GroupRemoveCommand.Execute(group);
            }
        }

        //group list toggle
        public void OnToggleGroupList(string action, string[] args)
        {
            // The container's visibility is the only record of whether the list is open, so each
            // header click flips it and the disclosure image follows.
            if (_layout_groupsContainer.IsVisible)
            {
                HideGroupList();
            }
            else 
            {
                ShowGroupList();
            }
        }

        public void HideGroupList()
        {
            _layout_groupsContainer.IsVisible = false;
            _image_disclosure.Source = "disclosure_off.png";
        }

        public void ShowGroupList()
        {
            _layout_groupsContainer.IsVisible = true;
            _image_disclosure.Source = "disclosure_on.png";
        }

        public void OnRemovePicture(string action, string[] args)
        {
            // Clears the image in the view model, then returns the picture area and the link text
            // to their no-picture state.
            _binding.RemoveCommand.Execute(null);
            _layout_imageContainer.IsVisible = false;
            _label_addPicture.Text = "Add a picture";
        }

        public void OnAddPicture(string action, string[] args)
        {

        }

        public void OnPostMessage(object sender, EventArgs e)
        {
            // Posting needs text or an image, plus at least one selected group; each failed check
            // shows an alert and returns before the view model's command runs.
            if (_binding.MessageText.Length < 1 &&  _binding.SelectedImage == null)
            {
                DisplayAlert("Error", "Your message must contain at least one character or a photo", "OK");
                return;
            }

            if (_binding.GetSelectedGroupsTotal() < 1)
            {
                DisplayAlert("Error", "You must select at least one group to post your message to", "OK");
                return;
            }

            _binding.PostMultipleMessagesCommand.Execute(null);
        }

     
        public void OnClickAction(string action, string[] args)
        {
            // PostPicturesMessagesViewModel derives from PostMessageViewModel, so the gallery and
            // camera commands come from that base type.
            var b = this.BindingContext as PostMessageViewModel;

            switch (action)
            {
                case "SelectGallery":
                    b.PhotoGalleryCommand.Execute(null);
                    break;
                case "SelectPhoto":
                    // With no camera available the photo toggle does nothing.
                    if (b.CameraIsAvailable)
                    {
                        b.TakePictureCommand.Execute(null);
                    }
                    break;
            }



        }
	}
}
