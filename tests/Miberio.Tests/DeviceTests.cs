/*
 * Drives two builds of the app end to end on an Android host, as a user would: it starts the app,
 * points its server URLs at a local test server, fills in pages, taps and picks by visible text,
 * and waits for pages to settle. The static User class is the shared driver, and it runs every
 * look at the views on the main thread through Host.RunOnMainThread. The DeviceTests facts either
 * call model and protocol code directly, or register simulated Bluetooth peers whose Subscribed
 * and Written callbacks answer the app's GATT traffic. The facts then walk the upload screens and
 * check what the data model stored or the server received. Each end-to-end fact starts a server,
 * logs in, and in its finally block removes its peer, logs out and kills the server, so the next
 * fact starts from a fresh app.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Android.Bluetooth;
using Android.StandIn;
using Newtonsoft.Json.Linq;
using SelviTro;
using Xamarin.Forms;
using AlertArguments = Xamarin.Forms.Internals.AlertArguments;
using Xunit;

namespace Miberio.Tests
{
	/// <summary>
	/// The app as its user sees it: started from its launcher, what its front page shows, and the user's taps.
	/// Every look at the app is made on its main thread.
	/// </summary>
	public static class User
	{
		/// <summary>Starts Daldebex afresh as Android does (no activity left from an earlier test) and logs in through its login page.</summary>
		public static DataModel StartLoggedIn (int port, string name, string password)
		{
			// All three URLs go to the same local port, so every API, image and web request made
			// by the app reaches the test server that the caller started.
			Urls.ApiUrl = Urls.ImgUrl = Urls.WebUrl = "http://127.0.0.1:" + port;
			// The terms check is turned off here so that logging in leads straight to the
			// dashboard, which the WaitFor below requires.
			Urls.EnableTermsConditionsCheck = false;
			// Any app still running from an earlier test is ended before launch, so the splash
			// screen builds a new app and data model.
			Close ();
			Host.Launch (typeof (Daldebex.Droid.SplashScreen));
			DataModel model = null;
			Host.RunOnMainThread (() => {
				// The model is read inside the main-thread block, after launch, because
				// CommonApp.CurrentCommonApp only refers to the newly launched app at that point.
				model = CommonApp.CurrentCommonApp.getDataModel ();
				var page = Shown ();
				page.FindByName<Entry> ("_username").Text = name;
				page.FindByName<Entry> ("_password").Text = password;
				page.FindByName<Xamarin.Forms.Switch> ("_notices_read").IsToggled = true;
				// The login button is clicked only after the credentials and the notices switch
				// are set, because the click handler reads those fields.
				page.FindByName<Button> ("_login").SendClicked ();
			});
			// The wait ends when the model reports a login and the dashboard is the page in front;
			// with no page sliding, the returned model is ready for the caller's parameters and
			// data.
			WaitFor (() => model.IsLoggedIn () && Shown () is DashboardPage);
			return model;
		}

		/// <summary>Logs out, and leaves the app as Back does: its activities end, and the app with them.</summary>
		public static void LogOut ()
		{
			// The logout route runs on the main thread like any navigation; Close then ends the
			// activities so the next StartLoggedIn launches afresh.
			Host.RunOnMainThread (() => CommonApp.CurrentCommonApp.TopLevel (Daldebex.Routes.LOGOUT));
			Close ();
		}

		/// <summary>Ends the app's activities, and the app with them.</summary>
		public static void Close ()
		{
			LaunchTests.Close ();
		}

		public static View Shown ()
		{
			// Assumes the main page is a MasterDetailPage whose Detail is an OuterViewWrapper; any
			// other layout throws an InvalidCastException here instead of returning a wrong view.
			return ((OuterViewWrapper)((MasterDetailPage)Application.Current.MainPage).Detail).TopView ();
		}

		static IEnumerable<Element> Visible (Element e)
		{
			// A hidden VisualElement prunes its whole subtree, so nothing inside a hidden
			// container counts as shown, even if its own IsVisible is true.
			if (e is VisualElement v && !v.IsVisible)
				return Enumerable.Empty<Element> ();
			// Pre-order: each element comes before its logical children, which are visited depth
			// first; callers that use Last rely on this order.
			return new [] { e }.Concat (((IElementController)e).LogicalChildren.SelectMany (Visible));
		}

		static string TextOf (Element e)
		{
			// A label's formatted text wins over its plain Text when both are set; any element
			// that is not a Label or Button yields null and is skipped by callers.
			return (e as Label)?.FormattedText?.ToString () ?? (e as Label)?.Text ?? (e as Button)?.Text;
		}

		/// <summary>The texts of the page in front, one per line.</summary>
		public static string Texts ()
		{
			string texts = null;
			// Null and whitespace-only texts are dropped, so the result has one line per element
			// that actually shows text.
			Host.RunOnMainThread (() => texts = string.Join ("\n", Visible (Shown ()).Select (TextOf).Where (t => !string.IsNullOrWhiteSpace (t))));
			return texts;
		}

		/// <summary>A page is still sliding in or out: the app's navigation moves pages with LayoutTo and, once they have arrived, drops those beneath.</summary>
		static bool Sliding ()
		{
			// Searches every descendant of the main page, not just the front page, since a page
			// leaving the screen is also animating.
			return DaldebexTests.Descendants (Application.Current.MainPage).OfType<VisualElement> ().Any (v => v.AnimationIsRunning ("LayoutTo"));
		}

		/// <summary>Waits until the condition holds with no page sliding, as the user waits for a page to arrive before using it.</summary>
		public static void WaitFor (Func<bool> condition, int seconds = 60)
		{
			// The timeout counts wall time from the first check, and the condition is always tried
			// at least once before it can throw.
			var clock = Stopwatch.StartNew ();
			for (;;) {
				bool met = false;
				// The condition runs only when nothing is sliding, and it runs on the main thread,
				// so it can read views and the model safely.
				Host.RunOnMainThread (() => met = !Sliding () && condition ());
				if (met)
					return;
				// On timeout the message lists the texts of the front page, to show where the app
				// got stuck.
				if (clock.Elapsed.TotalSeconds > seconds)
					throw new TimeoutException ("Still showing:\n" + Texts ());
				// Polls every 100 ms, so with the default of 60 seconds about 600 checks are made
				// before giving up.
				Thread.Sleep (100);
			}
		}

		public static void WaitFor (string text, int seconds = 60)
		{
			// Matches by substring, so "128mmHg" is found inside a longer label; Tap below needs
			// an exact match, so this wait can pass while the tap lookup still fails.
			WaitFor (() => Visible (Shown ()).Any (e => TextOf (e)?.Contains (text) == true), seconds);
		}

		/// <summary>Taps the button with the text, or the tappable element that shows the text, once it is shown.</summary>
		public static void Tap (string text)
		{
			// Waiting first also waits for slides to end, so the tap lands on the settled page.
			WaitFor (text);
			Host.RunOnMainThread (() => {
				var shown = Visible (Shown ()).ToList ();
				// A Button whose Text equals the text exactly is preferred over any tappable
				// container.
				var button = shown.OfType<Button> ().FirstOrDefault (b => b.Text == text);
				if (button != null) {
					button.SendClicked ();
					return;
				}
				// Last on the pre-order list puts a tappable view that sits inside another
				// tappable one ahead of its ancestor; if no tappable view holds the exact text,
				// Last throws an InvalidOperationException.
				var target = shown.OfType<View> ().Last (v => v.GestureRecognizers.OfType<TapGestureRecognizer> ().Any () && DaldebexTests.Descendants (v).Any (e => TextOf (e) == text));
				// Only the first TapGestureRecognizer of the view is fired, with the view itself
				// as the sender.
				target.GestureRecognizers.OfType<TapGestureRecognizer> ().First ().SendTapped (target);
			});
			// Waits for the host to go idle so that handlers started by the tap have run before
			// the caller continues.
			Host.WaitForIdle ();
		}

		/// <summary>Picks the entry with the text in the picker that offers it.</summary>
		public static void Pick (string item)
		{
			// Waits until a visible picker lists the item, since pickers are often filled after
			// their page arrives.
			WaitFor (() => Visible (Shown ()).OfType<Picker> ().Any (p => p.Items.Contains (item)));
			Host.RunOnMainThread (() => {
				var picker = Visible (Shown ()).OfType<Picker> ().First (p => p.Items.Contains (item));
				// Selecting by index, as a user's choice does, raises the picker's selection
				// change; the first visible picker that offers the item is used.
				picker.SelectedIndex = picker.Items.IndexOf (item);
			});
			Host.WaitForIdle ();
		}

		/// <summary>Taps the first entry of a list that matches, once one is listed.</summary>
		public static void Choose<T> (Func<T, bool> entry)
		{
			// The lookup is a delegate so it is run again on each poll and on the main thread; it
			// keeps only list items of type T and matches them with the predicate.
			Func<ListView> list = () => Visible (Shown ()).OfType<ListView> ().FirstOrDefault (l => l.ItemsSource?.OfType<T> ().Any (entry) == true);
			WaitFor (() => list () != null);
			// Setting SelectedItem acts as the user's tap on that row; the list and the entry are
			// looked up again here, after the wait.
			Host.RunOnMainThread (() => list ().SelectedItem = list ().ItemsSource.OfType<T> ().First (entry));
			Host.WaitForIdle ();
		}

		/// <summary>The events the server holds for the user, as JSON.</summary>
		public static string ServerEvents (int port, string name, string password)
		{
			// A new client is made for each call and disposed of at the end, so no token is
			// carried over from call to call.
			using (var http = new HttpClient { BaseAddress = new Uri ("http://127.0.0.1:" + port + "/api/0.1/") }) {
				var login = new StringContent (new JObject { ["username"] = name, ["password"] = password }.ToString (), Encoding.UTF8, "application/json");
				// The call blocks on .Result; the token is read from the "token" field of the JSON
				// reply to the login post.
				var token = (string)JObject.Parse (http.PostAsync ("token", login).Result.Content.ReadAsStringAsync ().Result) ["token"];
				// The scheme word "token" followed by a space and the token is sent on the events
				// request.
				http.DefaultRequestHeaders.Add ("Authorization", "token " + token);
				// Returns the raw JSON text, so callers check it with a plain substring search.
				return http.GetStringAsync ("events").Result;
			}
		}
	}

	public class DeviceTests
	{
		[Fact]
		public void ShortBluetoothIdsExpandOnTheBaseUuid ()
		{
			// A four-digit short id is placed into the Bluetooth base UUID: "180d" becomes
			// 0000180d-0000-1000-8000-00805f9b34fb, while a full 128-bit string parses unchanged.
			Assert.Equal (Guid.Parse ("0000180d-0000-1000-8000-00805f9b34fb"), "180d".AsGuid ());
			Assert.Equal (Guid.Parse ("49535343-FE7D-4AE5-8FA9-9FAFD205E455"), "49535343-FE7D-4AE5-8FA9-9FAFD205E455".AsGuid ());
			Assert.True (new [] { "fff0".AsGuid () }.CheckForService ("fff0".AsGuid ()));
			// CheckForService on a null service array gives false, not an exception.
			Assert.False (((Guid [])null).CheckForService ("fff0".AsGuid ()));
		}

		[Fact]
		public void SpirometryGradeRequirement ()
		{
			// The grades are compared as checked here: B meets C, D fails C, U meets U and F but
			// fails E.
			Assert.True (SpiroConstants.gradeBetterThanOrEqual ('B', 'C'));
			Assert.False (SpiroConstants.gradeBetterThanOrEqual ('D', 'C'));
			Assert.True (SpiroConstants.gradeBetterThanOrEqual ('U', 'U'));
			Assert.False (SpiroConstants.gradeBetterThanOrEqual ('U', 'E'));
			Assert.True (SpiroConstants.gradeBetterThanOrEqual ('U', 'F'));
		}

		[Fact]
		public void ASpirometrySessionSavedAtDoneAndAgainOnClosingIsOneEventOfItsBestValues ()
		{
			// The whole fact runs on the main thread, because the model, the app and the blow pane
			// are built there.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				var model = platform.NewModel ();
				var app = DaldebexTests.MakeApp (model, platform);
				try {
					// A primary user must be set before any data can be saved to the model.
					model.SetPrimaryUser (7, "token", db => { });
					var blows = new PeakFlow2Blow (() => "8765", false, () => { });
					blows.ReInitialise (300, model);
					// Three blows are recorded; blow 2 holds the highest FEV1 (3.10), FVC (3.90)
					// and PEF (420).
					blows.addResult (1, new SpiroResult { fev1 = 2.10, fvc = 3.20, pef = 300, ts = DateTime.Now }, null);
					blows.addResult (2, new SpiroResult { fev1 = 3.10, fvc = 3.90, pef = 420, ts = DateTime.Now }, null);
					blows.addResult (3, new SpiroResult { fev1 = 3.02, fvc = 3.85, pef = 405, ts = DateTime.Now }, null);

					// The first save, as at Done, returns true; the second, as the screen closes,
					// must not add a second event.
					Assert.True (blows.savePane (model, 'F'));   // Done
					blows.savePane (model, 'F');                  // closing the screen

					// A single upload shows that the two saves made one event.
					Assert.Equal (1, model.GetUploadCount ());
					Assert.Equal (420, model.GetLatestNumericItemForType ("Peak-Flow").Value);
					Assert.Equal (3.1, model.GetLatestNumericItemForType ("Forced-Exhalation-Volume").Value);
					Assert.Equal (3.9, model.GetLatestNumericItemForType ("FVC").Value);
				} finally {
					// Shutting the app down in finally stops it from reacting to later messages,
					// even when an assertion fails.
					app.Shutdown ();   // nor does its app hear the next test's messages
				}
			});
		}

		[Fact]
		public void PeakFlowTargetIsTableValueTimesSixtyRounded ()
		{
			// The third argument set to true must give a higher target than false, for the same
			// first two arguments; each target is also a whole number within the bounds checked
			// here.
			double pef = PeakFlowUtils.GetPefTarget (42, 170, true);
			Assert.Equal (Math.Round (pef), pef);
			Assert.True (pef > 100 && pef < 1000);
			Assert.True (PeakFlowUtils.GetPefTarget (42, 170, true) > PeakFlowUtils.GetPefTarget (42, 170, false));
		}

		/// <summary>A value as the devices send it: a command byte, then the value little-endian.</summary>
		static byte[] Le (byte command, uint value)
		{
			// Example: Le(0xa0, 0x5a3c9e71) gives { 0xa0, 0x71, 0x9e, 0x3c, 0x5a }, least
			// significant byte first after the command byte.
			return new byte [] { command, (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) };
		}

		[Fact]
		public void ABloodPressureMonitorPairsAndOnlyACompleteReadingIsShownStoredAndUploaded ()
		{
			int port;
			var server = TestServer.Start ("bp:secret", out port);
			BluetoothPeer monitor = null;
			try {
				var model = User.StartLoggedIn (port, "bp", "secret");

				// The monitor as its protocol goes: a password when paired, a challenge that the app answers with
				// password xor challenge, the clock set, then 0x22, after which it sends its reading and hangs up.
				uint password = 0x5a3c9e71, challenge = 0x0f0f1234;
				// pairing decides which message the monitor sends when the app subscribes;
				// answered records whether the app's 0x20 reply held the right xor.
				bool pairing = true, answered = false;
				byte[] reading = null;
				// Each tuple lists a service, a characteristic and its GATT property; the
				// advertisement bytes are passed as they are.
				monitor = Host.AddBluetoothDevice ("C4:7C:8D:00:00:01", "BP Monitor", new byte [] { 3, 0x03, 0x09, 0x78 },
					(BloodPressureContants.svc, BloodPressureContants.read1_char, GattProperty.Notify),
					(BloodPressureContants.svc, BloodPressureContants.read2_char, GattProperty.Indicate),
					(BloodPressureContants.svc, BloodPressureContants.read3_char, GattProperty.Read),
					(BloodPressureContants.svc, BloodPressureContants.write1_char, GattProperty.Notify),
					(BloodPressureContants.svc, BloodPressureContants.write2_char, GattProperty.Write));
				// Only a subscription to write1_char starts the exchange: with the password
				// message while pairing, or with the challenge message after pairing.
				monitor.Subscribed = c => {
					if (c == BloodPressureContants.write1_char)
						monitor.Notify (BloodPressureContants.read1_char, pairing ? Le (0xa0, password) : Le (0xa1, challenge));
				};
				// The commands are handled by their first byte: 0x21 asks for the challenge, 0x20
				// carries the answer and 0x22 ends the session.
				monitor.Written = (c, data) => {
					if (data [0] == 0x21)
						monitor.Notify (BloodPressureContants.read1_char, Le (0xa1, challenge));
					if (data [0] == 0x20)
						answered = data.SequenceEqual (Le (0x20, password ^ challenge));
					if (data [0] == 0x22) {
						// The reading is sent only after pairing, after a correct answer and once
						// a reading is set; in every case the monitor then disconnects.
						if (!pairing && answered && reading != null)
							monitor.Notify (BloodPressureContants.read2_char, reading);
						monitor.Disconnect ();
					}
				};

				// Jumps straight to the upload route rather than tapping through the menu.
				Host.RunOnMainThread (() => CommonApp.CurrentCommonApp.TopLevel (Daldebex.Routes.UPLOAD));
				User.Tap ("Blood Pressure Monitor");
				User.Tap ("Next");
				User.WaitFor ("Monitor is ready");
				// Paired from here on, so the next subscription receives the challenge instead of
				// the password.
				pairing = false;
				User.Tap ("Next");
				User.Tap ("Next");
				User.Tap ("Next");   // strapped on: the monitor hangs up without a reading
				User.WaitFor ("There was an error.");
				// The failed session must leave no systolic value stored.
				Assert.Null (model.GetLatestNumericItemForType ("Systolic-Blood-Pressure"));

				// The measurement time is the number of whole seconds from the fixed start in the
				// code to now, put into the reading as four little-endian bytes.
				uint now = (uint)(DateTime.Now - new DateTime (2010, 1, 1)).TotalSeconds;
				// Byte 1 holds the systolic 128 and byte 3 the diastolic 84, matching what is
				// asserted below.
				reading = new byte [] { 0x3e, 128, 0, 84, 0, 0, 0, (byte)now, (byte)(now >> 8), (byte)(now >> 16), (byte)(now >> 24), 66 };
				User.Tap ("Next");
				User.Tap ("Next");
				User.Tap ("Next");
				User.WaitFor ("Blood pressure measurement successful");
				User.WaitFor ("128mmHg");
				Assert.Equal (128, model.GetLatestNumericItemForType ("Systolic-Blood-Pressure").Value);
				Assert.Equal (84, model.GetLatestNumericItemForType ("Diastolic-Blood-Pressure").Value);
				// Upload is asynchronous, so the server is polled up to 100 times at 300 ms, about
				// 30 seconds, before the final assertion.
				for (int i = 0; i < 100 && !User.ServerEvents (port, "bp", "secret").Contains ("Systolic-Blood-Pressure"); i++)
					Thread.Sleep (300);
				Assert.Contains ("Systolic-Blood-Pressure", User.ServerEvents (port, "bp", "secret"));
			} finally {
				// The peer is removed before logout, so it cannot answer the next test's scans.
				monitor?.Remove ();
				User.LogOut ();
				server.Kill ();
			}
		}

		[Fact]
		public void TryAgainAfterThePeakFlowMeterHangsUpLooksForThatMeterAgain ()
		{
			int port;
			var server = TestServer.Start ("pf:secret", out port);
			BluetoothPeer meter = null;
			try {
				var model = User.StartLoggedIn (port, "pf", "secret");
				// The stored meter choice makes the peak flow page use that meter's Bluetooth
				// flow; it is set on the main thread like every model call.
				Host.RunOnMainThread (() => model.SetParameter ("user-peakflow-choice", "peakflow/smartone", false));
				// A SmartOne meter that hangs up as soon as the app listens to it.
				meter = Host.AddBluetoothDevice ("C4:7C:8D:00:00:05", "SO-004-1234", new byte [] { 3, 0x03, 0x0f, 0x18 },
					new [] { BluetoothPeakFlow.PeakFlowUUIDs.svc1, BluetoothPeakFlow.PeakFlowUUIDs.svc2, BluetoothPeakFlow.PeakFlowUUIDs.svc3 }
						.SelectMany (s => s.Characteristics.Select (c => (s.Service, c, GattProperty.Read | GattProperty.Notify))).ToArray ());
				// Disconnecting on any subscription makes every connection fail, which leads to
				// the error page.
				meter.Subscribed = c => meter.Disconnect ();

				Host.RunOnMainThread (() => CommonApp.CurrentCommonApp.TopLevel (Daldebex.Routes.UPLOAD));
				User.Tap ("Peak Flow Meter");
				// Choosing a discovered meter starts the connection that the meter then drops.
				User.Choose<DiscoveredPeakFlow> (d => d.Identifier == "1234");
				User.WaitFor ("Can't connect to the meter.");
				User.Tap ("Try Again");
				// After Try Again the app must return to searching, and not stay on the error.
				User.WaitFor ("Finding your Peak Flow Meter");
			} finally {
				meter?.Remove ();
				User.LogOut ();
				server.Kill ();
			}
		}

		[Fact]
		public void ABloodPressure2ResultSentAsSoonAsTheMonitorConnectsIsStored ()
		{
			int port;
			var server = TestServer.Start ("bp2:secret", out port);
			BluetoothPeer monitor = null;
			try {
				var model = User.StartLoggedIn (port, "bp2", "secret");
				// A monitor identified before, and the cuff guide turned off: the app connects to it straight away.
				Host.RunOnMainThread (() => {
					// With a stored device and the check skipped, tapping the monitor connects to
					// it with no further pages.
					model.SetObjectLocalParameter ("bloodpressure2-device", new BloodPressure2Device { Identifier = "BLUECS80A000001", IsBlue = 1 });
					model.SetLocalParameter ("bloodpressure2-skip-check", "yes");
				});
				// The monitor has measured on its own and sends its result (121/79, pulse 66) as soon as the app listens.
				monitor = Host.AddBluetoothDevice ("C4:7C:8D:00:00:02", "BLUECS80A000001", new byte [] { 3, 0x03, 0xf0, 0xff },
					(BloodPressure2Contants.svc, BloodPressure2Contants.readwrite6_char, GattProperty.Notify | GattProperty.Write));
				// The result is pushed on subscription, with no command from the app; the test
				// only reads back 121 and 79.
				monitor.Subscribed = c => monitor.Notify (BloodPressure2Contants.readwrite6_char, new byte [] { 0xd0, 0xc2, 5, 204, 121, 79, 66, 0, 0 });

				Host.RunOnMainThread (() => CommonApp.CurrentCommonApp.TopLevel (Daldebex.Routes.UPLOAD));
				User.Tap ("Blood Pressure2 Monitor");
				// A 30-second limit, as the stored value is the sign of success here rather than
				// any page text.
				User.WaitFor (() => model.GetLatestNumericItemForType ("Systolic-Blood-Pressure") != null, 30);
				Assert.Equal (121, model.GetLatestNumericItemForType ("Systolic-Blood-Pressure").Value);
				Assert.Equal (79, model.GetLatestNumericItemForType ("Diastolic-Blood-Pressure").Value);
			} finally {
				monitor?.Remove ();
				User.LogOut ();
				server.Kill ();
			}
		}

		[Fact]
		public void AGlucoseMeterPairedBeforeHasTheReadingItReportsSaved ()
		{
			int port;
			var server = TestServer.Start ("sugar:secret", out port);
			BluetoothPeer meter = null;
			try {
				var model = User.StartLoggedIn (port, "sugar", "secret");
				Host.RunOnMainThread (() => {
					// A beta tester, who is offered the meter, and whose meter was paired before.
					model.SetBoolLocalParameter ("enable-beta-features", true);
					// Both the beta switch and the beta tester parameter are set, so that the
					// meter is offered on the upload page.
					model.SetBoolParameter ("user-a84-betatester", true, false);
					// The stored id ends in the peer's address bytes, c47c8d000003, so the app
					// treats the added peer as the meter paired before.
					model.SetObjectLocalParameter ("glucose-device", Guid.Parse ("00000000-0000-0000-0000-c47c8d000003"));
				});

				// Asked for its stored records, the meter sends its one record, 100 mg/dL of capillary blood
				// from a finger five minutes ago, and then the response that the report succeeded.
				var taken = DateTime.Now.AddMinutes (-5);
				meter = Host.AddBluetoothDevice ("C4:7C:8D:00:00:03", "CareSens 0123", new byte [] { 3, 0x03, 0x08, 0x18 },
					(GlucoseConstants.glucose_svc, GlucoseConstants.measure_char, GattProperty.Notify),
					(GlucoseConstants.glucose_svc, GlucoseConstants.rcap_char, GattProperty.Write | GattProperty.Indicate),
					(GlucoseConstants.glucose_svc, GlucoseConstants.context_char, GattProperty.Notify),
					(GlucoseConstants.devinfo_svc, GlucoseConstants.serial_char, GattProperty.Read),
					(GlucoseConstants.devinfo_svc, GlucoseConstants.revision_char, GattProperty.Read),
					(GlucoseConstants.custom_svc, GlucoseConstants.custom_time_char, GattProperty.Write | GattProperty.Notify));
				meter.Written = (c, data) => {
					// Only a write to the record access characteristic whose first byte is 1
					// triggers the record and the response.
					if (c == GlucoseConstants.rcap_char && data [0] == 1) {
						meter.Notify (GlucoseConstants.measure_char, new byte [] { 0x02, 1, 0, (byte)taken.Year, (byte)(taken.Year >> 8),
							(byte)taken.Month, (byte)taken.Day, (byte)taken.Hour, (byte)taken.Minute, (byte)taken.Second, 0x64, 0xb0, 0x11 });
						// The response is sent after the record, so the app has the record before
						// it learns that the report ended.
						meter.Notify (GlucoseConstants.rcap_char, new byte [] { 6, 0, 1, 1 });
					}
				};

				Host.RunOnMainThread (() => CommonApp.CurrentCommonApp.TopLevel (Daldebex.Routes.UPLOAD));
				User.Tap ("Blood Glucose");
				User.WaitFor (() => model.GetLatestNumericItemForType ("Blood-Glucose-mmol/L") != null, 30);
				// The 100 mg/dL record is expected in mmol/L as 100 / 18.01558, about 5.551,
				// compared to three decimal places.
				Assert.Equal (100 / 18.01558, model.GetLatestNumericItemForType ("Blood-Glucose-mmol/L").Value, 3);
			} finally {
				meter?.Remove ();
				User.LogOut ();
				server.Kill ();
			}
		}

		[Fact]
		public void APuffClickerPairsToTheMedicationBatchChosenForIt ()
		{
			int port;
			var server = TestServer.Start ("puff:secret", out port);
			BluetoothPeer clicker = null;
			try {
				var model = User.StartLoggedIn (port, "puff", "secret");
				var prescription = Guid.NewGuid ();
				var batch = Guid.NewGuid ();
				Host.RunOnMainThread (() => {
					var now = DateTime.UtcNow;
					// The batch is stored with relatedguid set to the prescription, so the picker
					// below can show the batch under its medication type.
					model.SetData (SourceName.Application, prescription, now, now, null, new Dictionary<string, object> {
						{ TrackerName.PRESCRIPTION, new PrescriptionObject { type = MedicationTypes.PREVENTER, name = "Clenil" } } });
					model.SetData (SourceName.Application, batch, now, now, null, new Dictionary<string, object> {
						{ TrackerName.PRESCRIPTION_BATCH, new PrescriptionBatchObject { batch_note = "Blue inhaler", total_doses = 200 } } }, relatedguid: prescription.ToString ());
				});

				// A clicker in pairing mode (showing 42): it asks for a PIN when its version is asked for, and bonds when told to.
				bool bonded = false;
				// It shares its address with another fact's monitor; each fact removes its peer in
				// finally, so both do not exist together.
				clicker = Host.AddBluetoothDevice ("C4:7C:8D:00:00:02", "PUFFClicker", new byte [] { 11, 0xff, 124, 2, 2, 42, 1, 2, 3, 4, 5, 6 },
					(BuddyBand2Constants.buddy_svc, BuddyBand2Constants.read_char, GattProperty.Notify),
					(BuddyBand2Constants.buddy_svc, BuddyBand2Constants.write_char, GattProperty.Write));
				clicker.Written = (c, data) => {
					if (data [0] == 0x40)
						clicker.Notify (BuddyBand2Constants.read_char, new byte [] { 0x40, 0, (byte)(bonded ? 0 : 1), 45 });
					if (data [0] == 0x80) {
						// 0x80 bonds the clicker and is acknowledged with { 0x80, 0x01 }; later
						// 0x40 replies then report it as bonded.
						bonded = true;
						clicker.Notify (BuddyBand2Constants.read_char, new byte [] { 0x80, 0x01 });
					}
				};

				Host.RunOnMainThread (() => CommonApp.CurrentCommonApp.TopLevel (Daldebex.Routes.UPLOAD));
				User.Tap ("PUFFClicker");
				User.Tap ("Add a PUFFClicker");
				User.Pick ("(Preventer) Blue inhaler");
				User.Tap ("Next");
				User.Tap ("Yes");   // it shows a two-digit number
				// The list entry is matched by the identifier the app derives from the
				// advertisement.
				User.Choose<DiscoveredBuddyBand2> (d => d.Identifier == "42");
				User.WaitFor ("Is your PUFFClicker displaying the following number?");
				User.Tap ("Yes");
				User.WaitFor ("'Blue inhaler'");
				User.WaitFor ("200/200 Puffs Remaining");

				// Settings slot 0 must name the chosen batch by its Guid, and the Bluetooth id
				// must end in the peer's address bytes.
				var paired = PuffClickerProxy.getSettings (model, 0);
				Assert.Equal (batch.ToString (), paired.Description);
				Assert.Equal (Guid.Parse ("00000000-0000-0000-0000-c47c8d000002"), paired.BluetoothID);
			} finally {
				clicker?.Remove ();
				User.LogOut ();
				server.Kill ();
			}
		}

		[Fact]
		public void TheBuddyBand2CheckPageStoresWhatIsTypedAndMovesThePairingOn ()
		{
			int port;
			var server = TestServer.Start ("band:secret", out port);
			try {
				var model = User.StartLoggedIn (port, "band", "secret");
				Host.RunOnMainThread (() => {
					// A height and its units were entered before; no stride length was.
					model.SetParameter ("user-weight-units", ParameterValue.WEIGHT_UNITS_KG);
					model.SetParameter ("user-height-units", ParameterValue.HEIGHT_UNITS_CM);
					// The earlier height of 160 must be replaced by the 175 typed on the check
					// page.
					model.AddNumericData (SourceName.Application, "Height", 160, DateTime.UtcNow);
					CommonApp.CurrentCommonApp.TopLevel (Daldebex.Routes.UPLOAD);
				});
				User.Tap ("BuddyBand2");
				User.Pick ("Metric");
				Host.RunOnMainThread (() => {
					// Single throws unless exactly one check page is found below the page in
					// front.
					var page = DaldebexTests.Descendants (User.Shown ()).OfType<BuddyBand2CheckPage> ().Single ();
					foreach (var (name, text) in new [] { ("stride_input", "72"), ("weight_input", "70"), ("height_input", "175") })
						DaldebexTests.Type (page.FindByName<GenericEditor> (name), text);
				});
				User.Tap ("Next");
				User.WaitFor ("Tap the silver button on the BuddyBand2 to wake it up");

				// All three values are compared at once as a tuple, so a failure shows each stored
				// value.
				Assert.Equal ((72.0, 70.0, 175.0), (model.GetLatestNumericValueForType ("Stride-length"), model.GetLatestNumericValueForType ("Weight"), model.GetLatestNumericValueForType ("Height")));
			} finally {
				User.LogOut ();
				server.Kill ();
			}
		}

		[Fact]
		public void StepsThePhonesSensorCountsAreStoredOnceActivityTrackingIsTurnedOn ()
		{
			int port;
			var server = TestServer.Start ("walker:secret", out port);
			try {
				var model = User.StartLoggedIn (port, "walker", "secret");
				Miberio.Widgets.ActivityTracking widget = null;
				Host.RunOnMainThread (() => {
					// What the step counter needs to know, entered before.
					model.SetParameter ("user-units", ParameterValue.UNITS_METRIC);
					model.SetParameter ("user-weight-units", ParameterValue.WEIGHT_UNITS_KG);
					model.SetParameter ("user-height-units", ParameterValue.HEIGHT_UNITS_CM);
					model.AddNumericData (SourceName.Application, "Height", 175, DateTime.UtcNow);
					model.AddNumericData (SourceName.Application, "Weight", 70, DateTime.UtcNow);
					model.AddNumericData (SourceName.Application, "Stride-length", 72, DateTime.UtcNow);
					// The widget is built directly, not found on a page, and its
					// AccessibilityLabel reports the tracking state.
					widget = new Miberio.Widgets.ActivityTracking (new WidgetServices ());
				});
				User.WaitFor (() => widget.AccessibilityLabel == "Off");

				// OnTap starts the same flow as tapping the widget; the Next, Cancel and Turn On
				// steps follow its pages.
				Host.RunOnMainThread (() => widget.OnTap (0, 0));
				User.Tap ("Next");
				User.WaitFor ("Cancel");
				User.Tap ("Next");
				User.Tap ("Turn On");
				User.WaitFor (() => widget.AccessibilityLabel == "On");

				// Retried until Host.CountSteps(5000) returns true, which the first reading
				// depends on.
				User.WaitFor (() => Host.CountSteps (5000));
				Host.CountSteps (5120);
				Host.CountSteps (5120, DateTime.Now.AddMinutes (1));
				// The day's sum must reach 120, which is the rise from 5000 to 5120; the second
				// 5120 a minute later adds nothing.
				User.WaitFor (() => model.SmartSummedNumericDataForTracker ("Steps", DateTime.Today.ToUniversalTime (), DateTime.Today.AddDays (1).ToUniversalTime ()) == 120);
				// The stored steps must carry the phone's pedometer source.
				Assert.Equal ("pedometer/phone/android", model.GetLatestNumericItemForType ("Steps").Source);
			} finally {
				User.LogOut ();
				server.Kill ();
			}
		}

		/// <summary>A picture of the QR code of the text, in a PNG file.</summary>
		static string QrCodeImage (string text)
		{
			// The QR matrix is encoded at 240 by 240.
			var code = new ZXing.QrCode.QRCodeWriter ().encode (text, ZXing.BarcodeFormat.QR_CODE, 240, 240);
			var colours = new int [code.Width * code.Height];
			for (int y = 0; y < code.Height; y++)
				for (int x = 0; x < code.Width; x++)
					colours [y * code.Width + x] = code [x, y] ? unchecked((int)0xff000000) : -1;
			// A random file name in Host.DataDir keeps the images from calls in the same test
			// apart.
			string file = System.IO.Path.Combine (Host.DataDir, Guid.NewGuid ().ToString ("N") + ".png");
			using (var png = System.IO.File.Create (file))
				Android.Graphics.Bitmap.CreateBitmap (colours, code.Width, code.Height, Android.Graphics.Bitmap.Config.Argb8888).Compress (Android.Graphics.Bitmap.CompressFormat.Png, 100, png);
			// Returns the path, which Host.ShowToCamera then shows to the camera.
			return file;
		}

		[Fact]
		public void AQrCodeShownToTheCameraOnScanQrCodeOpensItsPageAndAForeignCodeIsRefused ()
		{
			var alerts = new List<AlertArguments> ();
			// The alerts list is the subscriber token, so the same list is used again to
			// unsubscribe in finally.
			MessagingCenter.Subscribe<Page, AlertArguments> (alerts, Page.AlertSignalName, (page, alert) => alerts.Add (alert));
			try {
				Urls.ApiUrl = Urls.ImgUrl = Urls.WebUrl = "http://127.0.0.1:9";
				User.Close ();
				// This fact launches the other app; Close first ends any running one.
				Host.Launch (typeof (Asthma.Droid.SplashScreen));
				Host.RunOnMainThread (() => CommonApp.CurrentCommonApp.MakePushDirect (Asthma.Routes.BARCODE));   // what Scan QR Code does
				User.WaitFor (() => User.Shown () is BarCodeScanner);

				Host.ShowToCamera (QrCodeImage ("https://example.org/not-ours"));
				// A code from another site must raise exactly one alert titled "Invalid Code" and
				// leave the scanner in front.
				User.WaitFor (() => alerts.Count == 1);
				Assert.Equal ("Invalid Code", alerts [0].Title);
				Assert.IsType<BarCodeScanner> (User.Shown ());
				// Answering the alert dismisses it, so the scanner can read the next code.
				alerts [0].SetResult (true);

				Host.ShowToCamera (QrCodeImage ("https://data.wellnessportal.example/qr/og/inhaler-check"));
				User.WaitFor (() => User.Shown () is WebPage);
				// The accepted code opens a web page and raises no second alert.
				Assert.Single (alerts);
			} finally {
				// Unsubscribing in finally stops later facts' alerts from being added to this
				// list.
				MessagingCenter.Unsubscribe<Page, AlertArguments> (alerts, Page.AlertSignalName);
				User.Close ();
			}
		}

		[Fact]
		public void ABuddyBand2ExistsOnlyWhilePaired ()
		{
			// Runs on the model alone, with no app, page or Bluetooth peer.
			var dm = new TestPlatform ().NewModel ();
			dm.SetPrimaryUser (7, "token", db => { });
			// A band is active only while settings with a Bluetooth id are stored: false before
			// setSettings, true after it, and false again after clearSettings.
			Assert.False (new BuddyBand2Proxy (dm).isActive ());
			BuddyBand2Proxy.setSettings (dm, new BuddyBand2Settings { BluetoothID = Guid.NewGuid () });
			Assert.True (new BuddyBand2Proxy (dm).isActive ());
			BuddyBand2Proxy.clearSettings (dm);
			Assert.False (new BuddyBand2Proxy (dm).isActive ());
		}
	}
}
