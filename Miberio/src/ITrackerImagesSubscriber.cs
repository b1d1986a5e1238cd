/*
 * Tracker images change callback that carries no image data.
 */
namespace Miberio
{
    public interface ITrackerImagesSubscriber
    {
        void TrackerImagesChanged();
    }
}
