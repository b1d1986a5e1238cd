/*
 * Builds the support tab once in the constructor: a version label taken from the common app, and
 * two blue clickable labels whose clicks ask the common app to start an email or a telephone
 * support contact.
 */
using Xamarin.Forms;
using Miberio;
using Vernacular;

namespace Daldebex
{
	/// <summary>
	/// The "Support Info" tab of the help page: the app version and the ways to reach support.
	/// </summary>
	public class Help : ScrollView
	{
		public Help()
		{
			Resources = Theme.GetResourceDictionary();

			var email = new Activ8ClickableLabel { Text = Catalog.GetString("Email Support"), FontSize = 16, TextColor = Color.Blue };
			// Each handler looks up the current common app at click time, not one captured when
			// the tab was built.
			email.OnClickEvent += (sender, e) => CommonApp.CurrentCommonApp.sendSupportContact();
			var tel = new Activ8ClickableLabel { Text = Catalog.GetString("Telephone Support"), FontSize = 16, TextColor = Color.Blue };
			tel.OnClickEvent += (sender, e) => CommonApp.CurrentCommonApp.sendSupportTel();

			Content = new StackLayout {
				Spacing = 10,
				Padding = 10,
				Children = {
					new Label { Text = Catalog.GetString("Application Version"), FontSize = 18, FontAttributes = FontAttributes.Bold },
					new Label { Text = CommonApp.CurrentCommonApp.getVersionString(), FontSize = 16 },
					new Label { Text = Catalog.GetString("Support"), FontSize = 18, FontAttributes = FontAttributes.Bold },
					email,
					tel,
				}
			};
		}

		/// <summary>
		/// Title is computed on each read, so it follows the current translation catalogue.
		/// </summary>
		public string Title { get { return Catalog.GetString("Help"); } }
	}
}
