namespace Miberio.Core.Services.Media
{
    /// <summary>
    /// The camera a photo is taken with.
    /// </summary>
    public enum CameraDevice
    {
        Rear,
        Front
    }
}
