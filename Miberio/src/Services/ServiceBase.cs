/*
 * Holds the authentication, cache and remote repository dependencies given to its constructor and
 * exposes them through read-only properties for derived services. It extends NetworkSevice.
 */
using Miberio.Interfaces;

namespace Miberio.Services
{
    /// <summary>
    /// Base Service object
    /// </summary>
    public class ServiceBase : NetworkSevice
    {
        IAuthenticationService _authenticationService;
        ICacheService _cacheService;
        IRemoteRepository _soapService;

        public ServiceBase(IRemoteRepository soapService, IAuthenticationService authenticationService, ICacheService cacheService)
        {
            _authenticationService = authenticationService;
            _cacheService = cacheService;
            _soapService = soapService;
        }

        /// <summary>
        /// This constructor sets only the authentication service, so SoapService and CacheService
        /// return null for objects built this way.
        /// </summary>
        public ServiceBase(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;
        }

        public IRemoteRepository SoapService
        {
            get
            {
                return _soapService;
            }
        }

        public ICacheService CacheService
        {
            get
            {
                return _cacheService;
            }
        }

        public IAuthenticationService AuthenticationService
        {
            get
            {
                return _authenticationService;
            }
        }
    }
}
