/*
 * Page that shows one message with its photo and its comments, driven by a MessageDetailViewModel.
 * The constructor looks up controls from the XAML by name. One handler receives property-change
 * events from both the view model and the image, and either rebuilds the comment list or switches
 * the image and spinner visibility. Every layout pass runs the same visibility checks again, and
 * the post-comment button forwards to the view model's command.
 */
using System;

using Xamarin.Forms;
using Miberio.Model.Entities;
using Miberio.Interfaces;
using Miberio.Controls;
using Miberio.Helpers;
using Miberio.ViewModels;
using System.Collections.Generic;

namespace Miberio
{
	public partial class MessageDetailView : Activ8ContentPage
	{
		StackLayout _comments;
		StackLayout _myImageContainer;
		Image _myImage;
		ActivityIndicator _myActivityIndicator;
		/// <summary>
		/// Set to true after the first build, so later Comments changes clear and rebuild the list.
		/// </summary>
		bool _comments_added;
		Miberio.ViewModels.MessageDetailViewModel _binding;
		Activ8Button _postCommentButton;

		public MessageDetailView ()
		{
			InitializeComponent ();
			_comments = this.Content.FindByName<StackLayout> ("_commentsContainer");
			_myImageContainer = this.Content.FindByName<StackLayout> ("_imageContainer");
			_myImage = this.Content.FindByName<Image> ("_image");
			_myActivityIndicator = this.Content.FindByName<ActivityIndicator> ("_activityIndicator");
			// Image changes such as IsLoading go to the same handler as view model changes, so the
			// spinner is swapped for the image when loading ends.
			_myImage.PropertyChanged += HandlePropertyChanged;
			this._comments_added = false;

			_postCommentButton = this.Content.FindByName<Activ8Button> ("_postComment");
			_postCommentButton.Clicked += PostComment;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
		}

		public void PostComment(object sender,EventArgs e)
		{
			// Needs the binding context to have been set first. The parameter is null because the
			// command reads the current message itself.
			this._binding.PostMessageCommand.Execute (null);
		}

		/// <summary>
		/// Expects a MessageDetailViewModel. Any other context, or null, is not subscribed to.
		/// Each binding change adds another subscription, and earlier ones are never
		/// removed.
		/// </summary>
		protected override void OnBindingContextChanged ()
		{
			_binding = this.BindingContext as MessageDetailViewModel;
			if (_binding != null)
				_binding.PropertyChanged += HandlePropertyChanged;

			base.OnBindingContextChanged ();
		}

		void HandlePropertyChanged (object sender,System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "IsLoading":
					this.RefreshImage();
					break;
				case "Comments":
					// Rebuilds the child views first, then hides the container if the new list is
					// empty.
					AddComments (_binding.Comments);
					RefreshComments ();
					break;
				case "PhotoImageUrl":
					RefreshImage ();
					break;

			}
		}

		void AddComments(List<Message> Comments)
		{
			// On later calls the old views are removed first; without this, new comments would be
			// appended after the previous list and its separator.
			if (_comments_added) {
				_comments.Children.Clear ();
			}

			foreach (Message comment in Comments) {
				CommentView _myComment = new CommentView ();
				_comments.Children.Add (_myComment);
				_myComment.BindingContext = comment;
			}

			// A 2-unit mid-grey line closes the list and is added even when there are no comments;
			// in that case RefreshComments hides the whole container.
			var boxView = new BoxView ();
			boxView.BackgroundColor = UI.ColorMidGrey;
			boxView.HeightRequest = 2;
			boxView.HorizontalOptions = LayoutOptions.FillAndExpand;
			boxView.VerticalOptions = LayoutOptions.Start;
			_comments.Children.Add (boxView);

			_comments_added = true;
		}

		void RefreshImage()
		{
			// Three states: with no URL, both image and spinner are hidden; with a URL that is
			// still loading, only the running spinner shows; once it has loaded, the image shows
			// and the spinner stops. The URL is read from CurrentMessage, not from the view
			// model's own PhotoImageUrl property.
			if (String.IsNullOrEmpty (_binding.CurrentMessage.PhotoImageUrl)) {
				_myImageContainer.IsVisible = false;
				_myActivityIndicator.IsVisible = false;
			} else {
				if (_myImage.IsLoading) {
					_myImageContainer.IsVisible = false;
					_myActivityIndicator.IsVisible = true;
					this._myActivityIndicator.IsRunning = true;
				} else {
					_myImageContainer.IsVisible = true;
					_myActivityIndicator.IsVisible = false;
					this._myActivityIndicator.IsRunning = false;
				}
			}
		}

		void RefreshComments()
		{
			// A count can't be negative, so this amounts to an emptiness check.
			if (_binding.Comments.Count <= 0) {
				this._comments.IsVisible = false;
			} else {
				this._comments.IsVisible = true;
			}
		}

		protected override void LayoutChildren (double x, double y, double width, double height)
		{
			// Runs before each layout pass so visibility matches the current state even when no
			// change event has arrived.
			RefreshComments ();
			RefreshImage ();
			base.LayoutChildren (x, y, width, height);
		}
	}
}
