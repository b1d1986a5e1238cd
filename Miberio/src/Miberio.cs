/*
 * Stacks views in a clipped container that slides pages in and out, builds a tab layout on top of
 * that stack, and wraps a NavigationView in a page. SlidingView treats its last child as the top:
 * Push, Pop, Replace and Top animate through SetTopPage. They then fire disappearing, removed and
 * appearing hooks, which invoke per-view actions looked up by name and notify an optional Monitor.
 * TabLayout is the Monitor of its own SlidingView and copies title, edit, help and action values
 * from the current top view whenever that view changes. OuterViewWrapper sets accessibility flags
 * on each incoming view before forwarding the call.
 */
using System;
using System.Net.Http;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Miberio {
	public class SlidingView : Layout<View> {
		/// <summary>
		/// Callbacks for a Monitor: TopViewChanged after a view becomes the top, ViewDisappearing
		/// when a view stops being the top, ViewRemoved after a view leaves Children.
		/// </summary>
		public interface Delegate {
			void TopViewChanged(View top_view);
			void ViewRemoved(View old_view);
			void ViewDisappearing(View old_view);
		}

		/// <summary>
		/// Optional; each notification is skipped while it is null.
		/// </summary>
		public Delegate Monitor { get; set; }

		/// <summary>
		/// Last rectangle given to LayoutChildren; a width of zero means no layout has happened
		/// yet, so SetTopPage neither places nor animates views.
		/// </summary>
		private Rectangle bounds_ = new Rectangle(0,0,0,0);

		/// <summary>
		/// Stored on each pushed view so Pop can slide that view out the opposite way; it defaults
		/// to None.
		/// </summary>
		BindableProperty direction_prop = BindableProperty.Create("PushDirection", typeof(Direction), typeof(SlidingView), Direction.None, BindingMode.OneWay);
		private string _default_title;

		public SlidingView() {
			IsClippedToBounds = true;
		}

		public View CurrentTop() {
			int depth = Children.Count;
			if (depth == 0) {
				return null;
			}
			return Children[depth - 1];
		}

		public int Depth => Children.Count;

		/// <summary>
		/// Maps a push direction to its opposite, e.g. a view pushed BottomToTop is popped
		/// TopToBottom; None and unknown values map to None.
		/// </summary>
		private Direction Reverse(Direction dir) {
			switch(dir) {
			case Direction.None:
				return Direction.None;
			case Direction.BottomToTop:
				return Direction.TopToBottom;
			case Direction.TopToBottom:
				return Direction.BottomToTop;
			case Direction.LeftToRight:
				return Direction.RightToLeft;
			case Direction.RightToLeft:
				return Direction.LeftToRight;
			default:
				return Direction.None;
			}
		}

		private void ButtonsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args) {
			UpdateButtons();
		}

		/// <summary>
		/// UpdateButtons runs before the null check, so the header values refresh even when no view
		/// appears; the subscription keeps them current as the new top changes.
		/// </summary>
		protected virtual void FireAppearing(View view) {
			UpdateButtons();
			if (view != null) {
				view.PropertyChanged += ButtonsChanged;
				view.GetAction("AppearAction")?.Invoke();
				if (Monitor != null) {
					Monitor.TopViewChanged(view);
				}
			}
		}

		protected virtual void FireRemoved(View view) {
			if (view != null) {
				view.PropertyChanged += ButtonsChanged;
				view.GetAction("RemoveAction")?.Invoke();
				if (Monitor != null) {
					Monitor.ViewRemoved(view);
				}
			}
		}

		/// <summary>
		/// These delegates look up the current top when invoked, not when read, so a caller holding
		/// one reaches whichever view is on top at that later moment; MenuAction instead resolves
		/// the top at read time.
		/// </summary>
		public Action DisappearAction {
			get {
				return OnDisappeared;
			}
		}
		public Action MenuAction {
			get {
				var top = CurrentTop();
				return top?.GetAction("MenuAction");
			}
		}
		public Action AppearAction {
			get {
				return OnAppeared;
			}
		}

		public Action RemoveAction {
			get {
				return OnRemoved;
			}
		}

		protected virtual void OnDisappeared() {
			var top = CurrentTop();
			if (top != null) {
				top.GetAction("DisappearAction")?.Invoke();
			}
		}

		protected virtual void OnRemoved() {
			var top = CurrentTop();
			if (top != null) {
				top.GetAction("RemoveAction")?.Invoke();
			}
		}

		protected virtual void OnAppeared() {
			var top = CurrentTop();
			if (top != null) {
				top.GetAction("AppearAction")?.Invoke();
			}
		}

		protected virtual void FireDisappearing(View view) {
			if (view != null) {
				view.PropertyChanged -= ButtonsChanged;
				view.GetAction("DisappearAction")?.Invoke();
				if (Monitor != null) {
					Monitor.ViewDisappearing(view);
				}
			}
		}

		/// <summary>
		/// A lone root cannot be popped. The old top stays in Children during the slide and is
		/// removed only afterwards, then it disappears, is removed and the new top appears, in that
		/// order.
		/// </summary>
		public async Task Pop() {
			int depth = Children.Count;
			if (depth < 2) {
				return;
			}
			View old_top = Children[depth - 1];
			Direction dir = (Direction)old_top.GetValue(direction_prop);
			View new_top = Children[depth - 2];
			await SetTopPage(old_top, new_top, Reverse(dir));
			Children.Remove(old_top);
			FireDisappearing(old_top);
			FireRemoved(old_top);
			FireAppearing(new_top);
		}

		/// <summary>
		/// The view joins Children before the animation so it is in the tree while it slides in; on
		/// an empty stack old_view is null and SetTopPage only places the view.
		/// </summary>
		public async Task Push(View view, Direction dir) {
			View old_view = CurrentTop();
			Children.Add(view);
			view.SetValue(direction_prop, dir);
			await SetTopPage(old_view, view, dir);
			FireDisappearing(old_view);
			FireAppearing(view);
		}

		/// <summary>
		/// Push has already fired disappearing for the old top, so only the removed event is added
		/// here; if the stack was empty, depth is 1 and nothing is removed.
		/// </summary>
		public async Task Replace(View view, Direction dir = Direction.RightToLeft) {
			await Push(view, dir);
			int depth = Children.Count;
			if (depth < 2) {
				return;
			}
			View old_view = Children[depth - 2];
			Children.Remove(old_view);
			FireRemoved(old_view);
		}

		/// <summary>
		/// Removes from the bottom until only the new view is left, e.g. [A,B] becomes [A,B,C]
		/// after the push, then A and then B are removed.
		/// </summary>
		public async Task Top(View content_view) {
			await Push(content_view, Direction.None);
			while(Children.Count > 1) {
				View old_view = Children[0];
				Children.RemoveAt(0);
				FireRemoved(old_view);
			}
		}

		/// <summary>
		/// Fallback for UpdateButtons when the top view supplies no Title; changing it refreshes
		/// the header values at once.
		/// </summary>
		public string DefaultTitle {
			get {
				return _default_title;
			}
			set {
				if (value != _default_title) {
					_default_title = value;
					UpdateButtons();
				}
			}
		}

		public Action EditAction { get;  private set; }

		public virtual Action HelpAction { get; private set; }

		public bool BadgeEdit { get; private set; }

		public string EditLabel { get; private set; }

		public string Title { get; private set; }

		/// <summary>
		/// Reads named values from the top view, or clears them all on an empty stack; only Title
		/// raises a change notification.
		/// </summary>
		private void UpdateButtons() {
			View view = CurrentTop();
			if (view == null) {
				EditAction = null;
				HelpAction = null;
				EditLabel = null;
				Title = null;
				BadgeEdit = false;
			} else {
				EditAction = view.GetAction("EditAction");
				HelpAction = view.GetAction("HelpAction");
				EditLabel = view.GetString("EditLabel");
				Title = view.GetString("Title", _default_title);
				BadgeEdit = view.GetBool("BadgeEdit");
			}
			OnPropertyChanged(nameof(Title));
		}

		/// <summary>
		/// Without an old view there is nothing to animate, so the new view is only placed. With
		/// unknown bounds the method returns and LayoutChildren places the top child later.
		/// </summary>
		private async Task SetTopPage(View old_view, View new_view, Direction direction) {
			if (old_view == null) {
				if (bounds_.Width != 0) {
					new_view.Layout(bounds_);
				}
				return;
			}
			if (bounds_.Width == 0) {
				return;
			}

			// Off-screen rectangles one full width or height away on each side.
			var right_bounds = bounds_.Offset(bounds_.Width, 0);
			var left_bounds = bounds_.Offset(-bounds_.Width, 0);
			var top_bounds = bounds_.Offset(0, -Bounds.Height);
			var bottom_bounds = bounds_.Offset(0, Bounds.Height);
			uint animation_length = AnimateDelays.TOTALDELAY - AnimateDelays.DELAYREDUCTION;
			old_view.Layout(bounds_);
			// None brings the new view in from the right and moves the old one out to the left;
			// any value not matched below, RightToLeft included, just places the new view without
			// animation.
			if(direction == Direction.None) {
				new_view.Layout(right_bounds);
				Task t1 = new_view.LayoutTo(bounds_, animation_length);
				Task t2 = old_view.LayoutTo(left_bounds, animation_length);
				// Awaiting both slides makes Push and Pop fire their events only after the
				// animation ends.
				await Task.WhenAll(new List<Task>() { t1, t2 });
			} else if(direction == Direction.LeftToRight) {
				new_view.Layout(left_bounds);
				Task t1 = new_view.LayoutTo(bounds_, animation_length);
				Task t2 = old_view.LayoutTo(right_bounds, animation_length);
				await Task.WhenAll(new List<Task>() { t1, t2 });
			} else if(direction == Direction.BottomToTop) {
				new_view.Layout(bottom_bounds);
				Task t1 = new_view.LayoutTo(bounds_, animation_length);
				Task t2 = old_view.LayoutTo(top_bounds, animation_length);
				await Task.WhenAll(new List<Task>() { t1, t2 });
			} else if(direction == Direction.TopToBottom) {
				new_view.Layout(top_bounds);
				Task t1 = new_view.LayoutTo(bounds_, animation_length);
				Task t2 = old_view.LayoutTo(bottom_bounds, animation_length);
				await Task.WhenAll(new List<Task>() { t1, t2 });
			} else {
				new_view.Layout(bounds_);
			}
		}

		/// <summary>
		/// Equal bounds skip the work; only the top child is laid out, so lower children keep their
		/// last positions.
		/// </summary>
		protected override void LayoutChildren(double x, double y, double width, double height) {
			Rectangle new_bounds = new Rectangle(x, y, width, height);
			if (new_bounds.Equals(bounds_)) { 
				return;
			}
			bounds_ = new_bounds;
			if (Children.Count > 0) {
				LayoutChildIntoBoundingRegion(Children[Children.Count - 1], bounds_);
			}

		}

	}

	/// <summary>
	/// A tab bar stacked above a SlidingView; it mirrors the header values of whatever page the
	/// SlidingView shows.
	/// </summary>
	public class TabLayout : StackLayout, SlidingView.Delegate, IThemeChangedSubscriber {
		public class TabDefinition {
			public string Label { get; set; }
			public Func<View> Factory { get; set; }
		}

		interface ITabBar {
			void SetSelected(int index);
		}

		/// <summary>
		/// One grid row with an equal star-width column per tab, each holding a latching button.
		/// </summary>
		class FixedTabBar : Grid, ITabBar {
			TabLayout main_view_;
			/// <summary>
			/// True while code switches buttons, so ToggledOn events from those changes do not call
			/// JumpToPage again.
			/// </summary>
			bool protect_;
			public FixedTabBar(TabLayout main_view, List<TabDefinition> new_tabs, int initial_tab = 0) {
				main_view_ = main_view;
				ColumnSpacing = 0;
				RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
				int index = 0;
				protect_ = true;
				foreach(TabDefinition tab in new_tabs) {
					PinkBlueButton button = new PinkBlueButton() {
						Text = tab.Label,
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						CornerRadius = 0,
						FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
						IsLatch = true
					};
					if (index == initial_tab) {
						button.IsOn = true;
					}
					// Each handler captures its own copy; capturing index would give every handler
					// the final count.
					int i = index;
					button.ToggledOn += (sender, e) => Clicked(sender, i);
					ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
					Children.Add(button, index, 0);
					++index;
				}
				protect_ = false;
			}

			public void SetSelected(int index) {
				protect_ = true;
				for(int i = 0; i < Children.Count; i++ ) {
					PinkBlueButton button = Children[i] as PinkBlueButton;
					if (button != null) {
						button.IsOn = (i == index);
					}
				}
				protect_ = false;
			}

			/// <summary>
			/// Turns the other buttons off so only the clicked one stays on.
			/// </summary>
			private void Clicked(object sender, int index) {
				foreach(View button in Children) {
					if (button != sender) {
						(button as PinkBlueButton).IsOn = false;
					}
				}
				if (!protect_) {
					main_view_.JumpToPage(index);
				}
			}
		}
		private ITabBar topbar_;
		private SlidingView content_;
		private List<TabDefinition> tabs_;

		public string Title { get; private set; }

		public virtual Action HelpAction { get; private set; }

		public Action  EditAction { get; private set; }

		public bool BadgeEdit { get; private set; }

		public Action MenuAction { get; private set; }

		public string EditLabel { get; private set; }

		public Action DisappearAction { get; private set; }

		public Action AppearAction { get; private set; }

		public Action RemoveAction { get; private set; }

		/// <summary>
		/// Label of the current tab, used when the SlidingView reports no Title.
		/// </summary>
		string title_ = "";

		public TabLayout() {
			content_ = new SlidingView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			content_.Monitor = this;
			Spacing = 0;
			BackgroundColor = Theme.GetTheme().TopMenuBGColor;
		}

		/// <summary>
		/// When tabs is not empty, initial_tab must be a valid index, because JumpToPage indexes
		/// tabs_ directly; an empty list clears the content instead.
		/// </summary>
		public void SetTabs(List<TabDefinition> tabs, int initial_tab = 0) {
			Children.Clear();
			topbar_ = new FixedTabBar(this, tabs, initial_tab) { HorizontalOptions = LayoutOptions.FillAndExpand };
			Children.Add(topbar_ as View);
			Children.Add(content_);
			tabs_ = tabs;
			if (tabs.Count > 0) {
				JumpToPage(initial_tab);
			} else {
				SetContent(null, null);
			}
			MessageCenterUtils.SubscribeToThemeChanged(this);
		}

		protected void SetContent(View content, string title) {
			// The title is stored first, as Replace can report the new top view before it returns.
			// The Replace task is not awaited, so SetContent returns before the slide finishes.
			title_ = title;
			content_.Replace(content, Direction.None).ContinueWith(_ => { });

			// Only when ToString returns this value: tab buttons get a fixed colour by label text
			// and a smaller font on Android; the loop expects every child of the bar to be a
			// PinkBlueButton.
			if (this.ToString() == "Asthma.CarePlanPage") {
				foreach (PinkBlueButton child in (topbar_ as Grid).Children) {
					if (child.Text == "Every day care") {
						child.BackgroundColor = Colors.A8_CAREPLANGREEN_X;
						if (Device.RuntimePlatform == "Android") {
							child.FontSize = 12;
						}
					} else if (child.Text == "Feeling worse") {
						child.BackgroundColor = Colors.A8_CAREPLANYELLOW_X;
						if (Device.RuntimePlatform == "Android") {
							child.FontSize = 12;
						}
					} else if (child.Text == "Asthma attack") {
						child.BackgroundColor = Colors.A8_CAREPLANRED_X;
						if (Device.RuntimePlatform == "Android") {
							child.FontSize = 12;
						}
					}
				}
            }
		}

		/// <summary>
		/// A new view comes from the factory on every jump, and SetSelected sets protect_, so
		/// selecting the button does not jump again.
		/// </summary>
		public void JumpToPage(int index) {
			SetContent(tabs_[index].Factory(), tabs_[index].Label);
			topbar_.SetSelected(index);
		}

		/// <summary>
		/// Title falls back to the tab label when the top view gives none; the signature matches a
		/// PropertyChanged handler.
		/// </summary>
		private void UpdateButtons(object sender, EventArgs args) {
			Title = content_.Title ?? title_;
			EditLabel = content_.EditLabel;
			EditAction = content_.EditAction;
			BadgeEdit = content_.BadgeEdit;
			HelpAction = content_.HelpAction;
			MenuAction = content_.MenuAction;
			DisappearAction = content_.DisappearAction;
			RemoveAction = content_.RemoveAction;
			AppearAction = content_.AppearAction;
			OnPropertyChanged(nameof(Title));
		}

		/// <summary>
		/// ViewDisappearing removes this subscription from the old top, so only the current top
		/// stays wired to UpdateButtons.
		/// </summary>
		public void TopViewChanged(View top_view) {
			if (top_view != null) {
				top_view.PropertyChanged += UpdateButtons;
			}
			UpdateButtons(null, null);
		}
		public void ViewRemoved(View old_view) {
		}
		public void ViewDisappearing(View old_view) {
			if (old_view != null) {
				old_view.PropertyChanged -= UpdateButtons;
			}
		}

		/// <summary>
		/// Recolours each tab button by its on or off state from the current theme.
		/// </summary>
		public void ThemeChanged() {
			foreach (PinkBlueButton c in (topbar_ as Grid).Children) {
				c.BackgroundColor = c.IsOn ? Theme.GetTheme().TabActiveBGColor : Theme.GetTheme().TabInactiveBGColor;
				c.TextColor = c.IsOn ? Theme.GetTheme().TabActiveTextColor : Theme.GetTheme().TabInactiveTextColor;
			}
			BackgroundColor = Theme.GetTheme().TopMenuBGColor;
		}
	}

	/// <summary>
	/// A page whose content is a NavigationView; each method forwards to it.
	/// </summary>
	public class OuterViewWrapper : ContentPage {
		public OuterViewWrapper() : base() {
			Content = new NavigationView();
		}

		public void UpdateUploadIndicator() {
			(Content as NavigationView).UpdateUploadIndicator();
		}

		/// <summary>
		/// Only views being added pass through here; Pop and Back add none.
		/// </summary>
		private void SetupView(View view) {
			AccessibilityEffect.SetInAccessibleTree(view, false);
			AccessibilityEffect.SetAccessibilityModal(view, true);
		}

		public Task Push(View view, Direction dir) {
			SetupView(view);
			return (Content as NavigationView).Push(view, dir);
		}

		public Task Replace(View view, Direction dir) {
			SetupView(view);
			return (Content as NavigationView).Replace(view, dir);
		}

		public View TopView() {
			return (Content as NavigationView).TopView();
		}

		public Task Pop() {
			return (Content as NavigationView).Pop();
		}

		public Task SetRoot(View view) {
			SetupView(view);
			return (Content as NavigationView).SetRoot(view);
		}
		public bool Back() {
			return (Content as NavigationView).Back();
		}

		public void SetNotificationBadge(bool badged) {
			(Content as NavigationView).SetNotificationVisible(badged);
		}
	}
}
