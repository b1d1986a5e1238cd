/*
 * Page that shows the help slides by setting the HTML control named HelpSlide in its XAML to the
 * page slides.html.
 */
using Miberio.Controls;
using Xamarin.Forms;
using Miberio.ViewModels;

namespace Miberio
{
    public partial class HelpSlideView : Activ8ContentPage
	{		
		INavigation _navigation;
        public HelpSlideView (INavigation navigation) 
        {
            InitializeComponent ();
			_navigation = navigation;

			Activ8HtmlControl control = this.FindByName<Activ8HtmlControl>("HelpSlide");
			string page = "slides.html";
			control.HtmlSource = page;
		}
    }
}
