/*
 * Wraps the Xamarin.Forms Editor in its own type without adding behaviour.
 */
using Xamarin.Forms;
using Miberio.Helpers;
using Miberio.Interfaces;

namespace Miberio.Controls
{
    public class Activ8Editor : Editor
    {
        public Activ8Editor()
        {
        }

    }
}
