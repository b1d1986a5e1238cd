/*
 * Gates access behind a fingerprint scan, a PIN or a password re-login, and reports the outcome
 * through the callback given to the constructor. The constructor loads the primary user's stored
 * fingerprint setting and PIN, subscribes to fingerprint status updates and wires the input
 * events. AppearAction runs on each showing and picks the fingerprint or PIN panel.
 * FingerprintItemUpdate then reacts to scanner results. RemoveAction must be run to end the
 * subscription.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using Vernacular;

namespace Miberio
{
	public partial class FingerprintCheck : AbsoluteLayout, IFingerprintUpdateSubscriber
	{
		string           current_pin_str_;
		/// <summary>
		/// Never reset, so a fingerprint success reports OK at most once per instance.
		/// </summary>
		bool             user_authenticated_seen_;
		/// <summary>
		/// Reset by AppearAction, so the cancel fallback runs once per showing.
		/// </summary>
		bool             user_cancelled_seen_;
		string           current_fingerprint_status_;

		Action<VerifyResult> result_;

		public FingerprintCheck(Action<VerifyResult> result)
		{
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();

			result_ = result;

			MessageCenterUtils.SubscribeToFingerprintUpdateStatus(this);


			DataModel dm = CommonApp.CurrentCommonApp.getDataModel();
			current_fingerprint_status_ = dm.GetLocalParameter("setting-fingerprint-security-state", "", dm.PrimaryUser.UserId);

			current_pin_str_ = dm.GetParameter("user-app-pin-state", "", dm.PrimaryUser.UserId);

			// The entry is compared with the stored PIN on every keystroke, so a match is accepted
			// as soon as the last character is typed, with no submit button.
			_pin_txt.TextChanged += (sender, e) =>
			{
				CheckPIN();
			};

			_login.Clicked += CheckPassword;
			_forgotpass.Clicked += (sender, e) => ForgotPass();

			_use_password_btn.Clicked += (_, __) =>
			{
				_use_password.IsVisible = true;
				_use_password_btn.IsVisible = false;
			};
		}

		public System.Action RemoveAction
		{
			get
			{
				return () => 
				{
					MessageCenterUtils.Unsubscribe(this);
				};
			}
		}

		public System.Action DisappearAction
		{
			get
			{
				return () => 
				{
				};
			}
		}

		public System.Action AppearAction
		{
			get
			{
				return () => 
				{
					user_cancelled_seen_ = false;

					// Only the exact value "On" tries the fingerprint path.
					if (current_fingerprint_status_ == "On")
					{
						CommonApp.CurrentCommonApp.AsyncReport(
							Task.Run(async () => 
							{
								bool fingerprint_support = await CommonApp.CurrentCommonApp.CheckFingerprintSupported();

								// The support check runs on a worker task, so the panel changes
								// are sent back to the main thread.
								Device.BeginInvokeOnMainThread(() =>
								{
									bool fp = false;

									if (fingerprint_support)
									{
										// The PIN panel is the fallback both when scanning is
										// unsupported and when ScanFingerprint returns false.
										fp = CommonApp.CurrentCommonApp.ScanFingerprint(_scanner);
									}

									if (fp)
									{
										_pin_entry.IsVisible = false;
										_fingerprint_section.IsVisible = true;

									} else
									{
										_pin_entry.IsVisible = true;
										_fingerprint_section.IsVisible = false;
										_pin_txt.Focus();
									}
								});
							})
						);

					} else
					{
						_pin_entry.IsVisible = true;
						_fingerprint_section.IsVisible = false;
						_pin_txt.Focus();
					}
				};
			}
		}

		//
		// fingerprint-related 
		//

		public void FingerprintItemUpdate(ISet<string> names)
		{
			if (names.Contains("authenticated"))
			{
				if (! user_authenticated_seen_)
				{
					user_authenticated_seen_ = true;
					result_(VerifyResult.OK);
				}
			}

			if (names.Contains("cancelled"))
			{
				if (! user_cancelled_seen_)
				{
					user_cancelled_seen_ = true;
					_pin_entry.IsVisible = true;
					_fingerprint_section.IsVisible = false;
					_pin_txt.Focus();
				}
			}

			// Unlike cancellation, failure is not latched, so each failure shows the PIN panel
			// again.
			if (names.Contains("failed"))
			{
				_pin_entry.IsVisible = true;
				_fingerprint_section.IsVisible = false;
				_pin_txt.Focus();
			}
		}

		public string Title { get { return Catalog.GetString("Secure access"); } }

		public void CheckPIN()
		{
			if (_pin_txt.Text == current_pin_str_)
			{
				_pin_ok.IsVisible = true;
				_pin_error.IsVisible = false;

				// Queues hiding the keyboard and reporting OK, rather than doing them inside the
				// TextChanged handler.
				Device.BeginInvokeOnMainThread(() =>
				{
					CommonApp.CurrentCommonApp.HideKeyboard();
					result_(VerifyResult.OK);
				});

			} else
			{
				// Every partial entry also shows the error until the full PIN matches.
				_pin_error.IsVisible = true;
			}
		}

		public async void CheckPassword(object sender, EventArgs args)
		{
			if (await CommonApp.CurrentCommonApp.getDataModel().ReLogin(_password.Text))
			{
				DataModel dm = CommonApp.CurrentCommonApp.getDataModel();
				// After a successful re-login, the PIN is set to "none" and fingerprint is turned
				// off. SETPIN then tells the caller to have a new PIN chosen.
				dm.SetParameter("user-app-pin-state", "none", false, dm.PrimaryUser.UserId);
				dm.SetLocalParameter("setting-fingerprint-security-state", "Off", dm.PrimaryUser.UserId);

				result_(VerifyResult.SETPIN);

			} else
			{
				_password_error.IsVisible = true;
				_password.Text = "";
			}
		}

		public void ForgotPass()
		{
			var app = CommonApp.CurrentCommonApp;

			// Clears the form so that the screen is reset when the password-reset page is popped.
			_pin_error.IsVisible = false;
			_password_error.IsVisible = false;
			_use_password.IsVisible = false;
			_use_password_btn.IsVisible = true;
			_password.Text = "";
			_pin_txt.Text = "";

			app.PushDirect(
				app.MakePasswordReset(() =>
					{
						app.PopDirect();
					}),
				Direction.RightToLeft
				);
		}

		void OnAppearing()
		{
		}
	}
}
