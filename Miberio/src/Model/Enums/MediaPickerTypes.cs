namespace Miberio.Model.Enums
{
    /// <summary>
    /// Media Picker Types - how should photos be picked
    /// </summary>
    public enum MediaPickerTypes
    {
        /// <summary>
        /// Zero value meaning no source chosen, so callers must not treat the default as Camera.
        /// </summary>
        NotSelected,
        /// <summary>
        /// From Device Camera
        /// </summary>
        Camera,
        /// <summary>
        /// From Device Gallery
        /// </summary>
        Gallery
    }
}
