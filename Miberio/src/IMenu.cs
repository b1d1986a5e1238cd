/*
 * A single method that receives the route string of a top-level selection.
 */
namespace Miberio
{
    public interface IMenu
    {
        void TopSelected(string route);
    }
}
