/*
 * Tests the Asthma app on top of a TestPlatform model. ModelWithSubscription builds a logged-in
 * model that may hold a Google subscription and its cancellation, and MakeApp builds the app over
 * it. The tests then check subscription status and the menu, push-token registration across a
 * logout, and several pages that react to data saved while they are open. Most app work runs
 * inside Host.RunOnMainThread, and the tests that build an app shut it down so it stops reacting
 * once the test ends.
 */
using System;
using Android.StandIn;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Asthma;
using Newtonsoft.Json.Linq;
using SelviTro;
using Xunit;

namespace Miberio.Tests
{
	public class AsthmaTests
	{
		/// <summary>A logged-in user's model holding one subscription bought a month ago, and a
		/// cancellation of it dated cancel_in_days from now (none when null).</summary>
		static DataModel ModelWithSubscription (TestPlatform platform, bool subscribed, int? cancel_in_days)
		{
			var model = platform.NewModel ();
			// User 7 with a token makes the model logged in before any app is built.
			model.SetPrimaryUser (7, "token", db => { });
			if (subscribed) {
				var sub = Guid.NewGuid ();
				// The purchase is placed 30 days in the past, so a cancellation dated from now
				// decides the status.
				var bought = DateTime.Now.AddDays (-30);
				model.SetData ("subscription/google", sub, bought, bought, null, new Dictionary<string, object> {
					{ "Asthma-Subscription", new Dictionary<string, object> { { "sku", "com.miberio.asthma_me.1monthsub" } } }
				});
				if (cancel_in_days != null) {
					var cancel = DateTime.Now.AddDays ((int)cancel_in_days);
					// The relatedguid ties this cancellation to the purchase above.
					model.SetData ("subscription/google", Guid.NewGuid (), cancel, cancel, null, new Dictionary<string, object> {
						{ "Asthma-Subscription-Cancelled", new Dictionary<string, object> { { "sku", "com.miberio.asthma_me.1monthsub" } } }
					}, relatedguid: sub.ToString ());
				}
			}
			return model;
		}

		static AsthmaApp MakeApp (DataModel model, TestPlatform platform)
		{
			// Forms.Init runs before the app is built, because the app creates Forms pages.
			Xamarin.Forms.Forms.Init (null, null);
			return new AsthmaApp (TestCommonPlatform.Make<IAsthmaPlatform> (model, platform, AsthmaApp.AppName));
		}

		/// <summary>
		/// A cancellation 30 days ahead still counts as Active, 3 days ahead as Expiring with the
		/// menu still open, and one day in the past as Expired with the menu closed.
		/// </summary>
		[Theory]
		[InlineData (false, null, Asthma.SubscriptionStatus.None, false)]
		[InlineData (true, null, Asthma.SubscriptionStatus.Active, true)]
		[InlineData (true, 30, Asthma.SubscriptionStatus.Active, true)]
		[InlineData (true, 3, Asthma.SubscriptionStatus.Expiring, true)]
		[InlineData (true, -1, Asthma.SubscriptionStatus.Expired, false)]
		public void TheSubscriptionStatusGatesTheMenu (bool subscribed, int? cancel_in_days, Asthma.SubscriptionStatus status, bool menu_open)
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				var app = MakeApp (ModelWithSubscription (platform, subscribed, cancel_in_days), platform);

				Assert.Equal (status, app.GetSubscriptionStatus ());
				Assert.Equal (menu_open, app.IsSubscribed ());

