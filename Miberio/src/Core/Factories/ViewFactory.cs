using System;
using System.Linq;
using System.Reflection;
using Autofac;
using Xamarin.Forms;

namespace Miberio.Core.Factories
{
    /// <summary>
    /// Makes a view model's page from the container. The page is named after the view model
    /// (LoginViewModel: LoginView); a view model with no page of its own shows the page of its
    /// base class (the device view models: ForegroundDeviceView).
    /// </summary>
    public class ViewFactory : IViewFactory
    {
        readonly IComponentContext _container;

        public ViewFactory(IComponentContext container)
        {
            _container = container;
        }

        public Page Resolve<TViewModel>(Action<TViewModel> setStateAction = null) where TViewModel : class, IViewModel
        {
            var viewModel = _container.Resolve<TViewModel>();
            if (setStateAction != null)
            {
                viewModel.SetState(setStateAction);
            }
            var page = (Page)_container.Resolve(ViewFor(typeof(TViewModel)));
            page.BindingContext = viewModel;
            return page;
        }

        static Type ViewFor(Type viewModel)
        {
            var types = viewModel.GetTypeInfo().Assembly.GetTypes();
            for (var t = viewModel; t != null; t = t.GetTypeInfo().BaseType)
            {
                var name = t.Name.Replace("ViewModel", "View");
                var view = types.FirstOrDefault(v => v.Name == name && typeof(Page).IsAssignableFrom(v));
                if (view != null)
                {
                    return view;
                }
            }
            throw new ArgumentException("No view for " + viewModel.Name);
        }
    }
}
