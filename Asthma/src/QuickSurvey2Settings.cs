/*
 * Settings panel for the quick survey page; Next pops back to the previous page and Care Plan
 * pushes the care plan page in from the left.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using Vernacular;
using Vernacular.Xaml;
using Miberio;

namespace Asthma
{
	public partial class QuickSurvey2Settings : StackLayout
	{
		QuickSurvey2Page _main;

		public QuickSurvey2Settings (QuickSurvey2Page main_)
		{
			_main = main_;
			// Theme resources are assigned before InitializeComponent so the XAML's resource
			// references can resolve against them.
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();

			// Handlers are attached after InitializeComponent, which creates the named buttons.
			_next.Clicked += (object sender, EventArgs e) => {
				CommonApp.CurrentCommonApp.PopDirect ();
			};
			_care_plan.Clicked += (object sender, EventArgs e) => {
				CommonApp.CurrentCommonApp.PushDirect (new CarePlanPage (), Direction.Left);
			};
		}

		public string Title
		{
			get{ return "Asthma Diary Settings"; }
		}
	}
}
