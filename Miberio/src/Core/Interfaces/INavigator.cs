using System;
using System.Threading.Tasks;

namespace Miberio.Core.Interfaces
{
    /// <summary>
    /// Navigation by view model: the page that shows a view model is found by the view factory.
    /// </summary>
    public interface INavigator
    {
        Task<TViewModel> PushAsync<TViewModel>(Action<TViewModel> setStateAction = null) where TViewModel : class, IViewModel;
        Task<TViewModel> PushToRootAsync<TViewModel>(Action<TViewModel> setStateAction = null) where TViewModel : class, IViewModel;
        Task<IViewModel> PopAsync();
        Task PopToRootAsync();
        void PopBack();
        Task DisplayAlert(string title, string message, string cancel);
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
    }
}
