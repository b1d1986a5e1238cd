/*
 * Shows a settings screen with the current avatar and a logout button, recolors itself on theme
 * changes, and asks for confirmation before logging out. The constructor registers for messages
 * through MessageCenterUtils, loads theme resources, builds the view and fills the avatar. Avatar
 * and caree notifications both call DoUpdate to reload the image, while theme notifications
 * recolor the named controls.
 */
using System;
using Miberio;
using Vernacular;
using Xamarin.Forms;

namespace Asthma
{
	public partial class ChildSettings :ScrollView, IThemeChangedSubscriber, IAvatarSubscriber, ICareeChangedSubscriber
    {
        DataModel model_;

        public ChildSettings()
        {
			MessageCenterUtils.SubscribeToThemeChanged(this);
			MessageCenterUtils.AvatarUpdated(this);
			MessageCenterUtils.SubscribeToCareeChanges(this);
			
			// Resources are assigned before InitializeComponent so that any resource the markup
			// looks up is already there while the view is built.
			this.Resources = Theme.GetResourceDictionary();
			
			InitializeComponent();
			
			model_ = CommonApp.CurrentCommonApp.getDataModel();
			
			DoUpdate();
			
			// The logout button is hidden only when the default user is above zero; zero or
			// negative leaves it visible.
			if (CommonApp.CurrentCommonApp.getDataModel().GetDefaultUser() > 0)
			{
				_logout.IsVisible = false;
			}
			
			_logout.Clicked += DoLogout;
			_avatar.WidthRequest = 100;
            _avatar.HeightRequest = 100;
        }

        async void DoLogout(Object sender, EventArgs args)
        {
			if (await CommonApp.CurrentCommonApp.DisplayAlert2(Catalog.GetString("Log Out"),
				 Catalog.GetString("When you log out, you will be disconnected from Miberio and will be unable to use your devices or view data." +
				 "\n\nWhen you log back in, you will have to repeat the pairing sequence for your PUFFClicker and download all of your data"),
				 Catalog.GetString("OK"),
				 Catalog.GetString("Cancel")))
			{
				// Clearing the token is handed to AsyncReport without awaiting it, so the local
				// Logout(true) runs right away and does not wait for it to finish.
				CommonApp.CurrentCommonApp.AsyncReport(CommonApp.CurrentCommonApp.getSynchroniser().clear_token());
			
				CommonApp.CurrentCommonApp.getDataModel().Logout(true);
			}
        }
        
        public void AvatarTapped(Object sender, EventArgs args)
        {
			// push avatar select dialog...
			CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("asthma_rewards/#/avatar_change/", "Avatar Change", null));
        }

		public void AvatarChanged()
		{
			DoUpdate();
		}
		
		public void CareesChanged()
		{
			DoUpdate();
		}
		
		public void ThemeChanged()
		{
			_nickname.TextColor = Theme.GetTheme().InputBoxTextColor;
			_nickname.BackgroundColor = Theme.GetTheme().InputBoxBGColor;
			_nickname_lbl.TextColor = Theme.GetTheme().PageHeaderTextColor;
			_avatar_lbl.TextColor = Theme.GetTheme().PageHeaderTextColor;
			_theme_picker.TextColor = Theme.GetTheme().InputBoxTextColor;
			_theme_picker.BackgroundColor = Theme.GetTheme().InputBoxBGColor;
			_theme_lbl.TextColor = Theme.GetTheme().PageHeaderTextColor;
			_logout.BackgroundColor = Theme.GetTheme().BlueButtonBGColor;
			_logout.TextColor = Theme.GetTheme().BlueButtonTextColor;
			BackgroundColor = Theme.GetTheme().PageBGColor;
		}
		
		private void DoUpdate()
		{
			// A null avatar falls back to the "silhouette" image; if assigning a real image
			// throws, the avatar is hidden instead of shown.
			ImageSource img = model_.GetAvatar(-1);

			if (img != null)
			{
				try
				{
					_avatar.Source = img;
					_avatar.WidthRequest = 100;
		            _avatar.HeightRequest = 100;
					_avatar.IsVisible = true;
				}
				catch(Exception)
				{
					_avatar.Source = null;
					_avatar.IsVisible = false;
				}
			}
			else
			{
				_avatar.Source = "silhouette";
				_avatar.WidthRequest = 100;
	            _avatar.HeightRequest = 100;
			
				_avatar.IsVisible = true;
			}
		}

		public string Title
		{
			get { return Catalog.GetString("Settings"); }
		}

		public Action HelpAction
		{
			get
			{
				return () =>
				{
					// The help title is built from the translated Title, so it becomes "Settings
					// Help" before it is translated again.
					CommonApp.CurrentCommonApp.PushDirect(
		            	WebFactory.MakeWebPage("help/#/asthma/child_settings", 
		            	    Catalog.GetString(Title+" Help"),
		            	    null));
				};
			}
		}
    }
}
