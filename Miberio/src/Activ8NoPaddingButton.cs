using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// A button whose text fills it edge to edge (no inner padding), for small square buttons such as "x".
	/// </summary>
	public class Activ8NoPaddingButton : Button
	{
		public Activ8NoPaddingButton ()
		{
			Padding = new Thickness (0);
		}
	}
}
