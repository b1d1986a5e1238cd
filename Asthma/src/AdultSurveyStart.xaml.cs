/*
 * Shows a scrollable start screen for the weekly asthma survey, colors it from the current theme,
 * and runs the given callback when the next button is tapped.
 */
using System;
using Xamarin.Forms;
using Miberio;
using Vernacular;



namespace Asthma
{
	public partial class AdultSurveyStart : ScrollView
	{
		public AdultSurveyStart (U12SurveyPage _main_page, Action _next_action)
		{

			// This must run first, because it builds the named elements that the lines below
			// restyle and wire up.
			InitializeComponent ();

			_survey_start.BackgroundColor = Theme.GetTheme ().PageBGColor;
			_survey_start_title.TextColor = _survey_start_label1.TextColor = _survey_start_label2.TextColor = Theme.GetTheme ().PageTextColor;

			_next.Clicked += delegate {

				_next_action ();

			};
		}

		public string Title { get { return String.Format (Catalog.GetString ("Weekly Asthma Survey")); } }
	}
}
