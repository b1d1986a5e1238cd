/*
 * Runs a settings panel for an app PIN: the constructor sizes the controls for each platform and
 * shows either the existing-PIN options or the no-PIN prompt, depending on
 * Activ8rData.PINCodeAccess. Entry and text-change handlers all call _disable_change_buttons,
 * which works out from the current field contents which buttons may be pressed. The setup handler
 * either checks the current PIN to clear Activ8rData.PINCode or stores a new matching PIN, and
 * UpdatePinStatus then shows the section that fits. Activ8rData holds the shared state that these
 * methods read.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular.Xaml;
using System.Diagnostics;
using Xamarin.Essentials;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppSecurityPIN : ScrollView
    {
        public AppSecurityPIN ()
        {
            InitializeComponent();

            // Both panels start hidden and are shown again below only when a PIN is active, so the
            // page never shows both the status panel and the no-PIN prompt at once.
            _current_pin_status.IsVisible = false;
            _pin_options_container.IsVisible = false;

            // cancel
            _cancel2.IsVisible = true;
            _cancel3.IsVisible = true;

            // Button states are set once here so they match the empty fields before the user types
            // anything.
            _disable_change_buttons();

            if (Settings.iOS)
            {
                _current_pin_status.WidthRequest = 260;
                _pin_options_container.WidthRequest = 260;

                _disable.WidthRequest = double.NaN;
                _change.WidthRequest = double.NaN;
                _next_setting.WidthRequest = double.NaN;

                _pin_options_no_setup.WidthRequest = 260;

                _disable_pin_frame.WidthRequest = 260;
                _change_pin_frame.WidthRequest = 260;
                _pin_initial.WidthRequest = 260;
            }
            else
            {
                _current_pin_status.WidthRequest = -1;
                // The modal container's WidthRequest is treated as a percentage of the page width.
                // For example, a 400-wide page with a WidthRequest of 90 gives 400 * 90 / 100 =
                // 360.
                _pin_options_container.WidthRequest = App.ContainingPage().Width * App.ModalContainer().WidthRequest / 100.0;

                // Disable and Change share one row with a 10-unit gap between them, so with a
                // width of 360 each button gets (360 - 10) / 2 = 175.
                _disable.WidthRequest = (_pin_options_container.WidthRequest - 10.0) / 2.0;
                _change.WidthRequest = (_pin_options_container.WidthRequest - 10.0) / 2.0;
                _next_setting.WidthRequest = _pin_options_container.WidthRequest;

                // A WidthRequest of -1 is the Xamarin.Forms default, so these frames take their
                // size from their layout.
                _pin_options_no_setup.WidthRequest = -1; 

                _disable_pin_frame.WidthRequest = -1;   
                _change_pin_frame.WidthRequest = -1;  
                _pin_initial.WidthRequest = -1;
            }

			if (Activ8rData.PINCodeAccess)
			{
                // The PIN entry fields are cleared so no earlier input is shown when an existing
                // PIN is being managed.
                _disable_current_pin.Text = "";
                _change_current_pin.Text = "";
                _change_new_pin.Text = "";
                _change_new_pin_confirm.Text = "";

                _disable_pin_frame.IsVisible = false;
                _change_pin_frame.IsVisible = false;

                _current_pin_status.IsVisible = true;
                _pin_options_container.IsVisible = true;
                _pin_options_no_setup.IsVisible = false;
            } 
			else 
			{
                _current_pin_status.IsVisible = false;
                _pin_options_container.IsVisible = false;
                _pin_options_no_setup.IsVisible = true;
			}
        }

        private BaseContentPage ContainingPage()
        {
            return new BaseContentPage().ContainingPage(this);
        }

        public async void UpdateALL()
        {
            // Task.Delay(0) is awaited before the refresh, so the header teardown and the status
            // update run after this await rather than inside the caller's synchronous step.
            await Task.Delay(0);
            DestroyContentPageHeader();
            UpdatePinStatus();
            _disable_change_buttons();
        }

        public void CleanUp()
        {
            DestroyContentPageHeader();
        }

        async void Handle_PIN_Code_Setup_Requested(object sender, System.EventArgs e)
        {
            // When a PIN is active, this button acts as disable: the typed current PIN must equal
            // the stored one before Activ8rData.PINCode is set to an empty string.
            if (Activ8rData.PINCodeAccess)
            {
                if (Activ8rData.PINCode == _disable_current_pin.Text)
                {
                    Activ8rData.PINCode = "";
                    UpdatePinStatus();
                    _pin_initial.IsVisible = false;
                    Toasters.ShowToast(A8rWebsite.PIN_CODE_DISABLE, PopUpMessageType.Success);

                } else {
                    // current PIN failure
                    _confirm_pin_failure.IsVisible = true;
                    _confirm_disable.IsVisible = false;
                    _disable_current_pin.TextColor = Color.Red;
                }
                return;
            } 

            // setup of a new PIN
            if (_new_pin.Text == null || _new_pin.Text != _new_pin_confirmation.Text) return;
            if (_new_pin.Text.Length < 4 || _new_pin.Text.Length > 8) return;                         
            Activ8rData.PINCode = _new_pin.Text;
            // The toast shown depends on PINCodeAccess as read just after the assignment above.
            if (Activ8rData.PINCodeAccess)
                Toasters.ShowToast(A8rWebsite.PIN_CODE_SET, PopUpMessageType.Success); 
            else
                Toasters.ShowToast(A8rWebsite.NOT_PIN_CODE_SET, PopUpMessageType.Success); 
            
            UpdatePinStatus();
            _pin_initial.IsVisible = false;
        }

        void Handle_PIN_Code_Change_Requested(object sender, System.EventArgs e)
        {
            if (Activ8rData.PINCodeAccess)
            {
                _change_pin_frame.IsVisible = true;
            }
        }

        void Handle_PIN_Enter(object sender, System.EventArgs e)
        {
            _disable_change_buttons();
        }

        void Disable_Invoked(object sender, System.EventArgs e)
        {
            _confirm_disable.IsVisible = true;
        }

        void Change_New_Pin_Changed(object sender, TextChangedEventArgs e)
        {
            _disable_change_buttons();
        }

        void Change_New_Pin_Confirm_Changed(object sender, TextChangedEventArgs e)
        {
            _disable_change_buttons();
        }

        void Change_Current_Pin_Changed(object sender, TextChangedEventArgs e)
        {
            _disable_change_buttons();
        }

        void _disable_change_buttons()
        {
            
            // Disable only needs a current-PIN entry that is not null. Whether it is correct is
            // checked later, in the setup handler.
            _disable.IsEnabled = Activ8rData.PINCodeAccess && (_disable_current_pin.Text != null);
            Trace.WriteLine("DISABLE : " + _disable.IsEnabled);

            
            _change.IsEnabled = Activ8rData.PINCodeAccess && !string.IsNullOrWhiteSpace(_new_pin.Text) && (_new_pin.Text == _new_pin_confirmation.Text) &&
                (_new_pin.Text.Length >= 4) && (_new_pin.Text.Length <= 8);
            // Next is enabled when the new-PIN field is hidden, when a PIN already exists, or when
            // the new PIN pair passes the same 4 to 8 character match rule.
            _next_setting.IsEnabled = _new_pin.IsVisible != true || Activ8rData.PINCodeAccess || (!string.IsNullOrWhiteSpace(_new_pin.Text) && (_new_pin.Text == _new_pin_confirmation.Text) &&
                (_new_pin.Text.Length >= 4) && (_new_pin.Text.Length <= 8));
           
            // Confirming a change needs a non-blank current PIN and a new PIN of 4 to 8 characters
            // that matches its confirmation. The current PIN itself is not compared here.
            _confirm_change.IsEnabled = Activ8rData.PINCodeAccess && !string.IsNullOrWhiteSpace(_change_current_pin.Text) && !string.IsNullOrWhiteSpace(_change_new_pin.Text) && (_change_new_pin.Text == _change_new_pin_confirm.Text) &&
                (_change_new_pin.Text.Length >= 4) && (_change_new_pin.Text.Length <= 8);
        }

        async void Cancel_Invoked(object sender, System.EventArgs e)
        {
            await Settings.LoadPreviousPage();
        }

        async void No_Invoked(object sender, System.EventArgs e)
        {
            await Settings.LoadPreviousPage();
        }

        void Yes_Invoked(object sender, System.EventArgs e)
        {
            // Accepting the setup prompt swaps the no-PIN prompt for the new-PIN entry fields and
            // the Next button.
            _pin_options_container.IsVisible = true;
            _next_setting.IsVisible = true;
            _new_pin.IsVisible = true;
            _new_pin_confirmation.IsVisible = true;
            _next.IsVisible = true;
            _pin_initial.IsVisible = true;
            _pin_options_no_setup.IsVisible = false;
            _current_pin_status.IsVisible = false;
        }

        void Disable_Pin()
        {
            // The PINCodeTimer detection count is started before the disable frame opens, and any
            // earlier failure or confirm message is hidden.
            PINCodeTimer.StartDetectionCount();
            _disable_pin_frame.IsVisible = true;
            _confirm_pin_failure.IsVisible = false;
            _confirm_disable.IsVisible = false;
        }

        void Change_Pin()
        {
            _change_pin_frame.IsVisible = true;
            // The change fields are emptied each time the frame opens, so a new attempt starts
            // blank.
            _change_new_pin.Text = "";
            _change_current_pin.Text = "";
            _change_new_pin_confirm.Text = "";
        }

        void UpdatePinStatus()
        {

			// Only visibility changes here. With a PIN active, the status panel is shown and any
			// open disable or change frame is closed; without one, the initial setup area is shown
			// again.
			if (Activ8rData.PINCodeAccess)
			{
                _pin_initial.IsVisible = false;
                _current_pin_status.IsVisible = true;
                _disable_pin_frame.IsVisible = false;
                _change_pin_frame.IsVisible = false;
            }
			else
			{
                _pin_initial.IsVisible = true;
                _current_pin_status.IsVisible = false;
            }
        }
    }
}
