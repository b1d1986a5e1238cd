/*
 * Tests the Android layer of the apps. One test drives the Bug Report menu entry through the
 * launched app and checks the mail intent it hands to another app. Two tests feed the billing
 * receiver a successful purchase result with a bad or absent signature. The first test shares
 * static state with the rest of the run, namely the Urls fields and a MessagingCenter alert
 * subscription, so it restores what it set.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.StandIn;
using Miberio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Miberio.Tests
{
	public class AndroidTests
	{
		/// <summary>
		/// Builds a purchase result with RESPONSE_CODE 0 and fixed purchase data; the signature
		/// extra is added only when signature is non-null, so the two purchase tests differ in that
		/// extra alone.
		/// </summary>
		static Intent PurchaseResult (string signature)
		{
			var data = new Intent ();
			data.PutExtra ("RESPONSE_CODE", 0);
			data.PutExtra ("INAPP_PURCHASE_DATA", "{\"orderId\":\"GPA.1\",\"productId\":\"sub1\",\"purchaseToken\":\"tok\",\"developerPayload\":\"p\"}");
			if (signature != null)
				data.PutExtra ("INAPP_DATA_SIGNATURE", signature);
			return data;
		}

		[Fact]
		public void BugReportComposesAMailWithTheLogsAttached ()
		{
			// Points every URL at a loopback address, so the launched app's requests stay on this
			// machine.
			Urls.ApiUrl = Urls.ImgUrl = Urls.WebUrl = Urls.TermsUrl = "http://127.0.0.1:9";
			Host.Launch (typeof (Daldebex.Droid.SplashScreen));
			// The user taps Bug Report in the menu and answers OK.
			MessagingCenter.Subscribe<Page, AlertArguments> (this, Page.AlertSignalName, (page, alert) => alert.SetResult (true));
			try {
				Host.RunOnMainThread (() => {
					var menu = ((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Master;
					// Single throws unless exactly one menu entry carries a "Bug Report" label
					// among its descendants.
					var entry = DaldebexTests.Descendants (menu).OfType<Miberio.Menu.MenuItemBase> ().Single (e => DaldebexTests.Descendants (e).OfType<Label> ().Any (l => l.Text == "Bug Report"));
					entry.GestureRecognizers.OfType<TapGestureRecognizer> ().Single ().SendTapped (entry);
				});
				// Lets the work posted by the tap finish before the intents sent to other apps are
				// read.
				Host.WaitForIdle ();
			} finally {
				// The subscription is dropped even on failure, so later tests' alerts are not
				// answered OK.
				MessagingCenter.Unsubscribe<Page, AlertArguments> (this, Page.AlertSignalName);
				LaunchTests.Close ();
			}

			// The mail is the last intent sent to another app.
			var mail = Host.OtherAppIntents.Last ();
			Assert.Equal (Intent.ActionSendMultiple, mail.Action);
			Assert.Equal (Daldebex.A4App.AppName + " App Bug Report", mail.GetStringExtra (Intent.ExtraSubject));
			Assert.Contains ("Permission to Access Data: No", mail.GetStringExtra (Intent.ExtraText));
			Assert.Contains (mail.GetParcelableArrayListExtra (Intent.ExtraStream), uri => uri.ToString ().EndsWith (".txt"));
		}

		[Fact]
		public void PurchaseWithoutSignatureIsNotAccepted ()
		{
			var receiver = new BillingReceiverTask (new Asthma.Droid.MainActivity ());
			receiver.IntentReceived (Result.Ok, PurchaseResult (null));
			// A task that never completes means the purchase was not accepted.
			Assert.False (receiver.Task.IsCompleted);
		}

		[Fact]
		public void PurchaseWhoseSignatureDoesNotVerifyIsNotAccepted ()
		{
			var receiver = new BillingReceiverTask (new Asthma.Droid.MainActivity ());
			receiver.IntentReceived (Result.Ok, PurchaseResult ("c2lnbmF0dXJl"));
			Assert.False (receiver.Task.IsCompleted);
		}
	}
}
