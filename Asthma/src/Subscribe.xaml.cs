/*
 * Builds the subscription screen. It shows the store-specific explanation text and one status
 * panel chosen from the app's current subscription status, and wires collapsible sections,
 * purchase buttons, a store resync button and support links. Product ids in subscriptionItems are
 * sent to the store layer, and the returned prices are written back into the same entries.
 * DrawSubscription then copies them into the four price labels. SubscriptionItemUpdate is the
 * single callback for asynchronous store events. The constructor also calls it once with
 * "skuupdate" so that prices load on first display.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Miberio;
using static Miberio.Subscription;

namespace Asthma
{
	public partial class Subscribe : AbsoluteLayout, ISubscriptionItemUpdateSubscriber
	{
		/// <summary>
		/// Maps each product id to its display title, description and price. The price stays unset
		/// until a "skuupdate" event returns SKU data from the store layer.
		/// </summary>
		Dictionary<string,SubscriptionItem> subscriptionItems;
		public Subscribe ()
		{
			// The resource dictionary is assigned before InitializeComponent so that theme
			// resources exist when the XAML is loaded.
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();

			// set callback for incoming subscriptions.
			MessageCenterUtils.SubscribeToSubscriptionItemUpdateStatus (this);

			// Default explanation text for non-iOS platforms; the check below replaces it with the
			// iOS wording.
			_example_text.Text = "Asthma+me contains many features designed to help you manage your own asthma, or the asthma of someone you care for, such as a child. By subscribing to Asthma+me you can create as many accounts as you need so you may support all members of your family who have asthma from one app.\n\nThe full set of features unique to Asthma+me are described below.\n\nSubscription is handled by the App Store used on your device, such as Apple App Store or Google Play Store.\n\nA free trial is available and subscription will auto renew monthly or anually, depending on the subscription type you choose.\n\nIf you stop subscribing, then your data will be stored safely until you choose to resubscribe.\n\nYou can downgrade to the basic set of features in the Miberio⁴ app. Miberio⁴ will always be free and you will always be able to connect any devices you have purchased to it.";

			if (Device.RuntimePlatform == Device.iOS) {
				_example_text.Text = "Asthma+me contains many features designed to help you manage your own asthma, or the asthma of someone you care for, such as a child. By subscribing to Asthma+me you can create as many accounts as you need so you may support all members of your family who have asthma from one app.\n\nThe full set of features unique to Asthma+me are described below.\n\nSubscription is handled by the App Store. Payment will be charged to your iTunes account at confirmation of purchase.\n\nA free trial is available, you will be charged within 24 hours of your subscription renewal unless you choose to cancel. You must cancel at least 24 hours before the end of your subscription period or you may be charged again.\n\nIf you purchase a subscription during your free trial period then any unused portion of your free trial will be forfeited.\n\nYou can manage your subscription and auto-renewal settings through your iTunes Account Settings.\n\nIf you stop subscribing, then your data will be stored safely until you choose to resubscribe.\n\nYou can downgrade to the basic set of features in the Miberio⁴ app. Miberio⁴ will always be free and you will always be able to connect any devices you have purchased to it.";
			}

			/// HANDLERS
			// terms link
			_terms.OnClickEvent += (sender, e) => {
				// Opens the terms page outside the app through the platform's URI handler.
				Device.OpenUri(new Uri("http://www.miberio.example/support/terms/"));
			};
			/// HANDLERS
			// handler for recheck subscriptions button
			_subscription_recheck_btn.ToggledOn += (object sender, EventArgs e) => {
				// Only the "resyncfailed" branch of SubscriptionItemUpdate puts this text back and
				// switches the button off again.
				_subscription_recheck_btn.Text = "Contacting app store...";
				_subscription_recheck_btn.IsLatch = true;
				CommonApp.CurrentCommonApp.CheckNewerSubscription ();
			};

			// link expires date help to help for real
			_google_expiry_help.OnClickEvent += (object sender, EventArgs e) => {
				// Each tap flips the visibility of the Google expiry explanation, so the same link
				// both opens and closes it.
				_subscription_expired_google_info.IsVisible = !_subscription_expired_google_info.IsVisible;
			};

			// SET FIRST OPEN/CLOSED STATES BASED ON CURRENT SUBSCRIPTION STATUS
			// headers for tables of benefits, available subscriptions and faqs
			_faqs_collapsible.Text = "FAQs";
			_subscribing_benefits_collapsible.Text = "Benefits of Subscribing";
			_available_subscriptions_collapsible.Text = "Available Subscriptions";

			// These locals are captured by the click handlers below, so each section's open/closed
			// state persists between taps. Every table starts visible.
			bool changed_subscription_benefit = false;
			bool changed_subscriptions = false;
			bool changed_faqs = false;
			string symbol_to_use_for_subscription_benefit = "";
			string symbol_to_use_for_subscriptions = "";
			string symbol_to_use_for_faqs = "";
			bool is_benefit_table_visible = true;
			bool is_subscription_table_visible = true;
			bool is_faq_table_visible = true;

			// set open/closed states
			SubscriptionStatus status = AsthmaApp.CurrentApp.GetSubscriptionStatus ();
			// Exactly one status panel is made visible here; all the others keep whatever
			// visibility the XAML gives them.
			switch (status) {
			// None
			case SubscriptionStatus.None:
				_subscription_none.IsVisible = true;
				break;
			// Active
			case SubscriptionStatus.Active:
				_subscription_active.IsVisible = true;
				break;
			// Expiring
			case SubscriptionStatus.Expiring:
				_subscription_expiring.IsVisible = true;
				break;
			// Expired
			case SubscriptionStatus.Expired:
				string provider;
				DateTime expires;
				AsthmaApp.CurrentApp.GetLastSubscription(out provider, out expires);
				// Only an expired subscription from the provider "subscription/google" gets the
				// Google panel with the expiry date. A null or any other provider falls to the
				// generic expired panel.
				if(provider!=null && provider=="subscription/google")
				{
					_google_expiry_date.Text = "The last subscription expired at "+expires.ToString();
					_subscription_expired_google.IsVisible=true;
				}
				else
					_subscription_expired.IsVisible = true;
				break;
			// Unknown
			case SubscriptionStatus.Unknown:
			// Unknown and any status value not listed above both show the unknown panel.
			default:
				_subscription_unknown.IsVisible = true;
				break;
			}

			/// HANDLERS
			// clickable colllapsible frames for benefits table, available subscriptions table and faqs table
			_clickable_subscription_frame.OnClickEvent += (object sender, EventArgs e) => {
				// The first tap sets the flag true, hides the table and shows "+". The second tap
				// restores "-" and shows the table, and so on alternately.
				changed_subscription_benefit = !changed_subscription_benefit;
				is_benefit_table_visible = !is_benefit_table_visible;
				if (changed_subscription_benefit) {
					symbol_to_use_for_subscription_benefit = "+";
				}
				else if (!changed_subscription_benefit) {
					symbol_to_use_for_subscription_benefit = "-";
				}
				_expand_subscription_benefit.Text = symbol_to_use_for_subscription_benefit;
				_table_of_subscription_benefits.IsVisible = is_benefit_table_visible;
			};
			_clickable_subscriptions_frame.OnClickEvent += (object sender, EventArgs e) => {
				changed_subscriptions = !changed_subscriptions;
				is_subscription_table_visible = !is_subscription_table_visible;
				if (changed_subscriptions) {
					symbol_to_use_for_subscriptions = "+";
				}
				else if (!changed_subscriptions) {
					symbol_to_use_for_subscriptions = "-";
				}
				_expand_available_subscription.Text = symbol_to_use_for_subscriptions;
				_table_of_available_subscriptions.IsVisible = is_subscription_table_visible;
				// The subscription message is hidden and shown together with the
				// available-subscriptions table.
				_subscription_message.IsVisible = is_subscription_table_visible;
			};
			_clickable_faq_frame.OnClickEvent += (object sender, EventArgs e) => {
				changed_faqs = !changed_faqs;
				is_faq_table_visible = !is_faq_table_visible;
				if (changed_faqs) {
					symbol_to_use_for_faqs = "+";
				}
				else if (!changed_faqs) {
					symbol_to_use_for_faqs = "-";
				}
				_expand_faq.Text = symbol_to_use_for_faqs;
				_table_of_faqs.IsVisible = is_faq_table_visible;
			};

			// beginning of registrations for subscription clicks
			// 1 month subscription
			_1_month_button.Clicked += (sender, e) => {
				// Starts a store purchase for this product id, then briefly blocks the purchase
				// buttons so the request is not repeated.
				CommonApp.CurrentCommonApp.PurchaseProduct ("com.miberio.asthma_me.1monthsub");
				DisableAllButtons ();
			};
			//3 month subscription
			_3_months_button.Clicked += (sender, e) => {
				CommonApp.CurrentCommonApp.PurchaseProduct ("com.miberio.asthma_me.3monthsub");
				DisableAllButtons ();
			};
			//6 month subscription
			_6_months_button.Clicked += (sender, e) => {
				CommonApp.CurrentCommonApp.PurchaseProduct ("com.miberio.asthma_me.6monthsub");
				DisableAllButtons ();
			};
			//12 month subscription
			_12_months_button.Clicked += (sender, e) => {
				CommonApp.CurrentCommonApp.PurchaseProduct ("com.miberio.asthma_me.12monthsub");
				DisableAllButtons ();
			};
			// end of registrations for subscription clicks

			// registrations for our nice templated prices
			subscriptionItems = new Dictionary<string, SubscriptionItem>() {
				{"com.miberio.asthma_me.1monthsub", new SubscriptionItem { title = Vernacular.Catalog.GetString("1 Month"), description = Vernacular.Catalog.GetString("1 Month Subscription")} },
				{"com.miberio.asthma_me.3monthsub", new SubscriptionItem { title = Vernacular.Catalog.GetString("3 Months"), description = Vernacular.Catalog.GetString("3 Month Subscription")} },
				{"com.miberio.asthma_me.6monthsub", new SubscriptionItem { title = Vernacular.Catalog.GetString("6 Months"), description = Vernacular.Catalog.GetString("6 Month Subscription")} },
				{"com.miberio.asthma_me.12monthsub", new SubscriptionItem { title = Vernacular.Catalog.GetString("12 Months"), description = Vernacular.Catalog.GetString("12 Month Subscription")} },
			};

			// Support e-mail and phone taps are handed to the common app layer.
			_email.OnClickEvent += (sender, e) => {
				CommonApp.CurrentCommonApp.sendSupportContact ();
			};
			_tel.OnClickEvent += (sender, e) => {
				CommonApp.CurrentCommonApp.sendSupportTel();
			};

			// The info box stays hidden until a "purchasestart" or "purchasecb" event arrives.
			_infobox.IsVisible = false;
			// Runs the update callback once with "skuupdate" so prices are requested immediately.
			// This has to come after subscriptionItems is filled, because the callback reads its
			// keys.
			HashSet<string> initialEvents = new HashSet<string> ();
			initialEvents.Add ("skuupdate");
			SubscriptionItemUpdate (initialEvents);
		}

		/// <summary>
		/// Greys out all four purchase buttons. They come back after one second, or sooner if
		/// SubscriptionItemUpdate runs, since that method always ends by re-enabling them.
		/// </summary>
		void DisableAllButtons(){
			// ^ disable all buttons and re-enable them in SubscriptionItemUpdate() call
			_1_month_button.IsEnabled=false;
			_3_months_button.IsEnabled=false;
			_6_months_button.IsEnabled=false;
			_12_months_button.IsEnabled=false;
			// The continuation of Task.Delay does not run on the UI thread, so re-enabling the
			// buttons is posted back to the main thread.
			System.Threading.Tasks.Task.Delay(1000).ContinueWith(task => Device.BeginInvokeOnMainThread(() => {
				EnableAllButtons ();
			}));
		}

		void EnableAllButtons(){
			_1_month_button.IsEnabled=true;
			_3_months_button.IsEnabled=true;
			_6_months_button.IsEnabled=true;
			_12_months_button.IsEnabled=true;
		}


		/* callback on async operation completion, do stuff with returns here */
		public void SubscriptionItemUpdate(System.Collections.Generic.ISet<string> names)
		{
			// Sends all product ids to the store layer and copies the price of each returned entry
			// into the matching item. A null result leaves the prices and labels untouched and
			// skips redrawing.
			if (names.Contains("skuupdate")) {
				List<string> keys = new List<string> ();
				foreach (KeyValuePair<string,SubscriptionItem> kvp in subscriptionItems) {
					keys.Add (kvp.Key);
				}
				Dictionary<string,SubscriptionItem> details;
				details = CommonApp.CurrentCommonApp.GetProductSkuData (keys);
				if (details != null) {
					foreach (KeyValuePair<string,SubscriptionItem> kvp in details) {
						if (subscriptionItems [kvp.Key] != null) {
							subscriptionItems [kvp.Key].price = kvp.Value.price;
						}
					}
					DrawSubscription ();
				}
			}
			// Checks run in order, so if one update contains both "purchasestart" and
			// "purchaseend", the info box ends up hidden.
			if (names.Contains ("purchasestart") || names.Contains("purchasecb")) {
				_infobox.IsVisible = true;
			}
			if (names.Contains ("purchaseend")) {
				_infobox.IsVisible = false;
			}
			if (names.Contains ("resyncfailed")) {
                // The button is reset only if it is still on, so a failure reported while it is
                // off changes nothing.
                if (_subscription_recheck_btn.IsOn)
                {
                    _subscription_recheck_btn.Text = "Resync with app store";
                    _subscription_recheck_btn.IsOn = false;
                }
			}

			// Runs for every event set, including ones with no recognised name, which cuts short
			// the one-second lockout from DisableAllButtons.
			EnableAllButtons ();
		}

		/// <summary>
		/// Fills the labels by enumeration position rather than by key. The first entry fills the
		/// one-month labels, then three, six and twelve months. This matches the constructor's
		/// insertion order because entries are never removed.
		/// </summary>
		public void DrawSubscription ()
		{
			// oh god this is pretty ugly
			// not sure how to join my dearly beloved common app dict and the 12/6/3/1 month views in a nice way.
			int ii = 0;
			foreach (KeyValuePair<string,SubscriptionItem> kvp in subscriptionItems) {
				// Logs each title and price as it is drawn, including prices that are still unset.
				CommonApp.CurrentCommonApp.Log ("Adding subscription price "+kvp.Value.title+" "+kvp.Value.price);
				switch (ii) {
				case 3:
					_12_months_title.Text = kvp.Value.title;
					_12_months_price.Text = kvp.Value.price;
					break;

				case 2:
					_6_months_title.Text = kvp.Value.title;
					_6_months_price.Text = kvp.Value.price;
					break;

				case 1:
					_3_months_title.Text = kvp.Value.title;
					_3_months_price.Text = kvp.Value.price;
					break;

				case 0:
					_1_month_title.Text = kvp.Value.title;
					_1_month_price.Text = kvp.Value.price;
					break;
				}
				ii++;
			}
		}

		public string Title {
			get {
				// The localized page title; HelpAction also uses it in the help page heading.
				return Vernacular.Catalog.GetString ("Subscription");
			}
		}

		public System.Action HelpAction {
			get {
				return () => {
					// String.Format runs before the catalog lookup. With Title "Subscription", the
					// lookup key is "Subscription Help". The page is pushed with vertical
					// direction.
					CommonApp.CurrentCommonApp.PushDirect (WebFactory.MakeWebPage ("help/#/asthma/subscription", Vernacular.Catalog.GetString (String.Format ("{0} Help", Title))), Direction.vertical);
				};
			}
		}
	}
}
