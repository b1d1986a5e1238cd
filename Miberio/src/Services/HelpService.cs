/*
 * Help data service that sends both requests, help sections and help items, to the shared local
 * repository and returns its lists unchanged. The authentication service is only passed on to the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Threading.Tasks;

using Miberio.Entities;
using Xamarin.Forms;

using Miberio.Interfaces;

namespace Miberio.Services
{
    public class HelpService : ServiceBase, IHelpService
    {
        public HelpService(IAuthenticationService authenticationService)
            : base(authenticationService)
        {

        }


        /// <summary>
        /// Read from LocalRepository.Instance.Value on each access rather than kept in a field.
        /// </summary>
        ILocalRepository LocalService
        {
            get
            {
                return LocalRepository.Instance.Value;
            }
        }

        public async Task<List<HelpSection>> GetHelpSectionsAsync()
        {
            return await LocalService.GetHelpSectionsAsync();
        }

        public async Task<List<HelpItem>> GetHelpItemsAsync()
        {
            return await LocalService.GetHelpItemsAsync();
        }
    }
}
