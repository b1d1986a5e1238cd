/*
 * User change callback; the new user is not passed in.
 */
namespace Miberio
{
    public interface IUserChangedSubscriber
    {
        void UserChanged();
    }
}
