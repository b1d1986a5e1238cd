/*
 * Checks how CommonApp splits routes and picks a page for each tracker, using NavigationApp, a
 * subclass whose overrides return nulls, blank pages or permissive answers. Each test runs on the
 * main thread and gets a fresh app from MakeApp. MakeApp initialises Forms, sets a theme, makes a
 * model with primary user 7 and wraps it in the test platform. Assertions then compare the route
 * pair or the page type the app returns.
 */
using System;
using System.Linq;
using Android.StandIn;
using SelviTro;
using Xamarin.Forms;
using Xunit;

namespace Miberio.Tests
{
	/// <summary>
	/// The smallest app: CommonApp's own rules with no pages or menus of its own.
	/// </summary>
	public class NavigationApp : CommonApp
	{
		/// <summary>
		/// MakeApp calls Theme.SetTheme before this constructor runs, so this dictionary is read
		/// after a theme is set.
		/// </summary>
		public NavigationApp (ICommonPlatform platform) : base (platform) { Resources = Theme.GetResourceDictionary (); }

		public override View MakePage (string route, string arg) { return null; }
		/// <summary>
		/// A blank ContentPage stands in as the menu for both logged-in states, paired with a null
		/// string.
		/// </summary>
		public override Tuple<Page, string> MakeMenu (bool logged_in) { return Tuple.Create<Page, string> (new ContentPage (), null); }
		public override View MakeReloginView (Action done) { return null; }
		public override void ClearMessageBadge () { }
		public override bool IsMessageBadged () { return false; }
		/// <summary>
		/// The permission and age answers are fixed to true, so no page choice below is blocked by
		/// them.
		/// </summary>
		public override bool AllowBodyAnalysisforU16 () { return true; }
		public override void GotoUploadStatus () { }
		public override void GotoDisclaimer (Action complete_action) { }
		public override string GetLocalRouteOverride (string route) { return route; }
		public override bool HasEditMedicationPermission () { return true; }
		public override void MakeMetaData () { }
	}

	public class NavigationTests
	{
		static NavigationApp MakeApp (out DataModel model)
		{
			Xamarin.Forms.Forms.Init (null, null);
			Theme.SetTheme (new ThemeDefinition ());
			var platform = new TestPlatform ();
			model = platform.NewModel ();
			// The model gets user 7 with a token and a callback that does nothing.
			model.SetPrimaryUser (7, "token", db => { });
			return new NavigationApp (TestCommonPlatform.Make<ICommonPlatform> (model, platform, "Test"));
		}

		[Fact]
		public void BreakRouteSplitsAtTheFirstColonAndTrims ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				DataModel model;
				var app = MakeApp (out model);
				// "messages:42" splits at its colon into route "messages" and argument "42".
				Assert.Equal (Tuple.Create ("messages", "42"), app.BreakRoute ("messages:42", "dashboard"));
				// Only the first colon splits: " lesson : a:b " gives "lesson" and "a:b", with
				// both parts trimmed.
				Assert.Equal (Tuple.Create ("lesson", "a:b"), app.BreakRoute (" lesson : a:b ", "dashboard"));
				// An empty part after the colon gives a null argument, not "".
				Assert.Equal (Tuple.Create<string, string> ("Glucose", null), app.BreakRoute ("Glucose:", "dashboard"));
				// A colon at the very start does not split: ":x" stays whole as the route, with no
				// argument.
				Assert.Equal (Tuple.Create<string, string> (":x", null), app.BreakRoute (":x", "dashboard"));
				// Null or blank input falls back to the default route given as the second
				// argument.
				Assert.Equal (Tuple.Create<string, string> ("dashboard", null), app.BreakRoute (null, "dashboard"));
				Assert.Equal (Tuple.Create<string, string> ("dashboard", null), app.BreakRoute ("  ", "dashboard"));
			});
		}

		[Fact]
		public void EachTrackerGoesToItsSummaryPageAndAnUnknownOneToManualEntry ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				DataModel model;
				var app = MakeApp (out model);
				// Builds a MetaData with only its Tracker set, so only the tracker name decides
				// the page.
				Func<string, View> page = tracker => app.GetPageForMeasure (new MetaData { Tracker = tracker });

				Assert.IsType<ActivityPage> (page ("Steps"));
				Assert.IsType<BloodPressurePage> (page ("Diastolic-Blood-Pressure"));
				Assert.IsType<PulseOxPage> (page ("Oxygen"));
				Assert.IsType<CompositionPage> (page ("Weight"));
				Assert.IsType<WellnessPage> (page ("Cough"));
				Assert.IsType<GlucosePage> (page ("Blood-Ketone"));
				Assert.IsType<PeakFlowPage> (page ("Forced-Exhalation-Volume"));
				Assert.IsType<TemperaturePage> (page ("Room Temperature"));
				// "INR" has no summary page of its own, so it gets the manual entry view.
				Assert.IsType<ManualData> (page ("INR"));
			});
		}

		[Fact]
		public void TheHeightPageOpensOnTheDayOfItsTileUnderItsTabName ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				DataModel model;
				// Only the setup matters here; the app that MakeApp returns is not used.
				MakeApp (out model);
				var day = DateTime.Today.AddDays (-3);
				var page = new HeightPage (0, day);   // as the height tile opens it for the dashboard's day

				Assert.Equal ("Summary", page.Title);
				// The single HeightSummary on the page shows, in its "_date" picker, the day
				// passed to the constructor.
				Assert.Equal (day, DaldebexTests.Descendants (page).OfType<HeightSummary> ().Single ().FindByName<DatePicker> ("_date").Date);
			});
		}

		[Fact]
		public void PulseFollowsTheSourceOfItsLatestReading ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				DataModel model;
				var app = MakeApp (out model);
				var pulse = new MetaData { Tracker = "Pulse" };

				// With no readings, Pulse opens the pulse-oximeter page.
				Assert.IsType<PulseOxPage> (app.GetPageForMeasure (pulse));
				model.AddNumericData ("bloodpressure", "Pulse", 70, DateTime.UtcNow.AddMinutes (-5));
				// After a Pulse reading from the "bloodpressure" source, five minutes old, Pulse
				// opens the blood pressure page instead.
				Assert.IsType<BloodPressurePage> (app.GetPageForMeasure (pulse));
			});
		}
	}
}