				// A user with neither carers nor carees starts in carer mode.
				var menu = app.MakeLoginMenu ();
				if (menu_open) {
					Assert.IsType<Menu_Carer> (menu.Item1);
					Assert.Equal ("caree-choice", menu.Item2);
				} else {
					Assert.IsType<Menu_Unsubscribed> (menu.Item1);
					Assert.Equal ("subscription", menu.Item2);
				}
			});
		}

		[Fact]
		public async Task ThePushTokenIsRegisteredAgainForTheUserAfterALogout ()
		{
			int port;
			// The server knows two users, alice and bob; the port it listens on comes back through
			// port.
			var server = TestServer.Start ("alice:secret bob:pw", out port);
			try {
				var platform = new TestPlatform ();
				Urls.ApiUrl = Urls.ImgUrl = "http://127.0.0.1:" + port;
				var model = platform.NewModel ();
				model.setTermsConditionCheck (false);
				AsthmaApp app = null;
				Host.RunOnMainThread (() => { app = MakeApp (model, platform); app.RefreshMenu (); });
				var sync = app.getSynchroniser ();
				// The token is handed over before any login, so each later login must register it
				// for that user.
				await sync.set_token (new Miberio.Droid.FCMToken (AsthmaApp.AppName, "1.0", "fcm-1"));   // as MainActivity hands on Firebase's token

				Assert.True (await model.Login ("alice", "secret", (a, b, c) => { }));
				await sync.SpecialPass (true);
				// The logout goes through the LOGOUT route, as the app's menu would.
				Host.RunOnMainThread (() => app.MakePage (Routes.LOGOUT, null));
				Assert.True (await model.Login ("bob", "pw", (a, b, c) => { }));
				await sync.SpecialPass (true);
				// Stops the model's sequencer before the server is killed.
				model.DisableSequencer ();   // its synchroniser outlives the test: no later kick syncs it with another test's server
			} finally {
				// The server is killed before its output is read, so ReadToEnd sees the whole log.
				server.Kill ();
			}
			// Keeps the first word, the HTTP method, of each logged request for this token. PUT,
			// DELETE, PUT is the token registered for alice, removed at logout, then registered
			// for bob.
			var fcm = server.StandardOutput.ReadToEnd ().Split ('\n').Where (l => l.Contains ("/fcm/fcm-1/")).Select (l => l.Split (' ') [0]);
			Assert.Equal (new [] { "PUT", "DELETE", "PUT" }, fcm);
		}

		[Fact]
		public void TheResyncButtonShowsItsLabelAgainWhenTheResyncFails ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				MakeApp (ModelWithSubscription (platform, false, null), platform);
				var page = new Subscribe ();
				var resync = DaldebexTests.Descendants (page).OfType<NeutralToggleButton> ().Single ();

				((Xamarin.Forms.IButtonController)resync).SendClicked ();
				page.SubscriptionItemUpdate (new HashSet<string> { Subscription.SubscriptionMessages.ResyncFailed });

				// After the failure the button shows its label again.
				Assert.Equal ("Resync with app store", resync.Text);
			});
		}

		[Fact]
		public void ABatchWithTrackedDosesOpensWhenItsPrescriptionHasNoSchedule ()
		{
			// The prescription has no schedule record: only a batch of 200 doses and one recorded
			// dose.
			var platform = new TestPlatform ();
			var model = ModelWithSubscription (platform, true, null);
			var prescription = Guid.NewGuid ();
			var batch = Guid.NewGuid ();
			var now = DateTime.UtcNow;
			model.SetData (SourceName.Application, prescription, now, now, null, new Dictionary<string, object> {
				{ TrackerName.PRESCRIPTION, new PrescriptionObject { type = MedicationTypes.RELIEVER, name = "Ventolin" } }
			});
			model.SetData (SourceName.Application, batch, now, now, null, new Dictionary<string, object> {
				{ TrackerName.PRESCRIPTION_BATCH, new PrescriptionBatchObject { total_doses = 200 } }
			}, relatedguid: prescription.ToString ());
			model.SetData (SourceName.Application, Guid.NewGuid (), now, now, null, new Dictionary<string, object> {
				{ TrackerName.PRESCRIPTION_DOSE, new PrescriptionDoseObject () }
			}, relatedguid: batch.ToString ());
			AsthmaApp app = null;
			try {
				// The apps live on the main thread, where their updaters post their work.
				Host.RunOnMainThread (() => {
					app = MakeApp (model, platform);
					var manager = new PrescriptionManager ();
					var reliever = manager.Prescriptions [0];
					var detail = new MedicationBatchDetail (() => { }, () => { }, manager, reliever, manager.Batches (reliever) [0]);

					// One dose taken from 200 shows as 199/200.
					Assert.Contains ("199/200", DaldebexTests.Descendants (detail).OfType<Xamarin.Forms.Label> ().Select (l => l.Text));
				});
			} finally {
				// app is still null if MakeApp threw, hence the null check.
				Host.RunOnMainThread (() => app?.Shutdown ());
			}
		}

		[Fact]
		public void TheFvcTileShowsAReadingSavedWhileItIsShown ()
		{
			AsthmaApp app = null;
			DataModel model = null;
			Miberio.Widgets.FVC tile = null;
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				model = ModelWithSubscription (platform, true, null);
				app = MakeApp (model, platform);
				tile = new Miberio.Widgets.FVC (new WidgetServices ());
			});
			try {
				// The tile first shows no reading; WaitFor polls with a limit of 10.
				User.WaitFor (() => tile.AccessibilityLabel == "FVC not recorded", 10);
				// The reading is saved off the main thread while the tile is shown, and the tile's
				// label must change.
				model.SetData ("app", Guid.NewGuid (), DateTime.Now, DateTime.Now, null, new Dictionary<string, object> { { "FVC", 3.2 } });
				User.WaitFor (() => tile.AccessibilityLabel != "FVC not recorded", 10);
			} finally {
				// CloseDown and Shutdown run on the main thread, where the tile and app live.
				Host.RunOnMainThread (() => { tile.CloseDown (); app.Shutdown (); });
			}
		}

		[Fact]
		public void TheOver12SurveyScoreIsTheSumOfTheFiveAnswers ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				var model = ModelWithSubscription (platform, true, null);
				MakeApp (model, platform);

				var survey = new Plus12SurveyPage ();
				survey.q1_answer = 1;
				survey.q2_answer = 2;
				survey.q3_answer = 3;
				survey.q4_answer = 4;
				// Answers 1, 2, 3, 4 and 0 add up to 10.
				survey.q5_answer = 0;
				survey.CompleteSurvey ();

				// The cutoff is tomorrow, so the survey saved just now is included.
				var saved = model.GetLatestJsonItemForType ("Asthma-Over12-Survey", DateTime.Now.AddDays (1));
				Assert.Equal (10, (int)JObject.Parse (saved.Value) ["score"]);
			});
		}

		[Fact]
		public void AMonthlyScheduledActionCanBeAddedOnlyOnceFirstOrLastIsPicked ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				var app = MakeApp (ModelWithSubscription (platform, false, null), platform);
				try {
					var setup = new CarePlanScheduleSetup (new CarePlanPage (), null);
					var pickers = DaldebexTests.Descendants (setup).OfType<Xamarin.Forms.Picker> ().ToList ();
					Func<string, Xamarin.Forms.Picker> picker = title => pickers.Single (p => p.Title == title);
					var save = DaldebexTests.Descendants (setup).OfType<ConfirmationButton> ().Single ();

					picker ("Select action type").SelectedIndex = 0;   // Take a measurement
					picker ("Select data type").SelectedIndex = picker ("Select data type").Items.IndexOf (MetaData.WEIGHT.Label);   // weekly on Saturday
					picker ("Select date range").SelectedIndex = 2;   // Monthly
					// Monthly with no first or last picked leaves save disabled.
					Assert.False (save.IsEnabled);
					picker ("Select date range").SelectedIndex = 0;   // Daily
					// A daily range needs no day choice, so save turns on.
					Assert.True (save.IsEnabled);
					picker ("Select date range").SelectedIndex = 2;
					picker ("Select first / last").SelectedIndex = 0;   // First
					// Going back to Monthly and picking First enables save again.
					Assert.True (save.IsEnabled);
				} finally {
					app.Shutdown ();
				}
			});
		}

		[Fact]
		public void TheDiaryResultsShowADiaryCompletedWhileTheyAreOpen ()
		{
			var platform = new TestPlatform ();
			var model = ModelWithSubscription (platform, false, null);
			AsthmaApp app = null;
			QuickSurveyResultsPage page = null;
			Xamarin.Forms.VisualElement not_completed = null;
			try {
				Host.RunOnMainThread (() => {
					app = MakeApp (model, platform);
					page = new QuickSurveyResultsPage ();
					// The label's parent is the element whose visibility the test watches.
					not_completed = (Xamarin.Forms.VisualElement)DaldebexTests.Descendants (page).OfType<Xamarin.Forms.Label> ()
						.Single (l => l.Text == "Daily Survey has not been completed on the selected date").Parent;
				});
				User.WaitFor (() => not_completed.IsVisible, 10);

				// What the diary's result screen stores when the user finishes it.
				var now = DateTime.Now;
				// Saved off the main thread while the page is open; the page must hide its
				// not-completed notice.
				model.SetData ("app", Guid.NewGuid (), now, now, null, new Dictionary<string, object> {
					{ "Asthma-Quick-Survey", new Dictionary<string, bool> { { "daily_survey_completed", true } } }
				});

				User.WaitFor (() => !not_completed.IsVisible, 10);
			} finally {
				Host.RunOnMainThread (() => {
					// RemoveAction runs before Shutdown, and both are skipped if the page or app
					// was never built.
					page?.RemoveAction ();
					app?.Shutdown ();
				});
			}
		}
	}
}
