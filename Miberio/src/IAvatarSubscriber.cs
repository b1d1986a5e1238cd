/*
 * AvatarChanged carries no data, so implementers re-read the avatar themselves.
 */
namespace Miberio
{
    public interface IAvatarSubscriber
    {
        void AvatarChanged();
    }
}
