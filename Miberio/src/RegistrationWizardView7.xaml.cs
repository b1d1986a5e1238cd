/*
 * A registration wizard step for the terms. It forwards taps on "_readTerms" and checkbox toggles
 * to the parent RegistrationView, and a tap on the "_agreeToTerms" row flips the checkbox itself.
 * Title and HelpKey return fixed strings.
 */
using Miberio.Controls;
using Miberio.Helpers;
using Autofac;
using Xamarin.Forms;
using Miberio.ViewModels;

namespace Miberio
{
	public partial class RegistrationWizardView7 : ContentView, IWizardView
	{
		private RegistrationView _parent;

		public RegistrationWizardView7(RegistrationView parent)
		{
			InitializeComponent();

			_parent = parent;

			var readTerms = this.FindByName<Controls.Activ8ClickableStackLayout>("_readTerms");
			readTerms.ClickAction = _parent.OnViewTermsClicked;
			_agreeToTermsCheckbox.ToggleAction = _parent.OnToggleAgreeToTermsCheckBox;
			_agreeToTerms.ClickAction = OnToggle;
		}

		private void OnToggle(string name , string[] args)
		{
			// Toggles first so that the parent receives the new state, not the old one.
			_agreeToTermsCheckbox.ToggleState();
			_parent.OnToggleAgreeToTermsCheckBox(_agreeToTermsCheckbox.State);
		}
		public string Title
		{
			get {  return "Registration";}
		}

		public void ReDraw()
		{
			
		}

		public string HelpKey { get { return "register_registration2"; } }
	}
}
