/*
 * Keeps an injected HTTP poster, resolves the authentication service from a container built at
 * construction, and switches that service's network UI on at start and resume and off at sleep,
 * also broadcasting background and foreground messages.
 */
using Xamarin.Forms;
using Miberio.Interfaces;
using Autofac;
using Miberio.Core;
using Miberio.Helpers;

namespace Miberio
{
    public class QualaraApp : App
    {
        IAuthenticationService auth_;
        private IHttpPost poster_;

        public QualaraApp( IHttpPost poster )
        {
            poster_ = poster;
            UI.Init();

            var bootstrapper = new Bootstrapper(this);
            var container = bootstrapper.Run();
            // Every lifecycle handler calls auth_, so the container must register this service or
            // Resolve throws.
            auth_ = container.Resolve<IAuthenticationService>();
        }

        public IHttpPost Poster()
        {
            return poster_;
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            auth_.SetNetworkUIEnabled(true);
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            auth_.SetNetworkUIEnabled(false);
            // The sender type is App, not QualaraApp, so subscribers must subscribe with App to
            // receive it.
            global::Xamarin.Forms.MessagingCenter.Send<App>(this, Messages.AppDidEnterBackground);
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            auth_.SetNetworkUIEnabled(true);
            global::Xamarin.Forms.MessagingCenter.Send<App>(this, Messages.AppWillEnterForeground);
        }
    }
}
