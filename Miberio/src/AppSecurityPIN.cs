/*
 * Screen for setting, changing or turning off the app lock PIN; on success it moves to the
 * fingerprint step when fingerprint is supported, otherwise to the window step. The constructor
 * wires two sets of three PIN entries (first setup and change) to one validator, picks which panel
 * to show from _usingPIN, and finally loads the stored PIN into current_pin_str_. Both the
 * validator and the disable check compare against that value. Saving writes the new PIN under
 * "user-app-pin-state", while disabling writes "none" and sets the local fingerprint setting to
 * "Off".
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

namespace Miberio
{
    public partial class AppSecurityPIN : ScrollView
    {
        DataModel model = CommonApp.CurrentCommonApp.getDataModel();
        /// <summary>
        /// Stored PIN, filled at the end of the constructor; while it is empty or whitespace,
        /// Check_PIN_General passes without looking at the current-PIN entry.
        /// </summary>
        string current_pin_str_ = "";

        public AppSecurityPIN(bool _usingPIN, bool _fingerprintSupported, Action whereComeFrom, bool _usingFingerprint, bool _usingWindow)
        {
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            // Every entry in a set calls the validator with the whole set and its button, so
            // editing any one field re-evaluates whether the button is enabled.
            _current_pin.TextChanged += (sender, e) => ValidateInputsGeneral(_current_pin, e, _new_pin, _new_pin_confirmation, _current_pin, _next);
            _new_pin.TextChanged += (sender, e) => ValidateInputsGeneral(_new_pin, e, _new_pin, _new_pin_confirmation, _current_pin, _next);
            _new_pin_confirmation.TextChanged += (sender, e) => ValidateInputsGeneral(_new_pin_confirmation, e, _new_pin, _new_pin_confirmation, _current_pin, _next);

            _change_current_pin.TextChanged += (sender, e) => ValidateInputsGeneral(_change_current_pin, e, _change_new_pin, _change_new_pin_confirm, _change_current_pin, _confirm_change);
            _change_new_pin.TextChanged += (sender, e) => ValidateInputsGeneral(_change_new_pin, e, _change_new_pin, _change_new_pin_confirm, _change_current_pin, _confirm_change);
            _change_new_pin_confirm.TextChanged += (sender, e) => ValidateInputsGeneral(_change_new_pin_confirm, e, _change_new_pin, _change_new_pin_confirm, _change_current_pin, _confirm_change);

            // Both cancel buttons leave for the success screen without saving anything.
            _cancel2.Clicked += (sender, e) => CommonApp.CurrentCommonApp.PushDirect(new AppSecuritySuccessful(whereComeFrom), Direction.RightToLeft);
            _cancel3.Clicked += (sender, e) => CommonApp.CurrentCommonApp.PushDirect(new AppSecuritySuccessful(whereComeFrom), Direction.RightToLeft);


            // Same branching as _next below, but nothing is saved first.
            _next_setting.Clicked += (sender, e) => {
                if(_fingerprintSupported)
                {
                    CommonApp.CurrentCommonApp.PushDirect(new AppSecurityFingerprint(whereComeFrom, _usingFingerprint, _usingWindow), Direction.RightToLeft);
                }
                else
                {
                    CommonApp.CurrentCommonApp.PushDirect(new AppSecurityWindow(whereComeFrom, _usingWindow), Direction.RightToLeft);
                }
            };

            _next.Clicked += (sender, e) => {
                // Reachable only when the validator enabled _next, so the new PIN here matched its
                // confirmation and had at least 4 characters.
                model.SetParameter("user-app-pin-state", _new_pin.Text, false, model.PrimaryUser.UserId, null);
                if (_fingerprintSupported)
                {
                    CommonApp.CurrentCommonApp.PushDirect(new AppSecurityFingerprint(whereComeFrom, _usingFingerprint, _usingWindow), Direction.RightToLeft);
                }
                else
                {
                    CommonApp.CurrentCommonApp.PushDirect(new AppSecurityWindow(whereComeFrom, _usingWindow), Direction.RightToLeft);
                }
            };


            _disable.Clicked += (sender, e) => {
                _dividing_bar_disable_change.IsVisible = true;
                _disable_pin_frame.IsVisible = true;
                _change_pin_frame.IsVisible = false;
                // BeginInvokeOnMainThread queues the scroll to run after this handler returns; the
                // target offset is the options container height plus the newly shown frame's
                // height.
                Device.BeginInvokeOnMainThread(() => this.ScrollToAsync(0, _pin_options_container.Height + _disable_pin_frame.Height, true));
            };

            _change.Clicked += (sender, e) => {
                _disable_pin_frame.IsVisible = false;
                _dividing_bar_disable_change.IsVisible = true;
                _change_pin_frame.IsVisible = true;
                Device.BeginInvokeOnMainThread(() => this.ScrollToAsync(0, _pin_options_container.Height + _change_pin_frame.Height, true));
            };

            _confirm_change.Clicked += (sender, e) => {
                model.SetParameter("user-app-pin-state", _change_new_pin.Text, false, model.PrimaryUser.UserId, null);
                if (_fingerprintSupported)
                {
                    CommonApp.CurrentCommonApp.PushDirect(new AppSecurityFingerprint(whereComeFrom, _usingFingerprint, _usingWindow), Direction.RightToLeft);
                }
                else
                {
                    CommonApp.CurrentCommonApp.PushDirect(new AppSecurityWindow(whereComeFrom, _usingWindow), Direction.RightToLeft);
                }
            };

            _confirm_disable.Clicked += (sender, e) => {
                // Hide the error at each attempt so it shows only for the latest failure.
                _confirm_pin_failure.IsVisible = false;
                // Exact text comparison with the PIN loaded at construction; a mismatch keeps the
                // user on this screen.
                if(current_pin_str_ == _disable_current_pin.Text)
                {
                    model.SetParameter("user-app-pin-state", "none", false, model.PrimaryUser.UserId, null);
                    // Removing the PIN also switches the fingerprint setting off, stored locally
                    // rather than through SetParameter.
                    model.SetLocalParameter("setting-fingerprint-security-state", "Off", model.PrimaryUser.UserId, null);
                    CommonApp.CurrentCommonApp.PushDirect(new AppSecurityWindow(whereComeFrom, _usingWindow), Direction.RightToLeft);
                }
                else
                {
                    _confirm_pin_failure.Text = "Incorrect PIN. Please try again";
                    _confirm_pin_failure.IsVisible = true;
                }
            };

            _no.Clicked += (sender, e) => {
                // Declining has the same effect as a successful disable, without asking for the
                // current PIN.
                model.SetParameter("user-app-pin-state", "none", false, model.PrimaryUser.UserId, null);
                model.SetLocalParameter("setting-fingerprint-security-state", "Off", model.PrimaryUser.UserId, null);
                CommonApp.CurrentCommonApp.PushDirect(new AppSecurityWindow(whereComeFrom, _usingWindow), Direction.RightToLeft);
            };

            // _yes only reveals the setup panel; the PIN is saved later through _next.
            _yes.Clicked += (sender, e) => _pin_initial.IsVisible = true;


            // _pin_initial starts hidden in both branches and is shown only by _yes.
            if (_usingPIN)
            {
                _pin_image.Source = "help_icon_tick";
                _pin_initial.IsVisible = false;
                _pin_options.IsVisible = true;
                _pin_options_no_setup.IsVisible = false;
                _cancel3.IsVisible = false;

                _current_pin.IsVisible = true;
                _new_pin.IsVisible = true;
                _new_pin_confirmation.IsVisible = true;

            }
            else
            {
                _pin_image.Source = "red_cross";
                _pin_initial.IsVisible = false;
                _pin_options.IsVisible = false;
                _pin_options_no_setup.IsVisible = true;
                _cancel3.IsVisible = true;

                _new_pin.IsVisible = true;
                _new_pin_confirmation.IsVisible = true;
            }

            // Read after the handlers are wired; the handlers run only on later user input, so
            // they see this value.
            current_pin_str_ = model.GetParameter("user-app-pin-state", "", model.PrimaryUser.UserId, null);
        }

        public string Title => Vernacular.Catalog.GetString("Lock PIN");


        void ValidateInputsGeneral(Activ8Entry _sender, TextChangedEventArgs e, Activ8Entry newPin, Activ8Entry newPinConfirm, Activ8Entry currentPIN, BlueButton buttonToUse)
        {
            var oldText = e.NewTextValue;
            // The filtered text, not the raw input, is what gets written back below.
            var newText = System.Text.RegularExpressions.Regex.Replace(oldText, @"[^\d+$]", "");

            // Over 8 characters, the last character of the entry's text is dropped instead of
            // using the filtered text. Setting Text raises TextChanged again, so the validator
            // re-enters with the shorter value: typing a ninth digit into "12345678" leaves
            // "12345678".
            if(newText.Length > 8)
            {
                _sender.Text = _sender.Text.Remove(_sender.Text.Length - 1);
            }
            else
            {
                _sender.Text = newText;
            }

            // The button is enabled only when the current-PIN check passes and the new PIN is
            // non-null, equals its confirmation and has at least 4 characters: "1234"/"1234"
            // enables it, "123"/"123" or "1234"/"1235" does not.
            if (Check_PIN_General(currentPIN) && newPin.Text != null)
            {
                if (newPin.Text == newPinConfirm.Text && newPin.Text.Length >= 4)
                {
                    buttonToUse.IsEnabled = true;
                }
                else
                {
                    buttonToUse.IsEnabled = false;
                }
            }
            else
            {
                buttonToUse.IsEnabled = false;
            }
        }

        public bool Check_PIN_General(Activ8Entry currentPIN)
        {
            // Passes in order when no PIN is stored, when the current-PIN entry is hidden, or when
            // its text equals the stored PIN exactly.
            if (string.IsNullOrWhiteSpace(current_pin_str_)) return true;
            if (!currentPIN.IsVisible) return true;
            if (currentPIN.Text == current_pin_str_) return true;

            else return false;
        }
    }
}
