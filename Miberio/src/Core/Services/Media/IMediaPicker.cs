using System;
using System.Threading.Tasks;

namespace Miberio.Core.Services.Media
{
    /// <summary>
    /// Takes a photo with the camera or picks one from the gallery; the view models get it from
    /// the DependencyService. A cancelled pick cancels the task.
    /// </summary>
    public interface IMediaPicker
    {
        bool IsCameraAvailable { get; }
        Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options);
        Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options);
    }
}
