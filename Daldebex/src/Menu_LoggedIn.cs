/*
 * Builds and maintains the side menu shown to a signed-in user: the constructor fills a Menu with
 * the app's entries, sets platform padding and highlights the starting route, then subscribes to
 * avatar, parameter, upload, sync and message-badge notifications. Each notification funnels into
 * DoUpdateIcon, DoUpdate or MessageBadgeChanged. DoUpdateIcon swaps the network cloud icon when
 * pending uploads appear or clear. DoUpdate refreshes the greeting, the avatar image and the
 * Health Advice entry from the shared data model. MessageBadgeChanged shows or hides the
 * notification marker on the My Messages entry.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Miberio;
using Menu = Miberio.Menu;
using Xamarin.Forms.Xaml;
using Vernacular;

namespace Daldebex
{
    public partial class Menu_LoggedIn : ContentPage, IMenu, IAvatarSubscriber, ILocalParamSubscriber, IParamSubscriber, IUploadStatusSubscriber, ISyncCompleteSubscriber, IMessageBadgeSubscriber
	{
        /// <summary>
        /// Data model fetched once in the constructor; DoUpdate reads the nickname and avatar from
        /// it.
        /// </summary>
        private DataModel model_;
        /// <summary>
        /// Pending-upload state last shown on the network icon; it starts false to match the
        /// "cloud_noarrow" image set in the constructor, so DoUpdateIcon only swaps the image once
        /// uploads are actually pending.
        /// </summary>
        private Boolean uploads_ = false;
        /// <summary>
        /// Health Advice entry, whose visibility DoUpdate sets on each refresh.
        /// </summary>
        private View patient_info_;
        /// <summary>
        /// My Messages entry, kept so its notification marker can be toggled by
        /// SetMyMessagesNotificationBadge.
        /// </summary>
        private Menu.MenuItem my_messages_;
        private SynchroniserState prev_state;

        public Menu_LoggedIn (string initial_route)
		{
			InitializeComponent ();

            model_ = CommonApp.CurrentCommonApp.getDataModel();

            // Android gets no top padding; every other platform gets 25 units at the top.
            if (Device.RuntimePlatform == "Android") {
                _outer_stack.Padding = new Thickness (5, 0, 5, 10);
            } else {
                _outer_stack.Padding = new Thickness (5, 25, 5, 10);
            }

            Menu menu = new Menu ();
            menu.AddMenuEntry (Catalog.GetString("Dashboard"), "menu_dashboard", "dashboard");
            menu.AddMenuEntry (Catalog.GetString("Health Data"), "menu_data", "graphs");
            menu.AddMenuEntry (Catalog.GetString("Add Food and Drink"), "menu_recordmeal", "record-meal");
            menu.AddMenuEntry (Catalog.GetString("Medication"), "menu_medication", "medication");
            menu.AddMenuEntry (Catalog.GetString("Manual Data Entry"), "menu_manual", "manual-data");
            menu.AddMenuEntry (Catalog.GetString("Upload Devices"), "menu_uploaddevices", "upload");
            if (A4App.CurrentApp.HealthKitMenuItem() != null)
                menu.AddMenuEntry (Catalog.GetString("Apple Health"), "menu_hk", "healthkit");
            menu.AddMenuEntry (Catalog.GetString("Food Diary"), "menu_food", "food");
            menu.AddMenuEntry (Catalog.GetString("Support Groups"), "menu_groups", "groups");
            menu.AddMenuEntry (Catalog.GetString("Adventures"), "menu_adventures", "adventures");
            menu.AddMenuEntry (Catalog.GetString("Post Pictures & Messages"), "menu_post", "post");
            // Kept as Menu.MenuItem so its notification_ view can be reached later.
            my_messages_ = menu.AddMenuEntry (Catalog.GetString("My Messages"), "menu_messages", "messages", null, false, true) as Menu.MenuItem;
            menu.AddMenuEntry (Catalog.GetString("Rewards & Points"), "menu_rewards", "rewards");
            menu.AddMenuEntry (Catalog.GetString("Shop"), "menu_shop", "shop");
            patient_info_ = menu.AddMenuEntry (Catalog.GetString("Health Advice"), "menu_data", "patient-info");
            menu.AddMenuEntry (Catalog.GetString("Settings"), "menu_settings", "settings");
            menu.AddMenuEntry (Catalog.GetString("Help"), "icon_help", "help", null, true);
            // Bug Report has no route; its action sends the report directly.
            menu.AddMenuEntry (Catalog.GetString("Bug Report"), "menu_messages", null,
                               () => {
                        CommonApp.CurrentCommonApp.sendBugReport();
                });
            
            _menu.Content = menu;

            // TopSelected reads the menu back from _menu.Content, so it must run after the
            // assignment above.
            TopSelected (initial_route);

            _network.Source = "cloud_noarrow";
            _avatar.WidthRequest = 60.0;
            _avatar.HeightRequest = 37.0;
            // Tapping the cloud icon navigates to the "network" top-level page.
            _network.OnClickEvent += (object arg1, EventArgs arg2) => { CommonApp.CurrentCommonApp.TopLevel("network"); };

            // Each call registers this page for one kind of notification, which the handler
            // methods below then receive.
            MessageCenterUtils.AvatarUpdated(this);
            MessageCenterUtils.LocalParamsUpdated(this);
            MessageCenterUtils.ParamsUpdated(this);
            MessageCenterUtils.SubscribeToSyncComplete(this);
            MessageCenterUtils.SubscribeToUploadStatus(this);
            MessageCenterUtils.MessageBadgeUpdated(this);

            // Initial render, so the page reflects current state before any notification arrives.
            DoUpdateIcon();
            DoUpdate();
            MessageBadgeChanged();
        }

        public void UploadStatusChanged()
        {
            DoUpdate();
            DoUpdateIcon();
        }

        public void SyncComplete()
        {
            DoUpdate();
            DoUpdateIcon();
        }

        public void AvatarChanged()
        {
            DoUpdate();
        }

        /// <summary>
        /// The icon is refreshed on any change; the greeting and avatar refresh only when the set
        /// is null (treated as everything changed) or contains the beta flag.
        /// </summary>
        public void LocalParamsUpdated(ISet<string> names)
        {
            DoUpdateIcon();
            if(names==null || names.Contains("enable-beta-features"))
                DoUpdate();
        }

        /// <summary>
        /// Same pattern as LocalParamsUpdated, with DoUpdate triggered by the nickname or
        /// beta-tester parameters.
        /// </summary>
        public void ParamsUpdated(ISet<string> names)
        {
            DoUpdateIcon();
            if (names==null || names.Contains("user-nickname") || names.Contains("user-a84-betatester"))
                DoUpdate();
        }

        public void TopSelected(string route)
        {
            (_menu.Content as Menu).TopSelected(route);
        }

        private void DoUpdateIcon()
        {
            // The pending-upload query runs on the calling thread; only the image change is posted
            // to the main thread.
            Boolean uploads = CommonApp.CurrentCommonApp.getDataModel().HavePendingUploads(-1, null);
            Device.BeginInvokeOnMainThread(() => {
                // The image changes only when the state flips: false to true shows "cloud_arrow",
                // and further true results leave it untouched.
                if (uploads != uploads_) {
                    uploads_ = uploads;
                    if (uploads_) {
                        _network.Source = "cloud_arrow";
                    } else {
                        _network.Source = "cloud_noarrow";
                    }
                    _avatar.WidthRequest = 60.0;
                    _avatar.HeightRequest = 37.0;
                }   
            });
        }

        private void DoUpdate()
        {
            // Falls back to "Hello" when no nickname parameter is stored.
            _greeting.Text = model_.GetParameter("user-nickname", "Hello");

            // A supplied avatar is shown at 60x60; if there is none, or assigning it throws, the
            // image is cleared and hidden.
            ImageSource avatar = model_.GetAvatar(-1);
            if (avatar != null) {
                try{
                    _avatar.Source = avatar;
                    _avatar.WidthRequest = 60.0;
                    _avatar.HeightRequest = 60.0;
                    _avatar.IsVisible = true;
                }catch(Exception){
                    _avatar.Source = null;
                    _avatar.IsVisible = false;
                }
            } else {
                _avatar.Source = null;
                _avatar.IsVisible = false;
            }

            patient_info_.IsVisible = false;
            if (CommonApp.CurrentCommonApp.getDataModel().GetBoolLocalParameter ("enable-beta-features", false) &&
                CommonApp.CurrentCommonApp.getDataModel ().GetBoolParameter ("user-a84-betatester"))
                patient_info_.IsVisible = false;
        }

        public void SetMyMessagesNotificationBadge (bool badged)
        {
            // The marker is only toggled when the menu item actually has a notification view.
            if (my_messages_.notification_ != null) {
                my_messages_.notification_.IsVisible = badged;
            }
        }

        public void MessageBadgeChanged ()
        {
            // The badge state is logged, then applied to the My Messages entry.
            A4App.CurrentApp.Log ("Badging Messages Menu Entry: {0}", A4App.CurrentApp.IsMessageBadged ());
            SetMyMessagesNotificationBadge (A4App.CurrentApp.IsMessageBadged ());
        }
   }
}
