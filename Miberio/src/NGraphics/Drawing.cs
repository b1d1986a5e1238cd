using System.Linq;
using System.IO;
using System.Threading.Tasks;

namespace NGraphics
{
    /// <summary>
    /// Text alignment.
    /// </summary>
    public enum TextAlignment
    {
        /// <summary>
        /// Left alignment.
        /// </summary>
        Left,
        /// <summary>
        /// Center alignment.
        /// </summary>
        Center,
        /// <summary>
        /// Right alignment.
        /// </summary>
        Right,
    }

    /// <summary>
    /// A graphics canvas drawing delegate. The source code for `Draw` always looks like this
    /// no matter what two or three dimensional object you're drawing:
    /// 
    ///     void Draw(ICanvas canvas)
    ///     {
    ///         // Setup
    ///         canvas.FillColor = new Color(0.5);
    /// 
    ///         // Draw a square
    ///         canvas.DrawRectangle(
    ///             new Rect (10, 20, 50, 50),
    ///             new Pen (Colors.Black, 0.5),
    ///             Brushes.Red);
    /// 
    ///     }
    /// 
    /// </summary>
    public delegate void DrawingFunc(ICanvas canvas);

    /// <summary>
    /// Something that can be drawn on an `ICanvas`.
    /// </summary>
    public interface IDrawable
    {
        /// <summary>
        /// A closure called to draw the instance onto a canvas. For example:
        /// 
        ///     var canvas = new SvgGraphicsView ();
        ///     var square = new Square ();
        ///     square.Draw (canvas);
        ///     var svg = canvas.GetSvgText ();
        /// </summary>
        void Draw(ICanvas canvas);
    }

    /// <summary>
    /// Something that has mass. This mass is used to help
    /// create the physical effects seen when the IEdgeSampleable
    /// hits the edge of the graphics canvas. For example, a
    /// small rectangle or draggable shape may have a smaller mass than
    /// the entire canvas.
    /// </summary>
    public interface IEdgeSampleable
    {
        /// <value>
        /// The axis-aligned bounding box around the sampleable object's mass.
        /// </value>
        Rect SampleableBox { get; }

        /// <summary>
        /// Samples the mass at every thetaRange radians
        /// beginning at theta0 until maxRadius. The mass at a theta/radii
        /// is defined to be the distance from the center of the sampleable's box
        /// to the mass boundry. 
        /// </summary>
        /// <returns>The edge samples surrounding the mass in counter-clockwise order.</returns>
        /// <param name="tolerance">When moving over slowly varying areas, the number of samples can be reduced by sampling at in wider increments. The tolerance is the maximum area that can be skipped when going from one sample to the other.</param>
        /// <param name="minSamples">The minimum number of samples to take across the entire radial range.</param>
        /// <param name="maxSamples">The maximum number of samples to take across the entire radial range.</param>
        EdgeSamples[] GetEdgeSamples(double tolerance, int minSamples, int maxSamples);
    }

    /// <summary>
    /// A native image created by IPlatform.
    /// </summary>
    public interface IImage
    {
        /// <summary>
        /// Gets the width and height of the image.
        /// </summary>
        Size Size { get; }

        /// <summary>
        /// The pixel scaling factor of the image.
        /// </summary>
        double Scale { get; }

        /// <summary>
        /// Saves the image as PNG at the given path.
        /// </summary>
        /// <param name="path">
        /// The path to the file. This fill will
        /// be overwritten if it exists.
        /// </param>
        void SaveAsPng(string path);

        /// <summary>
        /// Saves the image as PNG to the given stream.
        /// </summary>
        /// <param name="stream">
        /// A write-able stream that will receive the image's data.
        /// </param>
        void SaveAsPng(Stream stream);
    }

    /// <summary>
    /// A graphics canvas that can create and composite rasterized images
    /// along with vector graphics.
    /// </summary>
    public interface IImageCanvas : ICanvas
    {
        /// <summary>
        /// Gets the image of the rendered canvas.
        /// </summary>
        /// <returns>A native image.</returns>
        IImage GetImage();

        /// <summary>
        /// The width and height of the canvas in logical points.
        /// </summary>
        Size Size { get; }

        /// <summary>
        /// The pixel scaling factor of the canvas.
        /// </summary>
        double Scale { get; }
    }

    /// <summary>
    /// Implements platform-specific routines to create and manage graphic resources (IImageCanvas).
    /// </summary>
    public interface IPlatform
    {
        /// <summary>
        /// The name of the platform (e.g. "OSX", "iOS", "Android").
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Creates an image canvas for rendering using
        /// vector and raster graphics.
        /// </summary>
        /// <param name="size">Logical size of the canvas.</param>
        /// <param name="scale">Pixel scaling of the canvas. A scale of `2` would result a canvas with
        /// 
        /// `size.Width * 2` by `size.Height * 2 `pixel dimensions.</param>
        /// <param name="transparency">Tells the canvas whether it should be transparent or opaque. Setting this to false is faster.</param>
        IImageCanvas CreateImageCanvas(Size size, double scale = 1, bool transparency = true);

        /// <summary>
        /// Loads the image at the given path.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="path">The path to the file.</param>
        IImage LoadImage(string path);

        /// <summary>
        /// Loads the image at the given stream.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="stream">Stream.</param>
        IImage LoadImage(Stream stream);

        /// <summary>
        /// Creates an image from an array of colors.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="colors">Pixels.</param>
        /// <param name="pixelWidth">Pixel width.</param>
        /// <param name="scale">Scale.</param>
        IImage CreateImage(Color[] colors, int pixelWidth, double scale = 1);

        /// <summary>
        /// Text is measured through the platform because text size depends on each platform's font
        /// handling. This lets layout match what is drawn.
        /// </summary>
        TextMetrics MeasureText(string text, NGraphics.Font font);

        /// <summary>
        /// Returns a Task, so the stream can only be used after awaiting it.
        /// </summary>
        Task<Stream> OpenFileStreamForWritingAsync(string path);

	    string FontName { get; }

	    /// <summary>
	    /// Takes a resource name, unlike LoadImage, which takes a file path or a stream.
	    /// </summary>
	    IImage LoadResourceImage (string name);

		/// <summary>
		/// There are three separate density figures because NGraphics text, NGraphics drawing and
		/// Xamarin.Forms layout can each measure in different units. Code that mixes sizes from
		/// these layers must convert between them, not assume they are equal.
		/// </summary>
		double GetNGraphicsTextDensity();
		double GetXamarinDPI ();
		double GetNGraphicsDPI();
    }
}
