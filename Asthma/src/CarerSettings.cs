/*
 * Event handlers and properties for the carer settings page. Confirmed logout clears the
 * synchroniser token and logs out the data model. Recalculation derives peak-flow and FEV1 targets
 * from the stored age, height and gender and saves them as one record. Other handlers open pages
 * or switch control visibility, and RemoveAction shuts down the two height inputs.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Windows;
using Miberio;
using SelviTro;
using Xamarin.Forms.Xaml;
using Vernacular;

namespace Asthma
{
	public partial class CarerSettings : IThemeChangedSubscriber
	{
		async void DoLogout(object sender, EventArgs args){
			// Nothing happens unless the user confirms. The token-clearing task is handed to
			// AsyncReport rather than awaited, and the logout then starts straight away.
			if (await CommonApp.CurrentCommonApp.DisplayAlert2 (Catalog.GetString ("Log Out"), Catalog.GetString("When you log out, you will be disconnected from Asthma⁺me and will be unable to use your devices or view data.\n\nWhen you log back in, you will have to repeat the pairing sequence for your BuddyBand2 and download all of your data (recommend using a WiFi connection)"), Catalog.GetString ("OK"), Catalog.GetString ("Cancel"))) {
				CommonApp.CurrentCommonApp.AsyncReport (CommonApp.CurrentCommonApp.getSynchroniser ().clear_token ());
				CommonApp.CurrentCommonApp.getDataModel ().Logout (true);
			}
		}
		void DoQRcode(object sender, EventArgs args){
			CommonApp.CurrentCommonApp.MakePushDirect ("bar-code");

		}
		public string Title{
			get{ return viewing_caree ? Catalog.GetString ("Caree Settings") : Catalog.GetString ("Settings"); }
		}
		public Action HelpAction{
			get{ return () => CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage ("help/#/asthma/parent_settings", Catalog.GetString (Title + " Help"))); }
		}
		void DoRecalculate(object sender, EventArgs args){
			// Taps are ignored while the confirmation is still showing, so repeated taps don't
			// save duplicate target records.
			if (_recalculate.IsConfirming) {
				return;
			}
			// Missing values fall back to defaults: the date of birth to now, the height to 0, and
			// an unset gender counts as male.
			int age=model.GetDateParameter("user-dateofbirth", DateTime.Now).AsAge();
			int height = (int)model.GetLatestNumericValueForType ("Height", 0);
			bool male=model.GetParameter ("user-gender", "M") == "M"; 
			DateTime now = DateTime.UtcNow;
			var changes = new Dictionary<string, object> ();
			changes.Add ("Pef-target",PeakFlowUtils.GetPefTarget (age, height, male));
			changes.Add ("Fev1-target",PeakFlowUtils.GetFev1Target (age, height, male));
			// Both targets go into one record under a new Guid, with start and end set to the same
			// UTC instant.
			model.SetData (SourceName.Application, Guid.NewGuid(), now, now, null, changes);

			_recalculate.ShowConfirmation (null);
		}
		void HeightUnitsSet(object sender, EventArgs e){
			// SelectedIndex is -1 until a unit is picked. Until then the height field is hidden
			// and the placeholder is shown in its place.
			height_input.IsVisible = (height_units_input.SelectedIndex != -1);
			no_height_input.IsVisible = !height_input.IsVisible;
		}

		void DoHealthAndSafety(object sender, EventArgs args){
			CommonApp.CurrentCommonApp.PushDirect (new Daldebex.A8_Disclaimer (CommonApp.CurrentCommonApp.PopDirect));
		}
		void UpdateBeta(){
			if (CommonApp.CurrentCommonApp.getDataModel ().GetBoolParameter ("user-a84-betatester")) {
				_bb2_beta_editor.IsVisible = true;
				_bb2_beta_label.IsVisible = true;
			} else {
				_bb2_beta_editor.IsVisible = false;
				_bb2_beta_label.IsVisible = false;
			}
		}
		~CarerSettings(){
		}
		public Action RemoveAction{
			get{
				return () => {
					height_input.Shutdown ();
					height_units_input.Shutdown ();
				};
			}
		}
	}
}
