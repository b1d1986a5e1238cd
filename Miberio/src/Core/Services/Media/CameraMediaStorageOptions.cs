using System;

namespace Miberio.Core.Services.Media
{
    /// <summary>
    /// How a photo is to be taken: which camera, and the longest side in pixels.
    /// </summary>
    public class CameraMediaStorageOptions
    {
        public CameraDevice DefaultCamera { get; set; }
        public int? MaxPixelDimension { get; set; }
    }
}
