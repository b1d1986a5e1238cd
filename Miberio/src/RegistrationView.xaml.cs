/*
 * Runs a seven-step registration wizard inside the "ContentPlaceHolder" stack layout, one step
 * view at a time. The constructor wires the Back, Next and Register labels, builds the step views
 * keyed 1 to 7 and shows step 1. Each Next click checks the current step's fields on the view
 * model taken from the binding context. It then either advances _currentPage or shows the failing
 * field names in one alert, while Back steps down without checks. ShowPage swaps in the current
 * step and sets the header title, button states and help key. Register is offered on the last step
 * and needs the terms checkbox and a complete view model before RegisterAsync is called.
 */
using Miberio.Core.ViewModels;
using Miberio.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;

namespace Miberio
{
    public partial class RegistrationView : Miberio.Controls.Activ8ContentPage
    {
        /// <summary>
        /// Assigned in OnBindingContextChanged; the navigation and register handlers read it, so
        /// the binding context must be a RegistrationViewModel before any button is clicked.
        /// </summary>
        private RegistrationViewModel _vm;

        private Miberio.Controls.Activ8ClickableLabel _backButton;
        private Miberio.Controls.Activ8ClickableLabel _forwardButton;
        private Miberio.Controls.Activ8ClickableLabel _registerButton;
        /// <summary>
        /// 1-based key into _wizardPages; Next raises it only when the step produced no errors,
        /// Back lowers it but never below 1.
        /// </summary>
        private int _currentPage = 1;

        /// <summary>
        /// These are the keys SetUpViews adds and the case labels of the Next switch, so both must
        /// stay in step.
        /// </summary>
        private const int WizardPage1 = 1;
        private const int WizardPage2 = 2;
        private const int WizardPage3 = 3;
        private const int WizardPage4 = 4;
        private const int WizardPage5 = 5;
        private const int WizardPage6 = 6;
        private const int WizardPage7 = 7;

        /// <summary>
        /// Written by the checkbox callback and read when leaving step 7 and when Register is
        /// clicked.
        /// </summary>
        bool _agreedToTerms = false;
        Miberio.Controls.Activ8Checkbox _agreeToTerms;

        /// <summary>
        /// Its Count is taken as the last step number in ShowPage, so keys have to run contiguously
        /// from 1.
        /// </summary>
        Dictionary<int, ContentView> _wizardPages = new Dictionary<int, ContentView>();

        public RegistrationView()
        {
            BackButtonText = "Cancel";
            InitializeComponent();
            // Must come before SetUpViews, because ShowPage, called at its end, writes to the
            // button fields assigned here.
            this.SetUpNavigation();
            try
            {
                this.SetUpViews();
            }
            catch (System.Exception) { }
        }

        public void TermsAction(string action, string[] args)
        {

        }

        private void SetUpNavigation()
        {
            // Labels are found by their XAML names; Back and Next share one handler that tells
            // them apart by the action string it receives.
            _backButton = this.Content.FindByName<Miberio.Controls.Activ8ClickableLabel>("BackButton");
            _backButton.ClickAction = this.OnWizardNavigationButtonClicked;
            _forwardButton = this.Content.FindByName<Miberio.Controls.Activ8ClickableLabel>("ForwardButton");
            _forwardButton.ClickAction = this.OnWizardNavigationButtonClicked;
            _registerButton = this.Content.FindByName<Miberio.Controls.Activ8ClickableLabel>("RegisterButton");
            _registerButton.ClickAction = this.OnWizardRegisterClicked;
            // Hidden at start; ShowPage resets and re-shows it on each display.
            _registerButton.IsVisible = false;
        }


        void SetUpViews()
        {
            // Each step view receives this page in its constructor. Adding an existing key throws,
            // so this can run only once per page.
            this._wizardPages.Add(WizardPage1, new RegistrationWizardView1(this));
            this._wizardPages.Add(WizardPage2, new RegistrationWizardView2(this));
            this._wizardPages.Add(WizardPage3, new RegistrationWizardView3(this));
            this._wizardPages.Add(WizardPage4, new RegistrationWizardView4(this));
            this._wizardPages.Add(WizardPage5, new RegistrationWizardView5(this));
            this._wizardPages.Add(WizardPage6, new RegistrationWizardView6(this));
            this._wizardPages.Add(WizardPage7, new RegistrationWizardView7(this));

            ShowPage();
        }

