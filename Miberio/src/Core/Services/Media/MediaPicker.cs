using System;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Dependency(typeof(Miberio.Core.Services.Media.MediaPicker))]

namespace Miberio.Core.Services.Media
{
    /// <summary>
    /// The media picker the view models resolve: it hands on to the app's own camera and gallery
    /// (IMiberio.getCameraImage and getGalleryImage), which already scale the image.
    /// </summary>
    public class MediaPicker : IMediaPicker
    {
        public bool IsCameraAvailable
        {
            get { return CommonApp.CurrentCommonApp.hasCamera(); }
        }

        public Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options)
        {
            return ToMediaFile(CommonApp.CurrentCommonApp.getCameraImage());
        }

        public Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options)
        {
            return ToMediaFile(CommonApp.CurrentCommonApp.getGalleryImage());
        }

        /// <summary>
        /// The app's picker gives null when nothing was taken or picked; that cancels the task.
        /// </summary>
        static async Task<MediaFile> ToMediaFile(Task<IMediaFile> picked)
        {
            var image = await picked;
            var base64 = image == null ? null : image.getBase64();
            if (base64 == null)
                throw new TaskCanceledException();
            return new MediaFile(Convert.FromBase64String(base64));
        }
    }
}
