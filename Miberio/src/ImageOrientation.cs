/*
 * Five image placements: left, top, right, bottom or centred; ImageToLeft is zero.
 */
namespace Miberio
{
    public enum ImageOrientation
    {
        ImageToLeft,
        ImageOnTop,
        ImageToRight,
        ImageOnBottom,
        ImageCentered
    }
}
