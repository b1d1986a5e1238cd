/*
 * Builds the patient navigation page: a menu of top-level routes, a toolbar with greeting, avatar
 * and network icon, and a PIN prompt that guards the switch to carer mode. The constructor builds
 * the menu, wires the click handlers and subscribes the page to message-center notifications. Each
 * notification handler re-runs DoUpdate (greeting and avatar), DoUpdateIcon (pending-upload icon)
 * or both. The data model and carer list are read once in the constructor and used by the later
 * handlers.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Miberio;
using SelviTro;
using System.Threading.Tasks;
using Menu = Miberio.Menu;

namespace Asthma
{
	public partial class Menu_Patient : ContentPage, IMenu, IAvatarSubscriber, ILocalParamSubscriber, IParamSubscriber, IUploadStatusSubscriber, ISyncCompleteSubscriber, IThemeChangedSubscriber, IDaySubscriber {
		private DataModel model_;
		/// <summary>
		/// Last seen pending-uploads state, so DoUpdateIcon swaps the icon only on a change; it
		/// starts false, matching the initial cloud_noarrow source.
		/// </summary>
		private bool uploads_;
		private List<CarerItem> carers_;


		public Menu_Patient(string initial_route) {
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();

			model_ = CommonApp.CurrentCommonApp.getDataModel ();
			carers_ = model_.GetCarers ();
			Menu menu = new Menu ();
			menu.AddChildMenuEntry (Vernacular.Catalog.GetString ("Dashboard"), "menu_dashboard", "dashboard");
			menu.AddChildMenuEntry (Vernacular.Catalog.GetString ("Rewards"), "menu_rewards", "rewards");
			menu.AddChildMenuEntry (Vernacular.Catalog.GetString ("Learn"), "menu_learn", "learn");
			menu.AddChildMenuEntry (Vernacular.Catalog.GetString ("Care Plan"), "menu_careplan", "careplan");
			// The Support Groups entry appears only when user-groups-access equals "true" in any
			// letter case; a missing parameter defaults to "" and hides it.
			if(model_.GetParameter("user-groups-access","").ToLower()=="true") {
				menu.AddChildMenuEntry (Vernacular.Catalog.GetString ("Support Groups"), "menu_groups", "groups");
			}
			menu.AddChildMenuEntry (Vernacular.Catalog.GetString ("Settings"), "menu_settings", "childs-settings");
			_menu.Content = menu;

			TopSelected (initial_route);

			_network.Source = "cloud_noarrow";
			_avatar.WidthRequest = 60;
			_avatar.HeightRequest = 37;

			_network_container.OnClickEvent += (object arg1, EventArgs arg2) => { CommonApp.CurrentCommonApp.TopLevel("network"); };

			_carer_mode.OnClickEvent += (object sender, EventArgs e) => {
				// A null, empty or whitespace PIN enters carer mode at once; any other PIN opens
				// the PIN panel.
				if (string.IsNullOrWhiteSpace(GetPin())){
					AsthmaApp.CurrentApp.SetCarerMode(true);
				}else{
					_pin_stack.IsVisible = true;
				}
			};

			_avatar_outer.OnClickEvent += (object sender, EventArgs e) => {
				CommonApp.CurrentCommonApp.TopLevel("childs-settings");
			};

			_pin_cancel.Clicked += (object sender, EventArgs e) => {
				_pin_stack.IsVisible = false;
			};

			_pin_enter.Clicked += (object sender, EventArgs e) => {
				// The PIN is fetched again on each press, so it reflects the current carers and
				// parameters, and the entry must match it exactly.
				string pin = GetPin();
				if(_pin.Text == pin){
					_pin_enter.IsVisible = false;
					_pin_cancel.IsVisible = false;
					_confirmation.IsVisible = true;
					// The confirmation shows for one second, then carer mode is set through
					// BeginInvokeOnMainThread because the continuation does not run on the UI
					// thread.
					Task.Delay (1000).ContinueWith ((Task arg) => {
						Device.BeginInvokeOnMainThread (()=>{ AsthmaApp.CurrentApp.SetCarerMode(true); });
					});
				}else{
					_pin_enter.IsVisible = false;
					_pin_cancel.IsVisible = false;
					_pin_incorrect.IsVisible = true;
					// After one second the error label hides, the entry clears and both buttons
					// return, so the user can retry.
					Task.Delay (1000).ContinueWith ((Task arg) => {
						Device.BeginInvokeOnMainThread (()=>{ 
							_pin.Text = "";
							_pin_incorrect.IsVisible = false;
							_pin_enter.IsVisible = true;
							_pin_cancel.IsVisible = true;
						});
					});
				}
			};

			// These subscriptions are what route later notifications to the handler methods below.
			MessageCenterUtils.AvatarUpdated (this);
			MessageCenterUtils.LocalParamsUpdated (this);
			MessageCenterUtils.ParamsUpdated (this);
			MessageCenterUtils.SubscribeToSyncComplete (this);
			MessageCenterUtils.SubscribeToUploadStatus (this);
			MessageCenterUtils.SubscribeToThemeChanged (this);
			MessageCenterUtils.DayUpdated (this);

			// Running both updates here fills the toolbar before any notification arrives.
			DoUpdateIcon ();
			DoUpdate ();
		}

		private string GetPin() {
			string pin = "";

			// The first carer's PIN is used only when carers exist and the default user is -1;
			// otherwise the primary user's user-app-pin parameter is read, with "Not set" when it
			// is absent.
			if(carers_.Count > 0 && model_.GetDefaultUser() == -1){
				pin = carers_[0].GetPin ("");
			}else{
				long user_id = model_.PrimaryUser.UserId;
				pin = model_.GetParameter ("user-app-pin", "Not set", user_id);
			}

			return pin;
		}

		public void UploadStatusChanged() {
			DoUpdate();
			DoUpdateIcon();
		}

		public void SyncComplete() {
			DoUpdate();
			DoUpdateIcon();
		}

		public void AvatarChanged() {
			DoUpdate ();
		}

		public void LocalParamsUpdated(ISet<string> names) {
			DoUpdateIcon ();
			// A null set is treated as "anything may have changed", so the page refreshes.
			if (names == null || names.Contains("enable-beta-features")){
				DoUpdate ();
			}
		}

		public void ParamsUpdated(ISet<string> names) {
			DoUpdateIcon ();
			if (names == null || names.Contains("user-nickname") || names.Contains("user-a84-betatester")) {
				DoUpdate();
			}
		}

		public void DayUpdated() {
			DoUpdate ();
			DoUpdateIcon();
		}

		public void TopSelected(string route) {
			((Menu)_menu.Content).TopSelected(route);
		}

		private void DoUpdateIcon() {
			bool uploads = CommonApp.CurrentCommonApp.getDataModel().HavePendingUploads();
			// Example: uploads_ false and pending uploads now true gives cloud_arrow; a second
			// identical result does nothing.
			if (uploads != uploads_) {
				uploads_ = uploads;
				if (uploads_) {
					_network.Source = "cloud_arrow";
				} else {
					_network.Source = "cloud_noarrow";
				}
				_avatar.WidthRequest = 60;
				_avatar.HeightRequest = 37;
			}
		}

		private void DoUpdate() {
			_greeting.Text = model_.GetParameter("user-nickname", "Hello");

			var img = model_.GetAvatar();
			if (img != null) {
				// If assigning the avatar throws, it is hidden instead of crashing the page.
				try {
					_avatar.Source = img;
					_avatar.WidthRequest = 60;
					_avatar.HeightRequest = 60;
					_avatar.IsVisible = true;
				}
				catch (Exception) {
					_avatar.Source = null;
					_avatar.IsVisible = false;
				}
			} else {
				_avatar.Source = null;
				_avatar.IsVisible = false;
			}
		}

		public void ThemeChanged() {
			_toolbar.BackgroundColor = Theme.GetTheme ().ToolbarBGColor;
			_greeting.TextColor = Theme.GetTheme ().ToolbarTextColor;
			_pin_lbl.TextColor = Theme.GetTheme ().ToolbarTextColor;
			_pin.BackgroundColor = Theme.GetTheme ().InputBoxBGColor;
			_pin.TextColor = Theme.GetTheme ().InputBoxTextColor;
			_carer_mode.BackgroundColor = Theme.GetTheme ().PinkButtonBGColor;

			// After the toolbar colors change, ForceSetSelected is called on every top-level menu
			// item.
			foreach(Menu.MenuItemBase menuitem in ((Menu)_menu.Content).GetTopLevels().Values) {
				menuitem.ForceSetSelected();
			}

		}
	}
}
