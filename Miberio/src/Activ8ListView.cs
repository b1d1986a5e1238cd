/*
 * ListView subclass that adds nothing beyond calling the base constructor.
 */
using Xamarin.Forms;

namespace Miberio
{
	public class Activ8ListView : ListView
	{
		public Activ8ListView () : base()
		{
		}
	}
}
