/*
 * Shows a themed, scrollable XAML view whose continue button invokes the callback the caller
 * passes in.
 */
using System;
using Vernacular.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AppSecuritySuccessful : ScrollView
	{
		private DataModel model = CommonApp.CurrentCommonApp.getDataModel();

		public AppSecuritySuccessful(Action done)
		{
			// Set before InitializeComponent so that theme resources resolve while the XAML loads.
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();
			_continue.Clicked += (sender, e) => done();
		}
	}
}
