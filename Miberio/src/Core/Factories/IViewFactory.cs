using System;
using Xamarin.Forms;

namespace Miberio.Core.Factories
{
    /// <summary>
    /// Makes the page registered for a view model, with a new view model as its binding context.
    /// </summary>
    public interface IViewFactory
    {
        Page Resolve<TViewModel>(Action<TViewModel> setStateAction = null) where TViewModel : class, IViewModel;
    }
}
