using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Miberio.Core.Factories;
using Miberio.Core.Interfaces;

namespace Miberio.Core
{
    /// <summary>
    /// The MVVM app's navigator: shows the page the view factory makes for a view model on the
    /// navigation stack of the app's main page. The main page gives it that stack, the bootstrapper
    /// its view factory.
    /// </summary>
    public class d_Navigationservice : INavigator
    {
        public INavigation Navigation { get; set; }

        public IViewFactory ViewFactory { get; set; }

        public async Task<TViewModel> PushAsync<TViewModel>(Action<TViewModel> setStateAction = null) where TViewModel : class, IViewModel
        {
            var page = ViewFactory.Resolve(setStateAction);
            await Navigation.PushAsync(page);
            return (TViewModel)page.BindingContext;
        }

        /// <summary>
        /// The view model's page becomes the only page of the stack.
        /// </summary>
        public async Task<TViewModel> PushToRootAsync<TViewModel>(Action<TViewModel> setStateAction = null) where TViewModel : class, IViewModel
        {
            var page = ViewFactory.Resolve(setStateAction);
            var root = Navigation.NavigationStack.FirstOrDefault();
            if (root == null)
            {
                await Navigation.PushAsync(page);
            }
            else
            {
                Navigation.InsertPageBefore(page, root);
                await Navigation.PopToRootAsync();
            }
            return (TViewModel)page.BindingContext;
        }

        public async Task<IViewModel> PopAsync()
        {
            var page = await Navigation.PopAsync();
            return page == null ? null : page.BindingContext as IViewModel;
        }

        public Task PopToRootAsync()
        {
            return Navigation.PopToRootAsync();
        }

        public void PopBack()
        {
            Navigation.PopAsync();
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, cancel);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
        }
    }
}
