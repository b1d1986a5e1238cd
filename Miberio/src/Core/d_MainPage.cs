using Xamarin.Forms;

namespace Miberio.Core
{
    /// <summary>
    /// The MVVM app's main page: the navigation stack on which its navigator shows the view
    /// models' pages.
    /// </summary>
    public class d_MainPage : NavigationPage
    {
        public d_MainPage(d_Navigationservice navigation)
        {
            Navigator = navigation;
            navigation.Navigation = Navigation;
        }

        public d_Navigationservice Navigator { get; private set; }
    }
}