        void ShowPage()
        {
            StackLayout content = this.Content.FindByName<StackLayout>("ContentPlaceHolder");
            // The placeholder holds a single step, so removing its first child clears the previous
            // step before the new one is added.
            if (content.Children.Count > 0)
            {
                content.Children.Remove(content.Children.FirstOrDefault());
            }
            var page = this._wizardPages[this._currentPage];
            // Steps implementing IWizardView supply the header title, the redraw and the help key.
            var validatable = page as IWizardView;
            if (validatable != null)
            {
                var header = this.Content.FindByName<PageHeaderView>("_header");
                header.Title = validatable.Title;
            }
            content.Children.Add(page);

            // Buttons are reset to defaults before the first and last step adjustments, so no
            // state carries over from the previous step.
            this._forwardButton.IsEnabled = true;
            this._forwardButton.IsVisible = true;
            this._backButton.IsEnabled = true;
            this._registerButton.IsVisible = false;

            // Step 1 shows no back text; a Back press there returns early in the handler.
            if(this._currentPage == 1) { this._backButton.Text = string.Empty; }
            else { this._backButton.Text = "Previous"; }

            // With seven steps registered, reaching step 7 replaces Next with Register.
            if (this._currentPage == this._wizardPages.Count)
            {
                this._forwardButton.IsVisible = false;
                this._registerButton.IsVisible = true;
            }

            validatable.ReDraw();

            // required for help to work correctly
            if (BindingContext is ViewModelBase)
            {
                (BindingContext as ViewModelBase).HelpKey = validatable.HelpKey;
            }
        }

        /// <summary>
        /// Checks run in order: terms agreement, then CanComplete, then the registration call. The
        /// view model's ValidationErrors text is shown when CanComplete is false or RegisterAsync
        /// returns false.
        /// </summary>
        async void OnWizardRegisterClicked(string action, string[] args)
        {
            if (!this._agreedToTerms)
            {
                await DisplayAlert("Error", "Please agree to our Terms & Conditions to register.", "OK");
                return;
            }

            if (this._vm.CanComplete)
            {
                var success = await _vm.RegisterAsync(CancellationToken.None);
                if (!success)
                {
                    await DisplayAlert("Registration failed", this._vm.ValidationErrors, "OK");
                }
            }
            else
            {
                await DisplayAlert("Error", this._vm.ValidationErrors, "OK");
            }
        }

