using System.Collections.Generic;
using System.Threading.Tasks;
using Miberio.Entities;

namespace Miberio.Interfaces
{
    /// <summary>
    /// An interface providing access to help sections
    /// </summary>
    public interface IHelpService
    {
        /// <summary>
        /// Sections and items are fetched separately, so callers join them themselves.
        /// </summary>
        Task<List<HelpSection>> GetHelpSectionsAsync();
        Task<List<HelpItem>> GetHelpItemsAsync();
    }
}
