using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// The list of entries of a side menu. An entry with a route opens that route at top level when
	/// tapped; an entry without one runs its callback. Entries with a route are the top levels,
	/// keyed by route, and TopSelected marks the one of the current route.
	/// </summary>
	public class Menu : StackLayout
	{
		public abstract class MenuItemBase : ContentView
		{
			public string Route { get; private set; }
			public Image notification_;

			Action callback_;
			bool defer_;
			bool selected_;
			Label label_;

			protected MenuItemBase(Menu menu, string text, string icon_filename, string route, Action callback, bool deferTapNotification, bool hasNotification)
			{
				Route = route;
				callback_ = callback;
				defer_ = deferTapNotification;

				var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10 };
				if (!String.IsNullOrEmpty(icon_filename)) {
					row.Children.Add(new Image { Source = icon_filename, HeightRequest = 30, WidthRequest = 30, VerticalOptions = LayoutOptions.Center });
				}
				label_ = new Label { Text = text, FontSize = 18, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
				row.Children.Add(label_);
				if (hasNotification) {
					notification_ = new Image { Source = "alert_icon", HeightRequest = 15, WidthRequest = 15, VerticalOptions = LayoutOptions.Center, IsVisible = false };
					row.Children.Add(notification_);
				}
				Content = row;
				Padding = new Thickness(10, 8);
				AccessibilityEffect.SetAccessibilityLabel(this, text);

				var tap = new TapGestureRecognizer();
				tap.Tapped += (sender, e) => Tapped(menu);
				GestureRecognizers.Add(tap);
				ForceSetSelected();
			}

			/// <summary>
			/// A route entry is marked at once unless its tap notification is deferred; then it is
			/// marked when the app reports the route through TopSelected.
			/// </summary>
			void Tapped(Menu menu)
			{
				if (callback_ != null) {
					callback_();
				} else if (Route != null) {
					if (!defer_) {
						menu.TopSelected(Route);
					}
					CommonApp.CurrentCommonApp.TopLevel(Route);
				}
			}

			public bool Selected {
				get { return selected_; }
				set {
					if (value != selected_) {
						selected_ = value;
						ForceSetSelected();
					}
				}
			}

			/// <summary>
			/// Applies the current theme's colours for the selected state.
			/// </summary>
			public void ForceSetSelected()
			{
				var theme = Theme.GetTheme();
				BackgroundColor = selected_ ? theme.MenuSelectedBGColor : theme.MenuBGColor;
				label_.TextColor = selected_ ? theme.MenuSelectedTextColor : theme.MenuTextColor;
			}
		}

		public class MenuItem : MenuItemBase
		{
			public MenuItem(Menu menu, string text, string icon_filename, string route, Action callback, bool deferTapNotification, bool hasNotification)
				: base(menu, text, icon_filename, route, callback, deferTapNotification, hasNotification)
			{
			}
		}

		public class ChildMenuItem : MenuItemBase
		{
			public ChildMenuItem(Menu menu, string text, string icon_filename, string route, Action callback, bool deferTapNotification, bool hasNotification)
				: base(menu, text, icon_filename, route, callback, deferTapNotification, hasNotification)
			{
			}

			public void UpdateColour()
			{
				ForceSetSelected();
			}
		}

		Dictionary<string, MenuItemBase> top_levels_ = new Dictionary<string, MenuItemBase>();
		List<MenuItemBase> non_top_levels_ = new List<MenuItemBase>();

		public Menu()
		{
			Orientation = StackOrientation.Vertical;
			BackgroundColor = Theme.GetTheme().MenuBGColor;
		}

		public MenuItemBase AddMenuEntry(string text, string icon_filename, string route = null, Action callback = null, bool deferTapNotification = false, bool hasNotification = false)
		{
			return Add(new MenuItem(this, text, icon_filename, route, callback, deferTapNotification, hasNotification));
		}

		public MenuItemBase AddChildMenuEntry(string text, string icon_filename, string route = null, Action callback = null, bool deferTapNotification = false, bool hasNotification = false)
		{
			return Add(new ChildMenuItem(this, text, icon_filename, route, callback, deferTapNotification, hasNotification));
		}

		MenuItemBase Add(MenuItemBase item)
		{
			Children.Add(item);
			if (item.Route != null) {
				top_levels_[item.Route] = item;
			} else {
				non_top_levels_.Add(item);
			}
			return item;
		}

		/// <summary>
		/// Marks the entry of the route (an argument after ':' is ignored) and unmarks the others.
		/// </summary>
		public void TopSelected(string route)
		{
			string name = route == null ? null : route.Split(':')[0].Trim();
			foreach (var item in top_levels_.Values) {
				item.Selected = (item.Route == route || item.Route == name);
			}
		}

		public Dictionary<string, MenuItemBase> GetTopLevels()
		{
			return top_levels_;
		}

		public List<MenuItemBase> GetNonTopLevels()
		{
			return non_top_levels_;
		}
	}
}
