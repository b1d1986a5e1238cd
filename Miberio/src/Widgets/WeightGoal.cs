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
	/// Latest weight goal.
	/// </summary>
	[WidgetDef]
	public class WeightGoal : NControlTapView, IWidget, IDataSubscriber, IParamSubscriber
	{
		public static string Category = WidgetCategory.BODY_COMPOSITION;
		public static string Title = Catalog.MarkString("Weight Change", null);
		public static string Description = Catalog.MarkString("Displays weight change since you set your goal", null);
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
		/// Height of the weight icon.
		/// </summary>
		private double ICON_HEIGHT = 0.6;
		/// <summary>
		/// We cache the width of the widget, to detect changes.
		/// </summary>
		private double layout_ = Double.NaN;
		/// <summary>
		/// The weight icon
		/// </summary>
		private IconBit icon_;
		private TextBit t0_;
		private TextBit t0a_;
		private TextBit t1_;
		private TextBit t2_;
		private Updater updater_;

		/// <summary>
		/// Initializes a new instance of the <see cref="Miberio.Widgets.WeightGoal"/> class.
		/// </summary>
		/// <param name="factory">Factory.</param>
		public WeightGoal(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
			Factory = factory;
			
			// Created before the subscriptions, since both handlers call updater_.Run.
			updater_ = new Updater("Weight Goal Widget", 20, UpdateInner);

			// we create our icon once, and pass it our height. We hold the resulting IconBit in icon_.
			icon_ = new IconBit(Graphics, "tracker_icon_weight", NCM(ICON_HEIGHT));
			
			t0_ = new TextBit(Graphics, factory.MediumFont){Text = Catalog.GetString("Weight"), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor};
			t0a_ = new TextBit(Graphics, factory.MediumFont){Text = Catalog.GetString("Change"), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor};
			t1_ = new TextBit(Graphics, factory.ExtraLargeFont){Text = "--", Color = Theme.GetTheme().NoValueTextColor};
			// No initial text. It is filled by the first update for either outcome.
			t2_ = new TextBit(Graphics, factory.SmallFont);
			
			// we need to hear about data and params changes, cause we show data
			MessageCenterUtils.DataUpdated(this);
			// Weight unit preferences change how the delta is formatted, so they also trigger an
			// update.
			MessageCenterUtils.ParamsUpdated(this);
			
			// Runs after all four text bits exist, because the update's action writes t1_ and t2_.
			updater_.Run();
		}
		
		/// <summary>
		/// Data has changed, recalculate
		/// </summary>
		public void DataUpdated (ISet<String> names, ISet<String> sources, DateTime min_date, DateTime max_date)
		{
			// Either a new weight or a new goal changes the delta. Null names refreshes as well.
			if (names == null || names.Contains("Weight") || names.Contains("Weight-Goal")) {
				updater_.Run();
			}
		}
		
		/// <summary>
		/// Param has changed, recalculate
		/// </summary>
		public void ParamsUpdated (ISet<String> names)
		{
			// Both the general and the weight-specific unit settings rerun the update.
			if (names == null || names.Contains("user-units") || names.Contains("user-weight-units")) { // check null because performance measurement calls with null
				updater_.Run();
			}
		}
		
		~WeightGoal()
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
			
			// The goal is looked up up to the next midnight, so a goal recorded during the target
			// day is included.
			JsonItem json_item = dm.GetLatestJsonItemForType("Weight-Goal", target.AddDays(1));
			Event evt = null;
			WeightGoalObject wgo = null;
			Double current_weight = 0;
			if (json_item != null) {
				// The goal's active period comes from its event, found through the JSON item's
				// Guid.
				evt = dm.GetEventByGuid(json_item.Guid);
			}
			// The goal counts only if its event covers the whole target day: it starts at or
			// before the target's midnight and ends no earlier than the next midnight. Otherwise
			// wgo stays null and "Not Started" is shown.
			if (evt != null && evt.EndDate >= target.AddDays(1) && evt.StartDate <= target) {
				// A value that fails to deserialize leaves wgo null, so the widget shows the
				// no-goal state.
				try {
					wgo = JsonConvert.DeserializeObject<WeightGoalObject>(json_item.Value);
					// Starts at the goal's start weight so the delta is 0 when no weight reading
					// is found.
					current_weight = wgo.start_weight;
				} catch (Exception) {
				}
			}
			// The latest weight up to the end of the target day replaces the start weight when
			// present.
			NumericItem weight_item = dm.GetLatestNumericItemForType("Weight", target.AddDays(1));
			if (weight_item != null) {
				current_weight = weight_item.Value;
			}
			
			return () => {
				// Font and color are set in both branches because either state can follow the
				// other on later updates.
				if (wgo == null) {
					t1_.Text = Catalog.GetString("Not Started", "Weight Goal widget line 1, big text");
					t2_.Text = Catalog.GetString("Tap here to set a goal", "Weight Goal widget line 2, small text");
					t1_.Font = Factory.MediumFont;
					t1_.Color = t2_.Color = Theme.GetTheme().NoValueTextColor;
					this.AccessibilityLabel = Catalog.GetString("Tap to set a weight goal", "Accessibility text");
				} else {
					// For example, a start weight of 80.0 and a latest weight of 78.5 give a delta
					// of -1.5. Only positive deltas get a "+" prefix, and a delta of 0 gets none.
					Double delta = current_weight - wgo.start_weight;
					String delta_text = MetaData.WEIGHT.ToHumanString(delta);
					if (delta > 0) {
						delta_text = "+" + delta_text;
					}
					t1_.Text = delta_text;
					t1_.Font = Factory.LargeFont;
					t1_.Color = Theme.GetTheme().DashboardWidgetValueColor;
					t2_.Text = Catalog.GetString("Since goal set");
					t2_.Color = Theme.GetTheme().DashboardWidgetTrackerNameColor;
				}
				// Resets layout_ so the new text and font size are laid out on the next draw.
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
			icon_.Left = m;
			// The two name lines sit right of the icon. The first aligns with its top and the
			// second with its bottom.
			t0_.Top = icon_.Top;
			t0_.Left = icon_.Right + m;
			t0a_.Bottom = icon_.Bottom;
			t0a_.Left = icon_.Right + m;
			t1_.Top = icon_.Bottom + m;
			t1_.CenterX = width / 2.0;
			t2_.Top = t1_.Bottom + 3;
			t2_.CenterX = width / 2.0;
		}
		
		/// <summary>
		/// If someone taps on us, we bring up the weight goal page.
		/// </summary>
		/// <param name="point_x">Point x.</param>
		/// <param name="point_y">Point y.</param>
		public override void OnTap(double point_x, double point_y)
		{
			IMiberioEx.PushDirectIfNot<WeightGoalPage>(CommonApp.CurrentCommonApp, () => new WeightGoalPage(Factory.TargetDate.Date),
				Direction.RightToLeft);
		}

		/// <summary>
		/// We use this to invalidate our layout when we change weights.
		/// </summary>
		public void InvalidateWidget()
		{
			Invalidate();
			ForceLayout();
			// NaN never equals a width, so the next LayoutIfNecessary always lays out.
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
			// Positions are refreshed for this width before anything is drawn.
			this.LayoutIfNecessary(rect.Width);
			Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
			Bits.DrawBits(ctx, icon_, t0_, t0a_, t1_, t2_);
		}
		
		/// <summary>
		/// Implmentation of View.OnMeasure.
		/// </summary>
		/// <returns>The measure.</returns>
		/// <param name="widthConstraint">Width constraint.</param>
		/// <param name="heightConstraint">Height constraint.</param>
		protected override SizeRequest OnMeasure (double widthConstraint, double heightConstraint)
		{
			// Lays out at 60 so all five bits have positions before the first draw.
			this.LayoutIfNecessary(60.0);
			return new SizeRequest(new Size(60.0, this.XFullHeight()));
		}		
	}
}	
