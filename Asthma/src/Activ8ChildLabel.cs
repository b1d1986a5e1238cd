/*
 * A Xamarin.Forms Label subclass with an empty constructor and no added members.
 */
using Xamarin.Forms;

namespace Asthma
{
    public class Activ8ChildLabel : Label
    {        
        public Activ8ChildLabel()
        {
        }
    }
}
