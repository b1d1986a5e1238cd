using System.Reflection;
using Autofac;
using Miberio.Core.Factories;
using Miberio.Core.Interfaces;

namespace Miberio.Core
{
    /// <summary>
    /// Builds the MVVM app's container: its services and repositories, one each, as their
    /// interfaces; its view models, views and device slides; the view factory; and, as INavigator, the navigator
    /// that the app gave its main page, which gets the view factory.
    /// </summary>
    public class Bootstrapper
    {
        readonly App _app;

        public Bootstrapper(App app)
        {
            _app = app;
        }

        public IContainer Run()
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            var navigator = ((d_MainPage)_app.MainPage).Navigator;
            var builder = new ContainerBuilder();

            builder.RegisterAssemblyTypes(assembly)
                .Where(t => t.Name.EndsWith("Service") || t.Name.EndsWith("Repository"))
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterAssemblyTypes(assembly)
                .Where(t => typeof(IViewModel).IsAssignableFrom(t) || t.Name.EndsWith("View") || t.Name.EndsWith("Slide"))
                .AsSelf();
            builder.RegisterType<ViewFactory>().As<IViewFactory>().SingleInstance();
            builder.RegisterInstance(navigator).As<INavigator>();

            var container = builder.Build();
            navigator.ViewFactory = container.Resolve<IViewFactory>();
            return container;
        }
    }
}
