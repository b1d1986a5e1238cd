using System;

namespace Miberio
{
    /// <summary>
    /// This is the state machine logic for the top level of the app. It ensures that we always verify the user before getting subscription status, for example,
    /// and that we always register if we need to.
    /// </summary>
    public interface IAppStateMachine
    {
        /// <summary>
        /// This is called when we come from the splash screen. It initialises to the initial state and then looks at the route to see what we should do next.
        /// </summary>
        /// <param name="route"></param>
        void Startup(String route);
        /// <summary>
        /// This is called when we are in the background bit open getting a notification. It closes immediately. Other states will see the maximised state if in background.
        /// </summary>
        void Maximised();
        /// <summary>
        /// called from the notification pages to go back to the background
        /// </summary>
        void Minimised();

        /// <summary>
        /// Once the user is verified with their pin, set this state.
        /// </summary>
        void Verified();
        /// <summary>
        /// Marks that the network login has succeeded, which is separate from the local pin check
        /// done by Verified.
        /// </summary>
        void Authenticated();
        void Registered();
        void TNCAccepted();

        /// <summary>
        /// Reports whether the state machine has left its start state and is still driving
        /// navigation.
        /// </summary>
        bool IsRunning();

        /// <summary>
        /// We have tried to authenticate on network but it failed with 3 retries. for example we deleted the user on server for some reason or have no net. This means flag the error to the user
        /// as we have no user.
        /// </summary>
        void AuthenticationFailed();

        /// <summary>
        /// Marks that the server has confirmed a subscription, so the flow can move on past the
        /// subscription check.
        /// </summary>
        void Subscribed();
        /// <summary>
        /// Clears the current user state so the next start has to go back through verification and
        /// login.
        /// </summary>
        void Logout();
        /// <summary>
        /// Set a route to go to after wee reselt the navstack.
        /// </summary>
        /// <param name="route"></param>
        /// <param name="force">will reset the state from finish to start</param>
        void SetRoute(string route, bool force = true);

        /// <summary>
        /// Gather up and load down actions are complete
        /// </summary>
        void LoadFinished();
        /// <summary>
        /// We can ask why we registered.
        /// </summary>
        void ClearNag();
    }
}
