/*
 * Settings screen that binds to itself, edits the peak-flow and FEV1 targets, and shows the beta
 * editors only while the "user-a84-betatester" parameter is true. As an IParamSubscriber,
 * ParamsUpdated re-checks that flag whenever parameters change. Recalculate derives both targets
 * from the stored date of birth, height and gender, saves them and refreshes the two target
 * editors. The other buttons log out after confirmation or open the privacy, help or disclaimer
 * pages.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Vernacular;
using Miberio;
using SelviTro;



namespace Daldebex.Pages
{
    public partial class Settings : ScrollView, IParamSubscriber
	{
		public string Title { get { return Catalog.GetString("Settings"); } }

        public Settings ()
        {
            Resources = Theme.GetResourceDictionary();
			InitializeComponent ();
			// These keys must match the dictionary keys written in DoRecalculate, or the editors
			// will not show the recalculated values.
			_peftarget.SetDelegate (new CurrentTrackerValueDelegate (_peftarget, "Pef-target"), true);
			_fevtarget.SetDelegate (new CurrentTrackerValueDelegate (_fevtarget, "Fev1-target"), true);
			
			// Binding to the page itself lets the markup reach public members such as Title.
			BindingContext = this;

			_logout.Clicked += DoLogout;
			_recalculate.Clicked += DoRecalculate;
			_privacy.Clicked += DoCheckPrivacy;
			_health_and_safety.Clicked += DoHealthAndSafety;

			// The alert icon and the message both toggle the same flag, so tapping either one
			// shows or hides the help text.
			nhs_input.AlertIconTapped += delegate(object sender, EventArgs e) {
				_invalid_nhs_input_help_msg.IsVisible = !_invalid_nhs_input_help_msg.IsVisible; };

			_invalid_nhs_input_help_msg.OnClickEvent += delegate(object sender, EventArgs e) {
				_invalid_nhs_input_help_msg.IsVisible = !_invalid_nhs_input_help_msg.IsVisible; };

			// Sets the beta visibility at construction, so it is right before any parameter update
			// arrives.
			UpdateBeta ();

            MessageCenterUtils.ParamsUpdated (this);
        }

		void UpdateBeta() 
		{
			if (CommonApp.CurrentCommonApp.getDataModel().GetBoolParameter("user-a84-betatester"))
			{
				_bb2_beta_editor.IsVisible = true;
				_bb2_beta_label.IsVisible = true;
				_features_beta_label.IsVisible = true;
				_features_beta_editor.IsVisible = true;
			} 
			else 
			{
				_bb2_beta_editor.IsVisible = false;
				_bb2_beta_label.IsVisible = false;
				_features_beta_label.IsVisible = false;
				_features_beta_editor.IsVisible = false;
			}
		}

		public void ParamsUpdated(ISet<string> names)
		{
			// A null set is treated as a change to every parameter, so visibility is recomputed.
			if ((names == null) || names.Contains ("user-a84-betatester"))
			{
				UpdateBeta ();
			}
		}

		public Action HelpAction 
		{
			get 
			{
				return delegate() {
					// Title is localized first, so in English the help page is titled "Settings
					// Help".
					CommonApp.CurrentCommonApp.PushDirect (WebFactory.MakeWebPage ("help/#/settings", Catalog.GetString (Title + " Help")), Direction.Forward); };
			}
		}

        async void DoLogout(object sender, EventArgs args)
        {
            if(await CommonApp.CurrentCommonApp.DisplayAlert2(Catalog.GetString("Log Out"),
				Catalog.GetString("When you log out, you will be disconnected from Miberio and will be unable to use your devices or view data.\n\n" +
				"When you log back in, you will have to repeat the pairing sequence for your BuddyBand2 and download all of your data (recommend using a WiFi connection)"), Catalog.GetString("OK"), Catalog.GetString("Cancel")))
			{
				// Runs only when the awaited alert returns true.
				CommonApp.CurrentCommonApp.getDataModel().Logout(true);
			}
        }

		void DoRecalculate(object sender, EventArgs args) {

			// Taps are ignored while the confirmation is showing, so the targets are not rewritten
			// twice.
			if (_recalculate.IsConfirming == true) {
				return;
			}

			// Missing values fall back to the current date, a height of 0 and male.
			var age = CommonApp.CurrentCommonApp.getDataModel()
				.GetDateParameter ("user-dateofbirth", DateTime.Now).AsAge ();
			var height = (int)CommonApp.CurrentCommonApp.getDataModel()
				.GetLatestNumericValueForType ("Height", 0);
			var male = CommonApp.CurrentCommonApp.getDataModel ()
				.GetParameter ("user-gender", "M") == "M";

			var pef = PeakFlowUtils.GetPefTarget (age, height, male);
			var fev1 = PeakFlowUtils.GetFev1Target (age, height, male);

			var now = DateTime.UtcNow;

			// Both targets go into one record with a new Guid, whose two timestamps are the same
			// UTC instant.
			CommonApp.CurrentCommonApp.getDataModel().SetData(SourceName.Application, Guid.NewGuid(), 
				now, now, null, new Dictionary<String, Object>() {
					{ "Pef-target", pef },
					{ "Fev1-target", fev1 }
				});

			// Calling RefreshData forces the editors to refresh their state for display and editing.
			_peftarget.RefreshData ();
			_fevtarget.RefreshData ();

			_recalculate.ShowConfirmation();
		}


        void DoCheckPrivacy(object sender, EventArgs args)
        {
			CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("privacy", Catalog.GetString("Edit Privacy Settings"), "privacy",
				new Dictionary<string, string> { { "mode", "edit" } }), Direction.Forward);
        }

		void DoHealthAndSafety(object sender, EventArgs args)
		{
			// The delegate is handed to GotoDisclaimer and pops the top page when it is called.
			CommonApp.CurrentCommonApp.GotoDisclaimer(delegate() {CommonApp.CurrentCommonApp.PopDirect();});
		}
	}
}
