using System;
using System.Collections.Generic;
using Miberio.Entities;

namespace Miberio.Interfaces
{
    /// <summary>
    /// An interface providing menu Models/Data
    /// </summary>
    public interface IMenuService
    {
        /// <summary>
        /// The current menu can vary, so callers should not keep the result.
        /// </summary>
        IEnumerable<MenuItem> GetCurrentMenu();

        /// <summary>
        /// Items are looked up by name, so menu item names need to be unique.
        /// </summary>
        MenuItem GetMenuItemByName(String name);
    }
}
