/*
 * A text piece that is positioned by its baseline point and uses text measurements for its edges.
 * The text is re-measured whenever the text or the font is assigned, so the edge setters always
 * use current metrics.
 */
using NGraphics;
using SelviTro;
using Xamarin.Forms;
using Color = NGraphics.Color;
using Font = NGraphics.Font;
using Point = NGraphics.Point;

namespace Miberio
{
	public class TextBit : IBit
	{
		private IPlatform _platform;
		private Font _font;
		private TextMetrics _size;
		/// <summary>
		/// Baseline start point of the text, not its top-left corner.
		/// </summary>
		private Point _position;
		private string _text;

		public Color Color { get; set; }

		public string Text
		{
			get { return _text; }
			set { _text = value; _size = _platform.MeasureText(_text, _font); }
		}

		public Font Font
		{
			get { return _font; }
			set { _font = value; _size = _platform.MeasureText(_text, _font);}
		}

		public TextBit(IPlatform platform, Font font)
		{
			_platform = platform;
			_font = font;
			Color = Theme.GetTheme().PageTextColor.ToNGraphics();
			// Goes through the Text setter after _font is stored, so the first measurement has a
			// font.
			Text = "";
		}

		public void SetFromNumeric(MetaData meta, NumericItem numeric)
		{
			if (numeric == null)
			{
				// A missing value is shown as "--".
				Text = "--";
				return;
			}
			Text = meta.ToHumanString(numeric.Value);
		}


		public void Draw(ICanvas ctx)
		{
			ctx.DrawText(_text, _position, _font, Color);
		}

		public double Base
		{
			get { return _position.Y; }
			set { _position.Y = value; }
		}

		public double Left
		{
			get { return _position.X; }
			set { _position.X = value; }
		}

		public double Right
		{
			get { return _position.X + _size.Width; }
			set { _position.X = value - _size.Width; }
		}

		public double Top
		{
			// The top edge is the baseline minus the ascent, and the bottom edge is the baseline
			// plus the descent.
			get { return _position.Y - _size.Ascent; }
			set {  _position.Y = value + _size.Ascent; }
		}

		public double Bottom
		{
			get { return _position.Y + _size.Descent; }
			set { _position.Y = value - _size.Descent; }
		}

		public double CenterX
		{
			get { return _position.X+_size.Width/2; }
			set { _position.X = value - _size.Width/2; }
		}

		public double CenterY
		{
			get { return (Top+Bottom)/2; }
			// Puts the middle of the ascent-to-descent box on value: with Ascent 12 and Descent 4,
			// CenterY=100 gives baseline 104, Top 92, Bottom 108.
			set { _position.Y = value - _size.Descent + (_size.Descent+_size.Ascent)/2; }
		}
	}
}
