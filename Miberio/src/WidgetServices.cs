/*
 * Shared services handed to widgets: the graphics platform, a set of fonts scaled through the
 * platform's XtoN at base sizes 10, 14, 16, 20 and 32, and a target date. The target date starts
 * as today and can never be later than today.
 */
using System;
using NGraphics;

namespace Miberio
{
	public class WidgetServices
	{
		public IPlatform Graphics { get; private set; }
		private DateTime target_date_;
		public Font SmallFont { get; private set; }
		public Font RegularFont { get; private set; }
		public Font MediumFont { get; private set; }
		public Font LargeFont { get; private set; }
		public Font ExtraLargeFont { get; private set; }
		
		public DateTime TargetDate {
			get {
				return target_date_;
			}
		}

		/// <summary>
		/// Clamps future dates to today and reports whether the stored date changed. For example,
		/// passing tomorrow while the target is already today returns false.
		/// </summary>
		public  bool SetTargetDate(DateTime value)
		{
			if (value > DateTime.Today)
				value = DateTime.Today;
			if (value.Equals(target_date_))
				return false;
			target_date_ = value; 
			return true;
		}

		public WidgetServices()
		{
			Graphics = CommonApp.CurrentCommonApp.getGraphicsPlatform();
			target_date_ = DateTime.Today;

            var fontName = Graphics.FontName;
			SmallFont = new Font(fontName, Graphics.XtoN(10));
			RegularFont = new Font(fontName, Graphics.XtoN(14));
			MediumFont = new Font(fontName, Graphics.XtoN(16));
			LargeFont = new Font(fontName, Graphics.XtoN(20));
			ExtraLargeFont = new Font(fontName, Graphics.XtoN(32));

		}

    }
}
