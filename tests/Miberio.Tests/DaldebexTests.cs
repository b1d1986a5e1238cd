using System;
using Android.StandIn;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Daldebex;
using SelviTro;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Miberio.Tests
{
	public class DaldebexTests
	{
		internal static A4App MakeApp (DataModel model, TestPlatform platform)
		{
			Xamarin.Forms.Forms.Init (null, null);
			return new A4App (TestCommonPlatform.Make<IA4Platform> (model, platform, A4App.AppName));
		}

		[Fact]
		public void TheMenuFollowsLoginAndTheUnknownRouteGivesTheDashboard ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				var model = platform.NewModel ();
				var app = MakeApp (model, platform);

				var menu = app.MakeMenu (false);
				Assert.IsType<Daldebex.Menu_LoggedOut> (menu.Item1);
				Assert.Equal (Daldebex.Routes.LOGIN, menu.Item2);

				model.SetPrimaryUser (7, "token", db => { });
				menu = app.MakeMenu (true);
				Assert.IsType<Daldebex.Menu_LoggedIn> (menu.Item1);
				Assert.Equal (Daldebex.Routes.DASHBOARD, menu.Item2);

				Assert.IsType<DashboardPage> (app.MakePage ("no-such-route", null));
			});
		}

		internal static IEnumerable<Element> Descendants (Element e)
		{
			return new [] { e }.Concat (e.LogicalChildren.SelectMany (Descendants));
		}

		[Fact]
		public void TheDashboardShowsTheWidgetsOfItsDefaultLayout ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				var model = platform.NewModel ();
				var app = MakeApp (model, platform);
				model.SetPrimaryUser (7, "token", db => { });

				var shown = Descendants (app.MakePage (Daldebex.Routes.DASHBOARD, null)).Select (e => e.GetType ()).ToList ();

				Assert.Contains (typeof (Miberio.Widgets.Steps), shown);
				Assert.Contains (typeof (Miberio.Widgets.WeightGoal), shown);
			});
		}

		/// <summary>Types the value into the editor of the entry screen's block labelled with the tracker's label, as the user does.</summary>
		static void Enter (View screen, DataModel model, string tracker, string text)
		{
			string label = model.FindMetadata (tracker).Label;
			Type (Descendants (screen).OfType<GenericEditor> ().Single (e => Descendants (e.Parent).OfType<Label> ().Any (l => l.Text == label)), text);
		}

		/// <summary>Types the value into the editor and finishes it, as the user does.</summary>
		internal static void Type (GenericEditor editor, string text)
		{
			var entry = Descendants (editor).OfType<Entry> ().First ();
			entry.Text = text;
			((IEntryController)entry).SendCompleted ();
		}

		[Fact]
		public void BloodPressureEnteredFromTheManualDataListIsOneReading ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				var model = platform.NewModel ();
				var app = MakeApp (model, platform);
				model.SetPrimaryUser (7, "token", db => { });
				app.RefreshMenu ();
				// Opens Manual Data and taps the row of the tracker, which gives its entry screen.
				Func<string, EventCreator> open = tracker => {
					app.TopLevel (Daldebex.Routes.MANUAL_DATA);
					string label = model.FindMetadata (tracker).Label;
					var row = Descendants (app.TopView ()).OfType<Activ8ClickableStackLayout> ().First (r => r.Children.OfType<Label> ().Any (l => l.Text == label));
					row.OnClick (row, EventArgs.Empty);
					return (EventCreator)app.TopView ();
				};

				var creator = open ("Systolic-Blood-Pressure");
				Enter (creator, model, "Systolic-Blood-Pressure", "125");
				Enter (creator, model, "Diastolic-Blood-Pressure", "82");
				creator.Save (null, EventArgs.Empty);

				var sys = model.GetLatestNumericItemForType ("Systolic-Blood-Pressure");
				var dia = model.GetLatestNumericItemForType ("Diastolic-Blood-Pressure");
				Assert.Equal ((125.0, 82.0), (sys.Value, dia.Value));
				Assert.Equal (sys.Guid, dia.Guid);

				// Active time is typed in minutes and stored in seconds, as the band and the phone store it.
				creator = open ("Duration");
				Enter (creator, model, "Duration", "30");
				creator.Save (null, EventArgs.Empty);
				Assert.Equal (1800, model.GetLatestNumericItemForType ("Duration").Value);
			});
		}

		[Fact]
		public void AfterTheBatchIsPickedAgainPlusAddsOneDose ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				var model = platform.NewModel ();
				var app = MakeApp (model, platform);
				try {
					model.SetPrimaryUser (7, "token", db => { });
					var prescription = Guid.NewGuid ().ToString ();
					var now = DateTime.UtcNow;
					model.SetData (SourceName.Application, Guid.Parse (prescription), now, now, null, new Dictionary<string, object> {
						{ TrackerName.PRESCRIPTION, new PrescriptionObject { type = MedicationTypes.RELIEVER, name = "Ventolin" } } });
					model.SetData (SourceName.Application, Guid.NewGuid (), now, now, null, new Dictionary<string, object> {
						{ TrackerName.PRESCRIPTION_SCHEDULE, new PrescriptionScheduleObject { schedule = new [] { new [] { "", "1", "puffs", "08:30" } } } } }, relatedguid: prescription);
					foreach (var note in new [] { "Blue inhaler", "Spare inhaler" })
						model.SetData (SourceName.Application, Guid.NewGuid (), now, now, null, new Dictionary<string, object> {
							{ TrackerName.PRESCRIPTION_BATCH, new PrescriptionBatchObject { batch_note = note, total_doses = 200 } } }, relatedguid: prescription);

					var page = (HelloPrescription)app.MakePage (Daldebex.Routes.MEDICATION_PRESCRIPTION, prescription);
					var batches = page.FindByName<Picker> ("_batch_picker");
					batches.SelectedIndex = batches.Items.IndexOf ("Blue inhaler");
					batches.SelectedIndex = batches.Items.IndexOf ("Spare inhaler");   // the user picks the other batch
					page.FindByName<Button> ("_increase_dose_btn").SendClicked ();

					Assert.Equal ("2", page.FindByName<Label> ("_number_of_doses_lbl").Text);
				} finally {
					app.Shutdown ();
				}
			});
		}

		[Fact]
		public void AWeightShownInPoundsAndLeftUneditedAddsNoReading ()
		{
			var platform = new TestPlatform ();
			var model = platform.NewModel ();
			A4App app = null;
			BuddyBand2CheckPage page = null;
			var when = DateTime.UtcNow.AddHours (-1);
			try {
				Host.RunOnMainThread (() => {
					app = MakeApp (model, platform);
					model.SetPrimaryUser (7, "token", db => { });
					model.AddNumericData (SourceName.Application, "Weight", 70, when);
					page = new BuddyBand2CheckPage (null);
					page.FindByName<WeightUnitsEditor> ("weight_units_input").SelectedIndex = 1;   // Pounds
				});
				Host.RunOnMainThread (() => {
					// The weight editor's layout pass shows the weight in the units chosen.
					var editor = page.FindByName<WeightEditor> ("weight_input");
					editor.RefreshUnits ();
					var entry = Descendants (editor).OfType<Entry> ().First ();
					Assert.Equal ("154.3", entry.Text);
					((IEntryController)entry).SendCompleted ();
				});

				var seen = new List<double> ();
				model.NumericDataForTracker ("Weight", when.AddHours (-1), DateTime.UtcNow.AddHours (1), (d, v) => seen.Add (v));
				Assert.Equal (new List<double> { 70 }, seen);
			} finally {
				Host.RunOnMainThread (() => app?.Shutdown ());
			}
		}

		[Fact]
		public void TheSleepSummaryListsOnlyTheNightThatEndsOnTheDayShown ()
		{
			A4App app = null;
			SleepSummary summary = null;
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				var model = platform.NewModel ();
				app = MakeApp (model, platform);
				model.SetPrimaryUser (7, "token", db => { });
				// A nap yesterday from 14:00 to 15:00, and last night from 23:00 to 07:00.
				foreach (var (start, end) in new [] { (DateTime.Today.AddHours (-10), DateTime.Today.AddHours (-9)), (DateTime.Today.AddHours (-1), DateTime.Today.AddHours (7)) })
					model.SetData ("app", Guid.NewGuid (), start, end, null, new Dictionary<string, object> {
						{ "Sleep-End-Good", 0.75 * (end - start).TotalSeconds }, { "Sleep-End-Quality", 75.0 }
					});
				summary = new SleepSummary (DateTime.Today);
			});
			try {
				User.WaitFor (() => Descendants (summary).OfType<SleepSpan> ().Any (), 10);
				Host.RunOnMainThread (() => Assert.Single (Descendants (summary).OfType<SleepSpan> ()));
			} finally {
				Host.RunOnMainThread (() => { summary.RemoveAction (); app.Shutdown (); });
			}
		}

		[Fact]
		public void AMealDescribedInTextIsRecordedWhenDoneIsTappedWhileTheDescriptionHasFocus ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				var model = platform.NewModel ();
				var app = MakeApp (model, platform);
				try {
					model.SetPrimaryUser (7, "token", db => { });
					app.RefreshMenu ();
					app.TopLevel (Daldebex.Routes.RECORD_MEAL);

					// Text only, then Lunch; on the meal page: good, a description typed, and Done tapped at once.
					var diary = (AddToFoodDiaryView)app.TopView ();
					diary.FindByName<PinkBlueImageButton> ("_text").IsOn = true;
					var lunch = diary.FindByName<Activ8ClickableImage> ("_lunch");
					lunch.OnClick (lunch, EventArgs.Empty);
					var meal = (MealEditorView)app.TopView ();
					var good = Descendants (meal).OfType<Activ8ClickableImage> ().Single (i => i.ClassId == "good");
					good.OnClick (good, EventArgs.Empty);
					Descendants (meal).OfType<Activ8Entry> ().First ().Text = "Pasta salad";
					((IButtonController)Descendants (meal).OfType<BlueButton> ().Single ()).SendClicked ();

					Assert.Equal ("Pasta salad", model.GetLatestTextItemForType ("Meal-Description")?.Value);
				} finally {
					app.Shutdown ();
				}
			});
		}

		[Fact]
		public async Task TermsNotAcceptedHoldTheUserOnTheTermsMenu ()
		{
			int port;
			var server = TestServer.Start ("bob:secret", out port);
			try {
				var platform = new TestPlatform ();
				Urls.ApiUrl = Urls.ImgUrl = "http://127.0.0.1:" + port;
				Urls.TermsUrl = Urls.ApiUrl + "/terms_management.xml";
				var model = platform.NewModel ();
				model.setTermsConditionCheck (true);
				A4App app = null;
				Host.RunOnMainThread (() => app = MakeApp (model, platform));
				Assert.True (await model.Login ("bob", "secret", (a, b, c) => { }));

				// bob has never accepted the terms: no "user-tandc-accepted" parameter.
				await model.TermsConditionsInDate ();

				Tuple<Page, string> menu = null;
				Host.RunOnMainThread (() => menu = app.MakeMenu (true));
				Assert.IsType<Daldebex.Menu_TermsConditions> (menu.Item1);
				Assert.Equal (Daldebex.Routes.TANDC, menu.Item2);
				model.DisableSequencer ();   // its synchroniser outlives the test: no later kick syncs it with another test's server
				Host.RunOnMainThread (app.Shutdown);   // nor does its app hear the next test's messages
			} finally {
				server.Kill ();
			}
		}

		[Fact]
		public async Task AfterALogoutFromSettingsTheNextUserIsCheckedForTerms ()
		{
			int port;
			var server = TestServer.Start ("alice:secret bob:pw", out port);
			// The user answers OK to each question.
			MessagingCenter.Subscribe<Page, AlertArguments> (this, Page.AlertSignalName, (page, alert) => alert.SetResult (true));
			try {
				var platform = new TestPlatform ();
				Urls.ApiUrl = Urls.ImgUrl = "http://127.0.0.1:" + port;
				Urls.TermsUrl = Urls.ApiUrl + "/terms_management.xml";
				var model = platform.NewModel ();
				model.setTermsConditionCheck (true);
				A4App app = null;
				Host.RunOnMainThread (() => { app = MakeApp (model, platform); app.RefreshMenu (); app.MainPage.IsPlatformEnabled = true; });   // shown, so it can ask
				Assert.True (await model.Login ("alice", "secret", (a, b, c) => { }));
				// alice accepts the terms on the web app, which tells the server.
				await new RestClient (platform, platform).UploadParameters (model.PrimaryToken, model.PrimaryUser.UserId,
					new List<RawParameter> { new RawParameter { id = "user-tandc-accepted", value = DateTime.UtcNow.ToString ("O") } });
				await model.TermsConditionsInDate ();
				Assert.True (model.IsTandCValid ());

				Host.RunOnMainThread (() => {
					app.TopLevel (Daldebex.Routes.SETTINGS);
					((IButtonController)Descendants (app.TopView ()).OfType<Button> ().Single (b => b.Text == "Log Out")).SendClicked ();
				});
				Assert.False (model.IsLoggedIn ());
				Assert.True (await model.Login ("bob", "pw", (a, b, c) => { }));
				await model.TermsConditionsInDate ();

				Tuple<Page, string> menu = null;
				Host.RunOnMainThread (() => menu = app.MakeMenu (true));
				Assert.IsType<Daldebex.Menu_TermsConditions> (menu.Item1);
				model.DisableSequencer ();   // its synchroniser outlives the test: no later kick syncs it with another test's server
				Host.RunOnMainThread (app.Shutdown);   // nor does its app hear the next test's messages
			} finally {
				MessagingCenter.Unsubscribe<Page, AlertArguments> (this, Page.AlertSignalName);
				server.Kill ();
			}
		}
	}
}
