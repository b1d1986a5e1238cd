/*
 * Extension helpers on IPlatform: building canvases and pixel images, converting centimetres and
 * lengths between Xamarin.Forms and NGraphics units through each side's DPI, and deriving standard
 * row heights from a fixed 5-unit gap.
 */
namespace NGraphics
{
    using System;
    using Xamarin.Forms;

    public static class PlatformEx
    {
        public static GraphicCanvas CreateGraphicCanvas (this IPlatform platform, Size size)
        {
            return new GraphicCanvas (size, platform);
        }

        public static IImage CreateImage (this IPlatform platform, Func<int, int, Color> colorFunc, Size size, double scale = 1.0)
        {
            // Fractional sizes round up, so a 10.2 by 3.5 size yields an 11 by 4 pixel grid.
            var w = (int)Math.Ceiling (size.Width);
            var h = (int)Math.Ceiling (size.Height);

            var pixels = new Color[w * h];

            for (var y = 0; y < h; y++) {
                // Pixels are stored row-major at index y * w + x, matching the width passed to the
                // platform.
                var i = y * w;
                for (var x = 0; x < w; x++) {
                    pixels [i + x] = colorFunc (x, y);
                }
            }

            return platform.CreateImage (pixels, w, scale);
        }

        public static double cmToX(this IPlatform platform, double cm)
        {
            // Divides by 2.54 centimetres per inch.
            return cm * platform.GetXamarinDPI () / 2.54;
        }
        public static double cmToN(this IPlatform platform, double cm)
        {
            return cm * platform.GetNGraphicsDPI () / 2.54;
        }
        public static double NtoX(this IPlatform platform, double px)
        {
            return px * platform.GetXamarinDPI() / platform.GetNGraphicsDPI();
        }        
        public static double XtoN(this IPlatform platform, double px)
        {
            return px * platform.GetNGraphicsDPI() / platform.GetXamarinDPI();
        }

        // common heights and separation
        public static double XVSeparation(this IPlatform platform)
        {
            return 5.0;
        }
        public static double XFullHeight(this IPlatform platform)
        {
            return 2 * platform.XHalfHeight() + platform.XVSeparation();
        }
        public static double XHalfHeight(this IPlatform platform)
        {
            // Truncates to a whole unit; if cmToX(1.9) is 119.7, this gives (119.7 - 5) / 2 =
            // 57.35, so 57, and XFullHeight is 2 * 57 + 5 = 119, within 1.9 cm.
            return (int)((platform.cmToX(1.9) - platform.XVSeparation()) / 2.0);
        }
    }
}
