/*
 * Completion view for the quick survey: constructing it saves a record, stamped with the current
 * time, marking the daily survey completed in the app's data model, and its done button returns to
 * the dashboard.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Miberio;

namespace Asthma
{
	public partial class QuickSurvey2Complete : StackLayout
	{
		QuickSurvey2Page _main;

		public QuickSurvey2Complete (QuickSurvey2Page main_)
		{
			_main = main_;
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();

			// Reading the clock once makes both time arguments of the saved record identical.
			DateTime now_ = DateTime.Now;
			CommonApp.CurrentCommonApp.getDataModel().SetData (
				"app",
				Guid.NewGuid(),
				now_,
				now_,
				null,
				new Dictionary<string,object> { { "Asthma-Quick-Survey", new Dictionary<string,bool>{{"daily_survey_completed",true}} } });

			_done.Clicked += (sender, e) => {
				CommonApp.CurrentCommonApp.TopLevel("dashboard");
			};
		}
	}
}
