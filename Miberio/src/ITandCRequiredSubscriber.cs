/*
 * A single parameterless callback for a terms and conditions requirement.
 */
namespace Miberio
{
    public interface ITandCRequiredSubscriber
    {
        void TandCRequired();
    }
}
