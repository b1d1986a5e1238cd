/*
 * Code-behind page whose constructor only builds its XAML-declared layout.
 */
using Autofac;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Miberio
{
	public partial class MessagesView : Controls.Activ8ContentPage
	{
		public MessagesView()
		{
			InitializeComponent();
		}
	}
}
