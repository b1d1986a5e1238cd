using System;
using System.Collections.Generic;

using Xamarin.Forms;

using NGraphics;

using Vernacular;

using SelviTro;

using Newtonsoft.Json;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;


namespace Miberio.Widgets
{
	/// <summary>
	/// Latest HbA1c measurement.
	/// </summary>
	[WidgetDef]
	public class HbA1c : NControlTapView, IWidget, IDataSubscriber
	{
		public static string Category = WidgetCategory.BIOMARKERS;
		public static string Title = Catalog.MarkString("HbA1c", null);
		public static string Description = Catalog.MarkString("Displays your most recent HbA1c measurement", null);
		/// <summary>
		/// We need a factory for creating the display elements (SVG images).
		/// </summary>
		/// <value>The factory.</value>
		protected WidgetServices Factory { get; private set; }
		/// <summary>
		/// Margin around the widget.
		/// </summary>
		private double MARGIN = 0.1;
		/// <summary>
		/// Height of the widget icon.
		/// </summary>
		private double ICON_HEIGHT = 0.7;
		/// <summary>
		/// We cache the width of the widget, to detect changes.
		/// </summary>
		private double layout_ = Double.NaN;
		/// <summary>
		/// The widget icon
		/// </summary>
		private IconBit icon_;
		private TextBit t0_;
		private TextBit t2_;
		private Updater updater_;


		/// <summary>
		/// Initializes a new instance 
		/// </summary>
		/// <param name="factory">Factory.</param>
		public HbA1c(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
			Factory = factory;
			
			// Created before subscribing, because any data notification calls updater_.Run.
			updater_ = new Updater("HbA1c Widget", 20, UpdateInner);
			
			// we create our icon once, and pass it our height. We hold the resulting IconBit in icon_.
			icon_ = new IconBit(Graphics, "tracker_icon_glucose", NCM(ICON_HEIGHT));
			
			t0_ = new TextBit(Graphics, factory.LargeFont){Text = Catalog.GetString(TrackerLabels.HBA1C), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor};
			t2_ = new TextBit(Graphics, factory.LargeFont){Text = "--", Color = Theme.GetTheme().NoValueTextColor};
			
			// we need to hear about data changes, cause we show data
			MessageCenterUtils.DataUpdated(this);

			// Runs after the text bits exist, since the update's action writes into t2_.
			updater_.Run();
		}
		
		/// <summary>
		/// Data has changed, recalculate
		/// </summary>
		public void DataUpdated (ISet<String> names, ISet<String> sources, DateTime min_date, DateTime max_date)
		{
			// Null names means a general refresh. The string must match the one in UpdateInner.
			if (names == null || names.Contains("HbA1c")) {
				updater_.Run();
			}
		}
				
		~HbA1c()
		{
		}
		
		/// <summary>
		/// Closes down the widget when we are no longer being shown.
		/// </summary>
		public void CloseDown()
		{
			MessageCenterUtils.Unsubscribe(this);
		}
		
		/// <summary>
		/// Gets the span of the widget, 1 or 2 are the only valid values.
		/// </summary>
		/// <returns>The span.</returns>
		public int GetSpan()
		{
			return 2;
		}
		
		public void DateChanged() {
			updater_.Run();
		}

		private Action UpdateInner() {
			DataModel dm = CommonApp.CurrentCommonApp.getDataModel();
			
			DateTime target = Factory.TargetDate.Date;
			// Midnight after the target day. A target of 18:45 becomes an end at the next 00:00,
			// so readings from any time on the target day are in reach.
			DateTime end = target.AddDays(1);
			NumericItem ni = dm.GetLatestNumericItemForType("HbA1c", end);

			// The lookup is done in UpdateInner. This action only updates display state from its
			// result.
			return () => {
				if (ni == null) {
					t2_.Text = "--";
					this.AccessibilityLabel = Catalog.GetString("HBA1C not recorded", "Accessibility text");
				} else {
					t2_.Text = MetaData.HBA1C.ToHumanString(ni.Value);
					// Formatted from t2_.Text, so it must follow the line that sets it.
					this.AccessibilityLabel = String.Format(Catalog.GetString("HBA1C {0}", "Accessibility text"), t2_.Text);
					t2_.Color = MetaData.HBA1C.ragColor(ni.Value, Theme.GetTheme().DashboardWidgetValueColor);
				}
				// Clears the cached width so the new text gets laid out before it is drawn.
				this.InvalidateWidget();
			};
		}
				
		/// <summary>
		/// Layout this instance.
		/// </summary>
		private void Layout (double width)
		{
			double m = NCM(MARGIN);
			icon_.Top = m;
			// Vertical chain: icon, then name, then value, each placed from the previous Bottom.
			t0_.Top = icon_.Bottom;
			t0_.CenterX = width / 2.0;
			icon_.CenterX = width / 2.0;
			t2_.Top = t0_.Bottom;
			t2_.CenterX = width / 2.0;
		}
		
		public override void OnTap (double point_x, double point_y)
		{
			IMiberioEx.PushDirectIfNot<ManualData>(CommonApp.CurrentCommonApp, () => new ManualData(null, "biomarkers"), Direction.RightToLeft);
		}

		/// <summary>
		/// We use this to invalidate our layout when the value changes.
		/// </summary>
		public void InvalidateWidget()
		{
			Invalidate();
			ForceLayout();
			// Since NaN is unequal to everything, the next layout check always passes.
			layout_ = Double.NaN;
		}
		
		/// <summary>
		/// We use this to layout ourself, but only once per size.
		/// </summary>
		/// <param name="width">Width.</param>
		protected void LayoutIfNecessary(double width)
		{
			if (width != layout_) {
				layout_ = width;
				Layout (width);
				Invalidate();
			}
		}
			
		/// <summary>
		/// Draw at the specified rect.
		/// </summary>
		/// <param name="ctx">Context.</param>
		/// <param name="rect">Rect.</param>
		public override void Draw (ICanvas ctx, Rect rect)
		{
			// Layout is checked against this rect's width before drawing.
			this.LayoutIfNecessary(rect.Width);
			// The background is drawn before the bits so they appear on top.
			Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
			Bits.DrawBits(ctx, icon_, t0_, t2_);
		}
		
		/// <summary>
		/// Implmentation of View.OnMeasure.
		/// </summary>
		/// <returns>The measure.</returns>
		/// <param name="widthConstraint">Width constraint.</param>
		/// <param name="heightConstraint">Height constraint.</param>
		protected override SizeRequest OnMeasure (double widthConstraint, double heightConstraint)
		{
			// Positions the bits at the requested width of 60 ahead of the first draw.
			this.LayoutIfNecessary(60.0);
			return new SizeRequest(new Size(60.0, this.XFullHeight()));
		}		
	}
}	
