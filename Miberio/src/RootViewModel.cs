/*
 * Receives an authentication service and a navigator through its constructor and keeps them in
 * fields; the class declares no other members.
 */
using Miberio.Interfaces;
using Miberio.Core.ViewModels;
using Miberio.Core.Interfaces;

namespace Miberio
{
	public class RootViewModel : ViewModelBase
	{

        IAuthenticationService _authenticationService;
        private readonly INavigator _navigator;
        
        public RootViewModel(IAuthenticationService authenticationService, INavigator navigator)
		{
            _authenticationService = authenticationService;
            _navigator = navigator;
		}


	}
}
