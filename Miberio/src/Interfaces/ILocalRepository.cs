/*
 * Declares asynchronous local reads of shop categories, shop items, help sections and help items,
 * the same list types IShopService and IHelpService return.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Miberio.Entities;

namespace Miberio.Interfaces
{
    /// <summary>
    /// An interface providing Local sqlite access
    /// </summary>
    public interface ILocalRepository
    {
        Task<List<ShopCategory>> GetShopCategoriesAsync();
        Task<List<ShopItem>> GetShopsAsync();

        Task<List<HelpSection>> GetHelpSectionsAsync();
        Task<List<HelpItem>> GetHelpItemsAsync();
    }
}
