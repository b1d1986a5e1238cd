namespace Miberio
{
    /// <summary>
    /// user feed back from graph about steps user added
    /// </summary>
    public interface IDashboardActionCompletedSubscriber
    {
        /// <summary>
        /// Has no arguments, so subscribers have to read back whatever state they need after the
        /// call.
        /// </summary>
        void DashboardActionCompleted();
    }
}
