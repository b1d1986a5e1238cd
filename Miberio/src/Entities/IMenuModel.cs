/*
 * Gives the menu entries that currently apply as an enumerable sequence.
 */
using System.Collections.Generic;

namespace Miberio.Entities
{
    public interface IMenuModel
    {
        IEnumerable<MenuItem> GetCurrentMenu();
    }
}
