/*
 * Page content that shows a logo, progress label and spinner over a hidden Activ8WebView until
 * loading reports completion, then reveals the web view and drops the overlay. The inner view's
 * appear action is PageLoaded, so progress from Activ8WebView.PageAppeared drives the label. Menu
 * and disappear actions come straight from the web view, and any property change on it is
 * re-raised here as a Title change.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
	public class Activ8WebViewWrapper : AbsoluteLayout
	{
		private string help_;

		protected Activ8WebView web_view_;
		private StackLayout loading_overlay_;

		private bool page_loaded_;

		private string title_;

		private Label label_;

		public Activ8WebViewWrapper(string url, string title, string help_url, System.Action disappear_action, System.Action<string, string> custom_action) {

			BackgroundColor = Color.White;

			CommonApp.CurrentCommonApp.Log("Opening url: {0}", url);

			help_ = help_url;
			title_ = title;
			page_loaded_ = false;

			loading_overlay_ = new StackLayout();
			web_view_ = new Activ8WebView(url, help_url, disappear_action, PageLoaded, custom_action);
			web_view_.IsVisible = false;
			web_view_.PropertyChanged += UpdateButtons;

			label_ = new Label();
			label_.Text = string.Format(Vernacular.Catalog.GetString("Loading... {0}%"), 0);
			label_.TextColor = Theme.GetTheme().PageTextColor;
			label_.HorizontalOptions = LayoutOptions.FillAndExpand;
			label_.HorizontalTextAlignment = TextAlignment.Center;
			label_.FontSize = 20;
			var logo = new Image {
				Source = "a8_navbar_logo",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
			};

			var spinner = new ActivityIndicator {
				IsRunning = true,
				Color = Colors.A8_PINK_X,
				WidthRequest = 50,
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.EndAndExpand,
			};

			loading_overlay_.Children.Add(logo);
			loading_overlay_.Children.Add(label_);
			loading_overlay_.Children.Add(spinner);

			// The web view fills the whole layout; the overlay is placed by proportions, centred
			// across, 40% down, half the width and a quarter of the height.
			Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(web_view_, new Rectangle(0d, 0d, 1d, 1d));
			Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(web_view_, AbsoluteLayoutFlags.All);

			Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(loading_overlay_, new Rectangle(0.5, 0.4, 0.5, 0.25));
			Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(loading_overlay_, AbsoluteLayoutFlags.All);

			Children.Add(web_view_);
			Children.Add(loading_overlay_);
		}

		private void UpdateButtons(object sender, EventArgs args) {
			OnPropertyChanged("Title");
		}

		/// <summary>
		/// Example: progress 0.456 shows "Loading... 46%"; progress of 1 or more reveals the view
		/// and removes the overlay once, and page_loaded_ makes later reports of 1 do nothing.
		/// </summary>
		private void PageLoaded(double progress) {
			if (progress < 1) {
				label_.Text = string.Format(Vernacular.Catalog.GetString("Loading... {0}%"),
							(progress * 100d).ToString("N0"));
			} else if (!page_loaded_) {
				page_loaded_ = true;
				web_view_.IsVisible = true;
				Children.Remove(loading_overlay_);
			}
		}

		public System.Action MenuAction {
			get {
				return web_view_.MenuAction;
			}
		}

		public System.Action DisappearAction {
			get {
				return web_view_.DisappearAction;
			}
		}

		/// <summary>
		/// Unlike the inner view's HelpAction, this opens the route "help/#/" followed by the help
		/// id as a web page titled from the page title plus "Help".
		/// </summary>
		public System.Action HelpAction {
			get {
				return String.IsNullOrEmpty(help_) ? null : (System.Action)(() => {
					CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage(string.Format("help/#/{0}", help_),
										Vernacular.Catalog.GetString(string.Format("{0} Help", title_))), Direction.RightToLeft);
				});
			}
		}

		public string Title {
			get {
				return title_;
			}
		}
	}
}
