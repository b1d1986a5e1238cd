using System.Threading;
using System.Threading.Tasks;

using Miberio.Core.ViewModels;
using Miberio.Interfaces;

namespace Miberio.ViewModels
{
	/// <summary>
	/// View model behind the login screen: the e-mail and password typed, checked before the
	/// authentication service is asked to log in.
	/// </summary>
	public class LoginViewModel : ViewModelBase
	{
		readonly IAuthenticationService _authenticationService;
		string _username;
		string _password;

		public LoginViewModel (IAuthenticationService authenticationService)
		{
			_authenticationService = authenticationService;
			HelpKey = "login";
		}

		public string Username {
			get { return _username; }
			set { SetProperty (ref _username, value); }
		}

		public string Password {
			get { return _password; }
			set { SetProperty (ref _password, value); }
		}

		public new string ValidationErrors {
			get;
			private set;
		}

		/// <summary>
		/// Reading this resets ValidationErrors and fills it when a field is missing.
		/// </summary>
		public bool CanComplete
		{
			get
			{
				ValidationErrors = string.Empty;
				if (string.IsNullOrEmpty (Username) || string.IsNullOrEmpty (Password))
				{
					ValidationErrors = "Please enter your email and password.";
				}
				return string.IsNullOrEmpty (ValidationErrors);
			}
		}

		public async Task<bool> LoginAsync (CancellationToken cancellationToken)
		{
			IsBusy = true;
			var success = await _authenticationService.LoginAsync (Username, Password, cancellationToken);
			IsBusy = false;
			if (!success)
			{
				ValidationErrors = "Unable to login, please check your email and password.";
			}
			return success;
		}
	}
}
