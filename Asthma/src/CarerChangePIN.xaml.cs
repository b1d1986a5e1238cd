/*
 * Lets a carer set or change the app PIN, which is stored in the data model under "user-app-pin".
 * Each entry filters its text on every change, and Done is enabled only when the current PIN
 * matches (or none is stored) and the new PIN equals its confirmation with at least four digits.
 * Pressing Done saves the PIN, hides Cancel and shows a confirmation that returns to the settings
 * tab.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;


namespace Asthma
{
		public partial class CarerChangePIN : ScrollView
		{
			CarerSettingsPage main_page_;
			Miberio.DataModel model = Miberio.CommonApp.CurrentCommonApp.getDataModel();
			string current_pin_str_ = "";
			// Constructor
			public CarerChangePIN (CarerSettingsPage main_page)
			{
			Resources = Miberio.Theme.GetResourceDictionary ();
			main_page_ = main_page;
			InitializeComponent ();

			if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS) {
				_current_pin.HeightRequest = 30;
				_new_pin.HeightRequest = 30;
				_new_pin_confirmation.HeightRequest = 30;
			}
			// Get current PIN
			current_pin_str_ = model.GetParameter ("user-app-pin", "");
			// With no stored PIN there is nothing to verify, so the field is hidden and Check_PIN
			// always passes.
			if (String.IsNullOrWhiteSpace(current_pin_str_)) {
				_current_pin.IsVisible = false;
			}
			
			// Bind to events.
			_current_pin.TextChanged += (object sender, TextChangedEventArgs e) => {
					ValidateInputs (_current_pin, e);
				};
			_new_pin.TextChanged += (object sender, TextChangedEventArgs e) => {
				ValidateInputs (_new_pin, e);
			};
			_new_pin_confirmation.TextChanged += (object sender, TextChangedEventArgs e) => {
				ValidateInputs (_new_pin_confirmation, e);
			};
			_done.Clicked += (object sender, EventArgs e) => {
				UpdatePIN();
			};
		}
		#region some commmon handlers
		// Common Implementations
		private void ValidateInputs(Miberio.Activ8Entry _sender, TextChangedEventArgs e) {
			string raw_in = e.NewTextValue;
			string numbers_only = new System.Text.RegularExpressions.Regex ("[^\\d+$]").Replace(raw_in, "");
			const Int32 MAX_DIGITS = 8;
			if (numbers_only.Length > MAX_DIGITS) {
				// Past eight characters, the last character is dropped instead of taking the
				// filtered text, so a ninth digit typed trims the entry back to eight.
				_sender.Text = _sender.Text.Remove (_sender.Text.Length - 1);
			} else {
				_sender.Text = numbers_only;
			}
			if  (Check_PIN() && _new_pin.Text!= null)
			{
				if (_new_pin.Text == _new_pin_confirmation.Text && _new_pin.Text.Length >= 4)
				{
					_done.IsEnabled = true;					
				} else {
					_done.IsEnabled = false;					
				}
			} else {
					_done.IsEnabled = false;
			}
		}
#endregion
		public bool Check_PIN(){
			if (String.IsNullOrWhiteSpace(current_pin_str_)) { 
				return true;
			} else if (_current_pin.Text == current_pin_str_) {
				return true;
			}
			return false;
		}
		public void UpdatePIN(){

			if (!Check_PIN()) {
				return;
			}
			// Blocks a second save while the confirmation is already showing.
			if (_done.IsConfirming)
				return;
			// Save new PIN
			model.SetParameter ("user-app-pin", _new_pin.Text);

			_cancel.IsVisible = false;
			_done.ShowConfirmation(GotoSettings());
			}

		Action GotoSettings()
		{
			// The switch to the settings tab is wrapped in an action and run later on the main
			// thread.
			return new Action( ()=>{
				Device.BeginInvokeOnMainThread(()=>{
					main_page_.ChangeToSettingsTab ();
				});
			});
			}
		// Common Implementation
		public string Title
		{
			get
			{
				return Vernacular.Catalog.GetString("Change PIN");
			}
		}
	}
}
