/*
 * Defines four places for an image: left, top, right or bottom.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;


namespace Miberio.Controls
{
    public enum ImageOrientation { ImageToLeft, ImageOnTop, ImageToRight, ImageOnBottom };
}
