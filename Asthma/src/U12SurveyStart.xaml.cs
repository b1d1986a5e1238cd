/*
 * Shows the weekly survey's start screen as a scrolling view; its next button runs the callback
 * the caller passes in.
 */
using System;
using Xamarin.Forms;
using Miberio;
using Asthma;
using Vernacular;

namespace Asthma
{
	public partial class U12SurveyStart : ScrollView
	{
		public U12SurveyStart(U12SurveyPage _main_page, Action _next_action)
		{
			// Resources are set before InitializeComponent so the markup can find theme values as
			// it loads.
			this.Resources = Theme.GetResourceDictionary();
			InitializeComponent();

			this._next.Clicked += (sender, e) =>
			{
				_next_action();
			};
		}

		public string Title
		{
			get { return Catalog.GetString("Weekly Asthma Survey"); }
		}
	}
}
