/*
 * This page is the carer-side menu. Its header shows the primary user's nickname and avatar, the
 * selected caree when there is one, a network button and a patient-mode button, and the list of
 * menu entries sits below. The constructor builds the menu, wires the click handlers and registers
 * the page with MessageCenterUtils. After that, each notification handler calls one or more of
 * three refresh paths: DoUpdate redraws the header, DoUpdateIcon refreshes the upload icon, and
 * LoadMenu rebuilds the entries. LoadMenu does its work in a main-thread callback, so the menu
 * lands in _menu.Content after the calling code has moved on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelviTro;
using Miberio;
using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Menu = Miberio.Menu;

namespace Asthma
{
	public partial class Menu_Carer : ContentPage , IMenu, IAvatarSubscriber, ILocalParamSubscriber, IParamSubscriber, IUploadStatusSubscriber,ISyncCompleteSubscriber, IThemeChangedSubscriber, IDaySubscriber, IMessageBadgeSubscriber
	{

		/// <summary>
		/// Data model fetched once in the constructor and reused for users, parameters and avatars.
		/// </summary>
		DataModel model_;
		/// <summary>
		/// Upload state the network icon currently shows; DoUpdateIcon compares against it so the
		/// icon is only reassigned when the state flips.
		/// </summary>
		bool uploads_ = false;
		/// <summary>
		/// Route to select in the menu once LoadMenu has placed it.
		/// </summary>
		string initial_route_ = null;
		/// <summary>
		/// Support Groups entry, kept so the message badge can be toggled; it is assigned only when
		/// the app grants group access.
		/// </summary>
		Menu.ChildMenuItem support_groups_;
		public Menu_Carer (
			string initial_route
		)
		{
			// Theme resources are assigned before InitializeComponent so the XAML can resolve them
			// while the page is built.
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();
			model_ = CommonApp.CurrentCommonApp.getDataModel ();
			initial_route_ = initial_route;

			LoadMenu ();
			// The network button sends the app to its "network" top-level page.
			_network_container.OnClickEvent += (sender, e) => {
				CommonApp.CurrentCommonApp.TopLevel ("network");
			};
			_patient_mode.OnClickEvent += (sender, e) => {
				// Leaves carer mode.
				AsthmaApp.CurrentApp.SetCarerMode (false);
			};
			// The patient-mode button is shown when a caree is selected (default user is not -1)
			// or the model holds at least one carer.
			var carees_have_logged_in = model_.GetCarers ().Count > 0;
			_patient_mode.IsVisible = model_.GetDefaultUser () != -1 || carees_have_logged_in;

			// Each registration here routes a notification to the matching handler further down.
			MessageCenterUtils.AvatarUpdated (this);
			MessageCenterUtils.LocalParamsUpdated (this);
			MessageCenterUtils.ParamsUpdated (this);
			MessageCenterUtils.SubscribeToSyncComplete (this);
			MessageCenterUtils.SubscribeToUploadStatus(this);
			MessageCenterUtils.SubscribeToThemeChanged (this);
			MessageCenterUtils.DayUpdated (this);
			MessageCenterUtils.MessageBadgeUpdated (this);
			// Fills the icon and header once so they are correct before any notification arrives.
			DoUpdateIcon ();
			DoUpdate ();

			_toolbar_carer_inner.OnClickEvent += (sender, e) => {
				// Tapping the carer header while a caree is selected clears the selection: the
				// primary user's "active-user" local parameter and the default user both become
				// -1, and reapplying the current theme restyles the page.
				if (model_.GetDefaultUser() > 0) {
					model_.SetNumericLocalParameter ("active-user", -1.0, model_.PrimaryUser.UserId);
					model_.SetDefaultUser (-1);
					Theme.SetTheme (Theme.GetTheme ());
				}
			};
		}

		/// <summary>
		/// Entry order depends on who is using the app. A user with carees, or one whose
		/// "user-asthma-singleton" flag is false, gets Family first and a Settings route chosen by
		/// the default user. Otherwise Family sits lower and Settings always opens
		/// "caree-settings-direct".
		/// </summary>
		void LoadMenu()
		{
			var _is_a_carer = model_.GetCarees().Count > 0;
			var _is_a_singleton = model_.GetBoolParameter ("user-asthma-singleton");
			var menu = new Menu ();
			// The flags above are read before queueing; the menu itself is built and placed on the
			// main thread.
			Device.BeginInvokeOnMainThread (() => {
				if (_is_a_carer || !_is_a_singleton) {
					menu.Spacing = 0;
					menu.AddChildMenuEntry (Catalog.GetString ("Family"), "menu_family", "caree-choice", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Dashboard"), "menu_dashboard", "dashboard", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Reports"), "menu_reports", "clinicreport", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Medication"), "generic_medication", "medication", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Rewards Management"), "menu_rewards", "rewards-carer", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Learn"), "menu_learn", "learn", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Care Plan"), "menu_careplan", "careplan", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Charts"), "menu_data", "graphs", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Add Data"), "menu_manual", "manual-data", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Devices"), "menu_uploaddevices", "upload", null, false);
					if (AsthmaApp.CurrentApp.CanAccessGroups()) {
						// The extra true argument is passed only for this entry, and the cast
						// exposes notification_ for SetMyMessagesNotificationBadge.
						support_groups_ = menu.AddChildMenuEntry (Catalog.GetString ("Support Groups"), "menu_groups", "groups", null, false, true) as Menu.ChildMenuItem;
					}
					menu.AddChildMenuEntry (Catalog.GetString ("Subscription"), "menu_settings", "subscription", null, false);
					// With no caree selected (-1) Settings opens the carer's settings; otherwise
					// it opens the selected caree's.
					if (model_.GetDefaultUser () == -1)
						menu.AddChildMenuEntry (Catalog.GetString ("Settings"), "menu_settings", "carer-settings", null, false);
					else 
						menu.AddChildMenuEntry (Catalog.GetString ("Settings"), "menu_settings", "caree-settings-direct", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Shop"), "menu_shop", "shop", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Help"), "icon_help", "help", null, false);
					// This entry has no route; tapping it runs the bug-report action instead.
					menu.AddChildMenuEntry (Catalog.GetString ("Bug Report"), "menu_messages", null, () => {
						CommonApp.CurrentCommonApp.sendBugReport ();
					}, false);
				}
				else {

					menu.AddChildMenuEntry (Catalog.GetString ("Dashboard"), "menu_dashboard", "dashboard", null, false);

					menu.AddChildMenuEntry (Catalog.GetString ("Reports"), "menu_manual", "clinicreport", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Medication"), "generic_medication", "medication", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Learn"), "menu_learn", "learn", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Care Plan"), "menu_careplan", "careplan", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Rewards Management"), "menu_rewards", "rewards-carer", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Charts"), "menu_data", "graphs", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Add Data"), "menu_manual", "manual-data", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Devices"), "menu_uploaddevices", "upload", null, false);
					if (AsthmaApp.CurrentApp.CanAccessGroups()) {
						support_groups_ = menu.AddChildMenuEntry (Catalog.GetString ("Support Groups"), "menu_groups", "groups", null, false, true) as Menu.ChildMenuItem;
					}
					menu.AddChildMenuEntry (Catalog.GetString ("Shop"), "menu_shop", "shop", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Family"), "menu_family", "caree-choice", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Subscription"), "menu_settings", "subscription", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Settings"), "menu_settings", "caree-settings-direct", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Help"), "icon_help", "help", null, false);
					menu.AddChildMenuEntry (Catalog.GetString ("Bug Report"), "menu_messages", null, () => {
						CommonApp.CurrentCommonApp.sendBugReport ();
					}, false);
				}

				// Replacing the content discards the previous menu, so the initial route is
				// selected afterwards, on the new menu.
				_menu.Content = menu;
				TopSelected (initial_route_);
				_network.Source = "cloud_noarrow";
				_avatar_carer.WidthRequest = 60;
				_avatar_carer.HeightRequest = 60;
				_avatar_caree.WidthRequest = 60;
				_avatar_caree.HeightRequest = 60;

				// Reset to match the cloud_noarrow icon just set. If uploads are pending, the next
				// DoUpdateIcon sees true != false and restores cloud_arrow.
				uploads_ = false;
			});
		}

		public void UploadStatusChanged ()
		{
			DoUpdate ();
			DoUpdateIcon ();
		}

		public void SyncComplete()
		{
			DoUpdate ();
			DoUpdateIcon();
		}

		public void AvatarChanged()
		{
			DoUpdate ();
		}

		public void LocalParamsUpdated(ISet<string> names)
		{
			DoUpdateIcon ();
			// The icon is always refreshed; the header is refreshed only for a null set (treated
			// as everything changed) or a change to "enable-beta-features".
			if (names == null || names.Contains ("enable-beta-features")) {
				DoUpdate ();
			}
		}

		public void ParamsUpdated(ISet<string> names)
		{
			DoUpdateIcon ();
			// A change to the nickname, the beta-tester flag, the singleton flag or group access
			// (or a null set) rebuilds the whole menu, then redraws the header.
			if (names == null || names.Contains ("user-nickname") 
				|| names.Contains("user-a84-betatester")
				|| names.Contains("user-asthma-singleton")
				|| names.Contains("user-groups-access")) {
				LoadMenu ();
				DoUpdate ();
			}
		}

		public void TopSelected(string route)
		{
			// Ignored when no route is given or the menu has not been placed yet.
			if (route != null && _menu != null && _menu.Content != null) {
				(_menu.Content as Menu).TopSelected (route);
			}
		}

		public void DayUpdated()
		{
			DoUpdate ();
			DoUpdateIcon ();
		}

		void DoUpdateIcon()
		{
			var uploads = CommonApp.CurrentCommonApp.getDataModel().HavePendingUploads(-1);
			// Example: the last state shown was false and uploads are now pending, so uploads_
			// becomes true and the icon switches to cloud_arrow. If the state is unchanged,
			// nothing is touched.
			if (uploads != uploads_) {

				uploads_ = uploads;

				if (uploads_) {
					_network.Source = "cloud_arrow";
				}
				else {
					_network.Source = "cloud_noarrow";
				}
				_avatar_carer.WidthRequest = 60;
				_avatar_carer.HeightRequest = 60;
			}
		}

		public void DoUpdate()
		{

			// The carer header always shows the primary user, with "Primary User" as the fallback
			// nickname.
			_nickname_carer.Text = model_.GetParameter("user-nickname", "Primary User", model_.PrimaryUser.UserId);
			var source = model_.GetAvatar (model_.PrimaryUser.UserId);
			if (source != null) {
				// A failure while setting the image hides the avatar instead of propagating.
				try {
					_avatar_carer.IsVisible = true;
					_avatar_carer.Source = source;
					_avatar_carer.WidthRequest = 60;
					_avatar_carer.HeightRequest = 60;

				} catch (Exception ex) {
					_avatar_carer.Source = null;
					_avatar_carer.IsVisible = false;
				}
			} else {
				_avatar_carer.Source = null;
				_avatar_carer.IsVisible = false;
			}

			// -1 means no caree is selected. The carer header is centred and bold, and the caree
			// half is hidden. Otherwise the carer avatar is dimmed to 0.3 and the caree's name is
			// shown in bold.
			if (model_.GetDefaultUser () == -1) {
				//set stack layout to centre
				_toolbar_carer_inner.HorizontalOptions = LayoutOptions.CenterAndExpand;
				_toolbar_caree_inner.IsVisible = false;
				_nickname_carer.FontAttributes = FontAttributes.Bold;
			} else {
				//set stack layout to left
				_toolbar_carer_inner.HorizontalOptions = LayoutOptions.StartAndExpand;
				_toolbar_caree_inner.IsVisible = true;
				_avatar_carer.Opacity = 0.3;
				_nickname_carer.FontAttributes = FontAttributes.None;
				_nickname_caree.FontAttributes = FontAttributes.Bold;


				// The caree's nickname and avatar come from the default user's id, with "Caree" as
				// the fallback name.
				_nickname_caree.Text = model_.GetParameter ("user-nickname", "Caree", model_.GetDefaultUser ());
				var source_caree = model_.GetAvatar (model_.GetDefaultUser ());
				if (source_caree != null) {
					try {
						_avatar_caree.IsVisible = true;
						_avatar_caree.Source = source_caree;
						_avatar_caree.WidthRequest = 60;
						_avatar_caree.HeightRequest = 60;
					} catch (Exception ex) {
						_avatar_caree.Source = null;
						_avatar_caree.IsVisible = false;
					}
				} else {
					_avatar_caree.Source = null;
					_avatar_caree.IsVisible = false;
				}
			}

		}

		public void ThemeChanged()
		{
			// Each header element takes its colour from the current theme.
			_toolbar.BackgroundColor = Theme.GetTheme ().TopMenuBGColor;
			_toolbar_carer_inner.BackgroundColor = Theme.GetTheme ().TopMenuBGColor;
			_nickname_carer.TextColor = Theme.GetTheme ().TopMenuTextColor;

			_toolbar_caree_inner.BackgroundColor = Theme.GetTheme ().TopMenuBGColor;
			_nickname_caree.TextColor = Theme.GetTheme ().TopMenuTextColor;

			_patient_mode.BackgroundColor = Theme.GetTheme ().BlueButtonBGColor;

			_network_container.BackgroundColor = Theme.GetTheme ().BlueButtonBGColor;

			// ForceSetSelected runs on the non-top-level entries first, then on the top-level
			// entries, and UpdateColour runs on the top-level entries last.
			foreach (var it in (_menu.Content as Menu).GetNonTopLevels ()) {
				it.ForceSetSelected ();
			}
			var tops = (_menu.Content as Menu).GetTopLevels ();
			foreach (var it in tops.Values) {
				it.ForceSetSelected ();
			}
			foreach (var it in tops.Values) {
				(it as Menu.ChildMenuItem).UpdateColour ();
			}
		}

		public void SetMyMessagesNotificationBadge(bool badged)
		{
			// Nothing happens when the Support Groups entry was never created or has no
			// notification view.
			if (support_groups_ != null && support_groups_.notification_ != null) {
				support_groups_.notification_.IsVisible = badged;
			}
		}

		public void MessageBadgeChanged()
		{
			// The current badge state is logged and then applied to the Support Groups entry.
			AsthmaApp.CurrentApp.Log ("Badging Messages Menu Entry: {0}", AsthmaApp.CurrentApp.IsMessageBadged ());
			SetMyMessagesNotificationBadge (AsthmaApp.CurrentApp.IsMessageBadged ());
		}
	}
}
