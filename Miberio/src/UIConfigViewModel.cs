/*
 * View model that only keeps the authentication service and navigator handed to its constructor;
 * it adds no members beyond ViewModelBase.
 */
using Newtonsoft.Json;
using Xamarin.Forms;

using Miberio.Core.ViewModels;
using Miberio.Core.Interfaces;
using Miberio.Interfaces;

namespace Miberio
{
	public class UIConfigViewModel : ViewModelBase
	{
		IAuthenticationService _authenticationService;
		readonly INavigator _navigator;

		public UIConfigViewModel(	IAuthenticationService authenticationService, INavigator navigator	)
		{
			_authenticationService = authenticationService;
			_navigator = navigator;
		}
	}
}
