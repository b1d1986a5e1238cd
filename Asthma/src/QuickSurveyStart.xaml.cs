using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Vernacular;
using Miberio;

namespace Asthma {
	public partial class QuickSurveyStart : ScrollView {

		public QuickSurveyStart(QuickSurveyPage _main_page, Action _next_action) {

			// set the css-like resource dictionary
			Resources = Theme.GetResourceDictionary();

			// Resources must be set before InitializeComponent, or the XAML StaticResource colours
			// would not resolve.
			InitializeComponent();

			// set the next button clicked event-handler
			_next.Clicked += (sender, e) => {
			    // move to the next view controller
			    _next_action();
			};
		}

		/// <summary>
		/// Title is read from the Catalog on each access, so it follows the current language.
		/// </summary>
		public string Title => Catalog.GetString("Daily Asthma Survey");
	}
}
