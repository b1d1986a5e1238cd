/*
 * A scrollable bug-report form. The constructor asks CommonApp whether a report can be sent and
 * shows either the error view or the report view, prefilling name and phone from that same call.
 * Send stays disabled until both message and name hold non-whitespace text. Sending builds a
 * BugReportInfo for CommonApp, and both sending and closing invoke the supplied callback.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular;
using Vernacular.Xaml;

namespace Miberio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BugReport : ScrollView
	{
		System.Action done_action_;

		public BugReport(System.Action done_action)
		{
			done_action_ = done_action;

			Resources = Theme.GetResourceDictionary ();

			InitializeComponent ();

			_message.HeightRequest = 100;

			string name;
			string phone;
			if (!CommonApp.CurrentCommonApp.canSendBugReport(out name, out phone)) {
				_error.IsVisible = true;
				_report.IsVisible = false;
			}
			else {
				_error.IsVisible = false;
				_report.IsVisible = true;
			}

			// Click data access frame checkmark
			_container_data_access.OnClickEvent += (sender, e) => {
				// The checkmark's visibility also serves as the data-access consent value read
				// when sending.
				_check_data_access.IsVisible = !_check_data_access.IsVisible;
			};

			_send.IsEnabled = false;
			_send.Clicked += _send_Clicked;
            _message.TextChanged += _editor_TextChanged;
			_close.Clicked += _close_Clicked;
			_name.TextChanged += _editor_TextChanged;
			// Phone is not watched, so it never affects whether Send is enabled.
			_phone.Text = phone;
			_name.Text = name;
		}

		void _close_Clicked (object sender, EventArgs e)
		{
			done_action_ ();
		}
		void _editor_TextChanged(object sender,TextChangedEventArgs e)
		{
			// For example, message "crash" with name " " leaves Send disabled.
			if(string.IsNullOrWhiteSpace (_message.Text) == false)
			{
				if (string.IsNullOrWhiteSpace (_name.Text) == false) {
					_send.IsEnabled = true;
				} else {
					_send.IsEnabled = false;
				}
			}
			else
			{
				_send.IsEnabled = false;
			}
		}

        void _send_Clicked(object sender, EventArgs e)
        {
			var info = new BugReportInfo {
				Phone = _phone.Text,
				Message = _message.Text,
				Name = _name.Text,
				DataAccess = _check_data_access.IsVisible,
			};

			CommonApp.CurrentCommonApp.sendBugReport (info);

			done_action_ ();
        }

        public string Title
        {
            get { return "Bug Report"; }
        }

	}
}
