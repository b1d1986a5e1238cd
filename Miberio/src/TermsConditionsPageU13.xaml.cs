/*
 * Rechecks terms acceptance on button click, disabling the button while the app-wide check runs,
 * and reports ACCEPTED to the callback only when it succeeds.
 */
using System;
using Vernacular.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Miberio;

namespace Miberio
{
	public partial class TermsConditionsPageU13 : StackLayout
	{
		Action<TermsConditionsResult> result_;
		bool initial_login_;

		public TermsConditionsPageU13(bool initial_login, Action<TermsConditionsResult> result)
		{
			InitializeComponent();
			_check.Clicked += _check_Clicked;

			result_ = result;
			initial_login_ = initial_login;
			if ( result_ == null )
			{
				// A no-op default lets the click handler call result_ without a null check.
				result_ = (r) => {};
			}
		}

		async void _check_Clicked(object sender, EventArgs e)
		{
			_check.IsEnabled = false;
			bool ok = await CommonApp.CurrentCommonApp.RecheckTNC(initial_login_);
			_check.IsEnabled = true;

			if ( ok )
			{
				result_(TermsConditionsResult.ACCEPTED);
			}
		}
	}
}
