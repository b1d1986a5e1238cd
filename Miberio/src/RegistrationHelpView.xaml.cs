/*
 * This modal page shows an HTML help file whose name is built from a context key, so "terms" loads
 * "terms.html". Its OK button closes the modal.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{	
	public partial class RegistrationHelpView : ContentPage
	{
        private INavigation _navigation = null;
        private string _helpContextKey = String.Empty;

		public RegistrationHelpView(INavigation navigation, string helpContextKey)
		{
			InitializeComponent ();
            _navigation = navigation;
            _helpContextKey = helpContextKey;

            this.HelpContent.HtmlSource = String.Format("{0}.html", helpContextKey);
		}

        async void OnOKClicked(object sender, EventArgs args)
        {
            // If no navigation was given, OK does nothing and the page stays open.
            if (_navigation != null)
                await _navigation.PopModalAsync();

        }
	}
}