        async void OnWizardNavigationButtonClicked(string action, string[] args)
        {
            bool validInput = true;
            var errors = new List<string>();
            // Any action other than "Next" is handled as going back.
            if (action == "Next")
            {
                switch (this._currentPage)
                {
                    case WizardPage1:
                        // Step 1 only checks the age flag the view model computes.
                        if (_vm.InvalidAge)
                        {
                            errors.Add("Date of Birth");
                        }
                        break;
                    case WizardPage2:
                        // Height, weight and stride are each judged against the selected unit, so
                        // switching units can change which values pass.
                        if (Miberio.Helpers.Validation.InvalidHeight(_vm.Height, _vm.Unit))
                        {
                            errors.Add("Height");
                        }
                        if (Miberio.Helpers.Validation.InvalidWeight(_vm.Weight, _vm.Unit))
                        {
                            errors.Add("Weight");
                        }
                        if (Miberio.Helpers.Validation.InvalidStride(_vm.StrideLength, _vm.Unit))
                        {
                            errors.Add("Stride Length");
                        }
                        break;
                    case WizardPage3:
                        break;
                    case WizardPage4:
                        // Step 4 has no checks; leaving it computes default FEV1 and peak-flow
                        // targets, which step 5 then validates.
                        _vm.CalculateDefaultFevAndPev();
                        break;
                    case WizardPage5:
                        if (Miberio.Helpers.Validation.InvalidFEVTarget(_vm.Fev1Target))
                        {
                            errors.Add("FEV1 Target");
                        }
                        if (Miberio.Helpers.Validation.InvalidPEFTarget(_vm.PeakFlowTarget))
                        {
                            errors.Add("PEF Target");
                        }
                        break;
                    case WizardPage6:
                        if (string.IsNullOrEmpty(_vm.FirstName))
                        {
                            errors.Add("First Name");
                        }
                        if (string.IsNullOrEmpty(_vm.Surname))
                        {
                            errors.Add("Surname");
                        }
                        if (string.IsNullOrEmpty(_vm.Nickname))
                        {
                            errors.Add("Nickname");
                        }
                        // Email checks are exclusive: a missing field reports "Email", a mismatch
                        // reports "Email Confirmation", and only matching values are
                        // format-checked, so at most one email error is added.
                        if (string.IsNullOrEmpty(_vm.Email) || string.IsNullOrEmpty(_vm.ConfirmEmail))
                        {
                            errors.Add("Email");
                        }
                        else if (_vm.Email != _vm.ConfirmEmail)
                        {
                            errors.Add("Email Confirmation");
                        }
                        else if (!Validation.IsEmail(_vm.Email))
                        {
                            errors.Add("Email");
                        }
                        break;
                    case WizardPage7:

                        // Same pattern as email, without a format check.
                        if (string.IsNullOrEmpty(_vm.Password) || string.IsNullOrEmpty(_vm.ConfirmPassword))
                        {
                            errors.Add("Password");
                        }
                        else if (_vm.Password != _vm.ConfirmPassword)
                        {
                            errors.Add("Password Confirmation");
                        }

                        // The terms reminder is shown only when both password checks passed, and
                        // it is not added to errors.
                        if (errors.Count == 0)
                        {
                            if (!this._agreedToTerms)
                            {
                                await DisplayAlert("Error", "Please agree to our Terms & Conditions to register.", "OK");
                            }
                        }
                        break;
                    default:
                        validInput = true;
                        break;
                }
                // Example: on step 2 with bad height and weight, errors holds "Height" and
                // "Weight"; the page stays put and FormatErrorsAsFriendlyString joins both after
                // "Please provide a valid" in one alert.
                if (errors.Count == 0)
                {
                    _currentPage++;
                    validInput = true;
                }
                else
                {
                    await DisplayAlert(
                        "Error",
                        Formatting.FormatErrorsAsFriendlyString(
                        errors,
                        "Please provide a valid"),
                        "OK");
                }
            }
            else
            {
                //back button logic
                if (this._currentPage > 1)
                {
                    // Going back needs no validation, so entered values are kept and rechecked on
                    // the next Next.
                    _currentPage--;
                }
                else
                {
                    return; //already on first page - go no further
                }
            }
            if (validInput)
            {
                this.ShowPage();
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The as cast yields null when the binding context is of another type.
            this._vm = BindingContext as RegistrationViewModel;
        }

        public async void OnAboutStrideLengthClicked(object sender, System.EventArgs e)
        {
            // Help opens modally with a key naming the topic; the About handlers differ only in
            // that key.
            await this.Navigation.PushModalAsync(new RegistrationHelpView(this.Navigation, "register_stridelength"));
        }

        public async void OnAboutBMIClicked(object sender, System.EventArgs e)
        {
            await this.Navigation.PushModalAsync(new RegistrationHelpView(this.Navigation, "register_bmi"));
        }

        public async void OnAboutActivityClicked(object sender, System.EventArgs e)
        {
            await this.Navigation.PushModalAsync(new RegistrationHelpView(this.Navigation, "register_activity"));
        }

        public async void OnAboutLungFunctionClicked(object sender, System.EventArgs e)
        {
            await this.Navigation.PushModalAsync(new RegistrationHelpView(this.Navigation, "register_lungfunction"));
        }

        /// <summary>
        /// Uses the label click-action signature rather than the event-handler one of the About
        /// handlers.
        /// </summary>
        public async void OnViewTermsClicked(string name, string[] args)
        {
            await this.Navigation.PushModalAsync(new RegistrationHelpView(this.Navigation, "register_viewterms"));
        }

        public async void OnToggleAgreeToTermsCheckBox(bool newstate)
        {
            // Stores the checkbox's new state for the step 7 and Register checks.
            this._agreedToTerms = newstate;
        }

    }
}
