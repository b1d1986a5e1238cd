/*
 * Shows help content in a modal page. The HTML file it loads is named after a help context key,
 * which is also stored on a small view model. While the page is visible, the master-detail swipe
 * gesture is switched off; it is switched back on when the page disappears. The button handler
 * closes the page by popping the modal from the navigation passed in.
 */
using Miberio.Core;
using Miberio.Core.ViewModels;
using System;
using Miberio.Controls;
using Xamarin.Forms;

namespace Miberio
{
    public partial class HelpView : ContentPage
    {
        INavigation _navigation;
        string _helpContextKey = string.Empty;

        public HelpView(INavigation navigation, string helpContextKey)
        {
            this.InitializeComponent();
            _navigation = navigation;
            _helpContextKey = helpContextKey;
            this.BindingContext = new HelpViewModel {HelpContextKey = helpContextKey};
           
            Activ8HtmlControl HelpContent = this.FindByName<Activ8HtmlControl>("HelpContent");
            // A key such as "Diary" loads "Diary.html".
            string helpFile = string.Format("{0}.html", helpContextKey);
            HelpContent.HtmlSource = helpFile;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This expects the application's main page to be a MasterDetailPage.
            MasterDetailPage rv = Application.Current.MainPage as MasterDetailPage;
            rv.IsGestureEnabled = false;
            this.HelpContent.Focus();
            
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MasterDetailPage rv = Application.Current.MainPage as MasterDetailPage;
            rv.IsGestureEnabled = true;
        }
        private async void OnGotItClicked(System.Object sender, EventArgs args)
        {
            // With no navigation supplied, the button does nothing.
            if (_navigation != null)
            {
                await _navigation.PopModalAsync();
            }

        }
    }

    public class HelpViewModel: ViewModelBase
    {
        readonly Core.Interfaces.INavigator _navigator;
        string _helpContextKey = string.Empty;
        public HelpViewModel(Core.Interfaces.INavigator navigator)
        {
            _navigator = navigator;
        }
        public HelpViewModel( )
        {

        }

        public string HelpContextKey
        {
            get { return _helpContextKey; }
            set
            {
                // PropertyChanged is raised only when the key actually changes.
                if (_helpContextKey != value)
                {
                    _helpContextKey = value;
                    OnPropertyChanged("HelpContextKey");
                }
            }
        }

    }
    
}
