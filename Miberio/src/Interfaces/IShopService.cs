using System.Collections.Generic;
using System.Threading.Tasks;
using Miberio.Entities;

namespace Miberio.Interfaces
{
    /// <summary>
    /// An interface providing Shop Models/Data
    /// </summary>
    public interface IShopService
    {
        /// <summary>
        /// Same shape as the local repository shop methods, so either can back it.
        /// </summary>
        Task<List<ShopCategory>> GetShopCategoriesAsync();
        Task<List<ShopItem>> GetShopsAsync();
    }
}
