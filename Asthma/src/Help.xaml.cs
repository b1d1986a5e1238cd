/*
 * Scrollable help view that shows the app version, starts a support contact when the email or
 * phone item is clicked, and exposes a localized title.
 */
using System;

using Xamarin.Forms;
using Miberio;
using Vernacular;

namespace Asthma
{
	public partial class Help : ScrollView
	{
		public Help()
		{
            // Theme resources are assigned before InitializeComponent so resource lookups made
            // while loading the XAML can find them.
            Resources = Theme.GetResourceDictionary();

            InitializeComponent();
            _version.Text = CommonApp.CurrentCommonApp.getVersionString();

			_email.OnClickEvent+= delegate(object sender, EventArgs e)
			{
                CommonApp.CurrentCommonApp.sendSupportContact();
			};

			_tel.OnClickEvent += (sender, e) => CommonApp.CurrentCommonApp.sendSupportTel();
		}

        public string Title { get { return Catalog.GetString("Help"); } }
	}
}
