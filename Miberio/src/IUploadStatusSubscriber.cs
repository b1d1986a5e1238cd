/*
 * Upload status callback with no status argument.
 */
namespace Miberio
{
    public interface IUploadStatusSubscriber
    {
        void UploadStatusChanged();
    }
}
