/*
 * An empty class with only a parameterless constructor and no state.
 */
namespace Miberio.Entities
{
    public class MenuChangedMessage
    {
        public MenuChangedMessage ()
        {

        }
    }
}
