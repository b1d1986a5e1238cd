/*
 * Shows a slide made of title, top and bottom text, two buttons and a content area. The content
 * area holds either an image named by the model or a view the model supplies. SetState copies a
 * model onto the controls and hides any text or button whose value is empty. The actions from
 * AppearAction and DisappearAction track whether the page is shown. While it is shown, swapping
 * content calls the old view's "DisappearAction" and then the new view's "AppearAction", both
 * looked up through PropertiesEx.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
	public partial class GenericPage : StackLayout
	{
		/// <summary>
		/// Replaced on every SetState call; the button handlers always act on the model set last.
		/// </summary>
		private GenericState model_;

		private View current_image_view_;

		/// <summary>
		/// Caches the image view so that setting the same image name again reuses it instead of
		/// building a new Image.
		/// </summary>
		private string current_image_name_ = string.Empty;

		/// <summary>
		/// Changed only by the appear and disappear actions; it decides whether content swaps
		/// forward those calls.
		/// </summary>
		private bool has_appeared_ = false;
		
		public GenericPage (GenericState model)
		{
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent ();

			_button1.Clicked += Button1Clicked;
			_button2.Clicked += Button2Clicked;

			SetState (model);
		}

		public System.Action AppearAction
		{
			get
			{      
				// Each get returns a new delegate that marks the page shown and runs the current
				// content's own action, if it has one.
				return () =>
				{
					has_appeared_ = true;
					if (_content.Content != null) {
						System.Action action = PropertiesEx.GetAction (_content.Content, "AppearAction", null);
						if (action != null) {
							action();
						}
					}
				};
			}
		}

		public System.Action DisappearAction
		{
			get
			{      
				return () =>
				{
					has_appeared_ = false;
					if (_content.Content != null) {
						System.Action action = PropertiesEx.GetAction (_content.Content, "DisappearAction", null);
						if (action != null) {
							action();
						}
					}
				};
			}
		}



		public void SetState(GenericState model)
		{
			model_ = model;

			_button1.Text = model_.Button1Label;
			_button2.Text = model_.Button2Label;

			_title_text.Text = model.TitleText;
			_top_text.Text = model_.TopText;
			_bottom_text.Text = model_.BottomText;
			_title_text.IsVisible = !string.IsNullOrEmpty(model.TitleText);
			_top_text.IsVisible = !string.IsNullOrEmpty(model.TopText);
			_bottom_text.IsVisible = !string.IsNullOrEmpty(model.BottomText);
			_button1.IsVisible = !string.IsNullOrEmpty(model_.Button1Label);
			_button2.IsVisible = !string.IsNullOrEmpty(model_.Button2Label);

			Padding = model_.SlidePadding; 

			// A non-empty Image takes priority, and model Content is then ignored.
			if (!string.IsNullOrEmpty(model_.Image)) {
				// For example, setting "a.png" twice skips creation, and since the content already
				// is the cached view, no actions fire.
				if (!model_.Image.Equals (current_image_name_)) {
					current_image_view_ = new Xamarin.Forms.Image
					{
						Aspect = Aspect.AspectFit,
						Source = model_.Image
					};
					current_image_name_ = model_.Image;
				}
				if (_content.Content != current_image_view_) {
					if (has_appeared_ && _content.Content != null) {
						System.Action action = PropertiesEx.GetAction (_content.Content, "DisappearAction", null);
						if (action != null) {
							action();
						}
					}
					_content.Content = current_image_view_;
					if (has_appeared_ && _content.Content != null) {
						System.Action action = PropertiesEx.GetAction (_content.Content, "AppearAction", null);
						if (action != null) {
							action();
						}
					}
				}
				_content.IsVisible = true;
			}
			else {
				// Clearing the cache means a later image, even with the same name, gets a fresh
				// view.
				current_image_view_ = null;
				current_image_name_ = null;
				if (model_.Content != null) {
					if (model_.Content != _content.Content) {
						if (has_appeared_ && _content.Content != null) {
							System.Action action = PropertiesEx.GetAction (_content.Content, "DisappearAction", null);
							if (action != null) {
								action();
							}
						}
						_content.Content = model_.Content;
						if (has_appeared_ && _content.Content != null) {
							System.Action action = PropertiesEx.GetAction (_content.Content, "AppearAction", null);
							if (action != null) {
								action();
							}
						}
					}
					_content.IsVisible = true;
				}
				else {
					// With neither an image nor content, the old view is notified and the area is
					// emptied and hidden.
					if (has_appeared_ && _content.Content != null) {
						System.Action action = PropertiesEx.GetAction (_content.Content, "DisappearAction", null);
						if (action != null) {
							action();
						}
					}
					_content.Content = null;
					_content.IsVisible = false;
				}
			}
		}

		private void Button1Clicked (object sender, EventArgs args) {
			model_.OnButton1 ();
		}
		private void Button2Clicked (object sender, EventArgs args) {
			model_.OnButton2 ();
		}
	}
}
