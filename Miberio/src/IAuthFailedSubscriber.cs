namespace Miberio
{
    /// <summary>
    /// Lets a page react when the backend refuses its credentials.
    /// </summary>
    public interface IAuthFailedSubscriber
    {
        /*
        * Called when we receiver 401 Unauthorised
        */
        void AuthFailed();
    }
}
