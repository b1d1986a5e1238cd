/*
 * Web view element that takes JSON command messages from page script through InvokeAction and
 * turns them into app actions: logins, navigation, graph selection, badge clearing, sync kicks,
 * user removal, calls and mail. Each message is first parsed only for its msg name, then parsed
 * again into the shape that command needs. It also carries the hooks a hosting page uses: appear
 * and disappear actions, a custom handler for leftover messages, a back-button state that drives
 * MenuAction, and a help link.
 */
using SelviTro;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace Miberio
{
	public class Activ8WebView : View {
		/// <summary>
		/// Common envelope: every message carries a msg command name, and the full JSON is re-read
		/// into a specific type once the command is known.
		/// </summary>
		private class RawMessage {
			public string msg { get; set; }
		}

		private class UrlMessage {
			public string url { get; set; }
			public string mime_type { get; set; }
		}

		/// <summary>
		/// Values accepted for RouteMessage.nav_type; an empty nav_type is treated the same as TOP.
		/// </summary>
		private class RouteNavType {
			public static readonly string PUSH = "push";
			public static readonly string TOP = "top";
		}

		public class RouteMessage {
			public string route { get; set; }
			public string nav_type { get; set; }
		}

        private class RemoveCaree
        {
            public long user_id { get; set; }
        }

        private class TelephoneMessage
        {
            public string phoneNumber { get; set; }
        }

        private class EmailMessage
        {
            public string emailAddress { get; set; }
            public string emailSubject { get; set; }
            public string emailBody { get; set; }
        }

        private class AddGraph
        {
            public string tracker_name { get; set; }
        }

        /// <summary>
        /// Page address given at construction; it can only be read from outside.
        /// </summary>
        public string Uri { get; private set; }

        private string HelpUrl { get; set; }

		public event System.EventHandler OnInvalidate;

        /// <summary>
        /// Last back-navigation state reported through UpdateBackButton; it decides whether
        /// MenuAction returns a handler.
        /// </summary>
        private bool can_go_back_;

		/// <summary>
		/// Receives the command name and the full raw JSON string.
		/// </summary>
		public Func<string, string, bool> Callback { get; set; }

		private System.Action disappear_;
		private System.Action<double> appear_;
		private System.Action<string, string> custom_;

		/// <summary>
		/// appear and custom actions may be null and are checked before use; the disappear action
		/// is only handed out through DisappearAction.
		/// </summary>
		public Activ8WebView(string url, string help_url, System.Action disappear_action, System.Action<double> appear_action, System.Action<string, string> custom_action) : base() {
			Uri = url;
            HelpUrl = help_url;
			disappear_ = disappear_action;
			appear_ = appear_action;
			custom_ = custom_action;
		}

		/// <summary>
		/// Any exception, from malformed JSON, a null msg reaching Equals, or a failing app call,
		/// is swallowed, so a bad message does nothing further.
		/// </summary>
		public void InvokeAction(string data) {
			try {
				var msg = JsonConvert.DeserializeObject<RawMessage>(data);
				CommonApp.CurrentCommonApp.Log("Web Command: {0}", msg.msg);
				// A page's own handler sees each message first; true means it dealt with it.
				if (Callback != null && Callback(msg.msg, data))
					return;
				if (msg.msg.Equals("Login", StringComparison.InvariantCultureIgnoreCase)) {
					var login = JsonConvert.DeserializeObject<RawLogin>(data);
					// If already logged in as the same user, there is no new login. It only resets
					// the T&C check and refreshes the menu, which opens the menu's starting page
					// (for an unsubscribed user, the subscription page).
					if (CommonApp.CurrentCommonApp.getDataModel().IsLoggedIn()
						&& CommonApp.CurrentCommonApp.getDataModel().PrimaryUser.UserId == login.user_id) {
						CommonApp.CurrentCommonApp.getDataModel().resetTandCCheck();
                        CommonApp.CurrentCommonApp.RefreshMenu();
					} else {
						// The login task is not awaited, so this returns before the login
						// finishes.
						CommonApp.CurrentCommonApp.getDataModel().RawLogin(login, null).ContinueWith(t => {});
					}
					return;
				} else if (msg.msg.Equals("Route", StringComparison.InvariantCultureIgnoreCase)) {
					var route_info = JsonConvert.DeserializeObject<RouteMessage>(data);
					// Example: {"msg":"Route","route":"x"} with no nav_type goes top level after
					// GetLocalRouteOverride may swap the route; "push" or any other value pushes
					// the route right-to-left without that override.
					if (String.IsNullOrEmpty(route_info.nav_type) || route_info.nav_type == RouteNavType.TOP) {
						route_info.route = CommonApp.CurrentCommonApp.GetLocalRouteOverride(route_info.route);
						CommonApp.CurrentCommonApp.TopLevel(route_info.route);
					} else {
						CommonApp.CurrentCommonApp.MakePushDirect(route_info.route, Direction.RightToLeft);
					}
					return;
				} else if (msg.msg.Equals("AddGraph", StringComparison.InvariantCultureIgnoreCase)) {

                    // Reads the stored "graph-main" settings, adds the tracker as "@name" (tracker
                    // "steps" becomes "@steps") to Selected, and writes the settings back.
                    var factory = new Miberio.Graph.Factory();
                    var settings = factory.DataModel.GetObjectLocalParameter<GraphSettings>("graph-main", -1, null);
                    var graph = JsonConvert.DeserializeObject<AddGraph>(data);
                    var device_id = string.Format("@{0}", graph.tracker_name);

                    settings.Selected.Add(device_id);
                    factory.DataModel.SetObjectLocalParameter<GraphSettings>("graph-main", settings, -1, null);
                    return;
                 }
                else if (msg.msg.Equals("ClearMessageBadge", StringComparison.InvariantCultureIgnoreCase))
                {
                    CommonApp.CurrentCommonApp.ClearMessageBadge();
                    return;
                 } else if (msg.msg.Equals("CompletedChildRegister", StringComparison.InvariantCultureIgnoreCase)) {
					// The same sync kick, with only the fourth flag set, is used by
					// UpdateSettings, ChangeAvatar and CareeRemoved; here it runs before moving to
					// the caree choice page.
					CommonApp.CurrentCommonApp.getSynchroniser().kick(false, false, false, true, false);
					CommonApp.CurrentCommonApp.TopLevel("caree-choice");
					return;
				} else if (msg.msg.Equals("UpdateSettings", StringComparison.InvariantCultureIgnoreCase)) {
					CommonApp.CurrentCommonApp.getSynchroniser().kick(false, false, false, true, false);
					return;
				} else if (msg.msg.Equals("ChangeAvatar", StringComparison.InvariantCultureIgnoreCase)) {

                    var route_info = JsonConvert.DeserializeObject<RouteMessage>(data);
					CommonApp.CurrentCommonApp.TopLevel("childs-settings");
					CommonApp.CurrentCommonApp.getSynchroniser().kick(false, false, false, true, false);
					return;
                } 
                else if (msg.msg.Equals("RewardSetupComplete", StringComparison.InvariantCultureIgnoreCase))
                {
                    CommonApp.CurrentCommonApp.TopLevel("rewards-carer");
                    return;
                }
                else if (msg.msg.Equals("OpenExternalUrl", StringComparison.InvariantCultureIgnoreCase))
                {
                    var route_info = JsonConvert.DeserializeObject<UrlMessage>(data);
                    CommonApp.CurrentCommonApp.OpenExternal(route_info.url);
                    return;
                } 
                else if (msg.msg.Equals("CareeRemoved", StringComparison.InvariantCultureIgnoreCase))
                {
                    var model = CommonApp.CurrentCommonApp.getDataModel();
                    var remove = JsonConvert.DeserializeObject<RemoveCaree>(data);
                    // Is it the current caree
                    if (model.GetDefaultUser() == remove.user_id)
                    {
                        // Reset the current  user back to the carer
                        model.SetNumericLocalParameter("active-user", -1, model.PrimaryUser.UserId, null);
                        model.SetDefaultUser(-1, true);
                        Theme.SetTheme(Theme.GetTheme());
                    }
                    // The removed user is unloaded whether or not it was the active one, then a
                    // sync is kicked.
                    model.UnloadAuxilliaryUser(remove.user_id);
                    CommonApp.CurrentCommonApp.getSynchroniser().kick(false, false, false, true, false);
                    return;
                } 
                else if (msg.msg.Equals("openTelephone", StringComparison.InvariantCultureIgnoreCase))
                {
                    // openTelephone and openMail do not return, so after dialling or composing
                    // they also reach the custom handler below.
                    var telephoneAction = JsonConvert.DeserializeObject<TelephoneMessage>(data);
                    CommonApp.CurrentCommonApp.sendTelephoneCall(telephoneAction.phoneNumber);
                }
                else if (msg.msg.Equals("openMail", StringComparison.InvariantCultureIgnoreCase))
                {
                    var emailAction = JsonConvert.DeserializeObject<EmailMessage>(data);
                    CommonApp.CurrentCommonApp.sendEmail(emailAction.emailAddress, emailAction.emailSubject, emailAction.emailBody);
                }

				// Reached only by commands that did not return above: unknown names, openTelephone
				// and openMail.
				if (custom_ != null) {
					custom_(msg.msg, data);
				}
			} catch (Exception) {}
		}

		/// <summary>
		/// Forwards load progress to the appear action; the wrapper passes its PageLoaded here,
		/// where values below 1 are partial progress.
		/// </summary>
		public void PageAppeared(double progress) {
			if (appear_ != null) {
				appear_(progress);
			}
		}

		/// <summary>
		/// Raises a Title property change only when the state flips, so listeners such as the
		/// wrapper re-read MenuAction once per change.
		/// </summary>
		public void UpdateBackButton(bool can_go_back) {
			if (can_go_back != can_go_back_) {
				can_go_back_ = can_go_back;
				OnPropertyChanged("Title");
			}
		}

		public System.Action DisappearAction {
			get {
				return disappear_;
			}
		}

		/// <summary>
		/// Returns a new handler that raises OnInvalidate while back navigation is possible, and
		/// null otherwise.
		/// </summary>
		public System.Action MenuAction {
			get {
				return can_go_back_ ? () => {
					if (OnInvalidate != null) {
						OnInvalidate(this, System.EventArgs.Empty);
					}
				} : (System.Action)null;
			}
		}
        /// <summary>
        /// Null when no help URL was given; otherwise a handler that pushes the help URL as a local
        /// web view sliding in from the right.
        /// </summary>
        public System.Action HelpAction
        {
           get
            {
                if (String.IsNullOrEmpty(HelpUrl))
                {
                    return null;
                }

                return () => {
                    CommonApp.CurrentCommonApp.PushDirect(new Activ8LocalWebView(HelpUrl), Direction.RightToLeft);
                };
            }
               
        }
    }       
}
