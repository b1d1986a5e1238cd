using System;
using System.Collections.Generic;
using Xamarin.Forms;
using NGraphics;
using SelviTro;
using Vernacular;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
    /// <summary>
    /// Dashboard tile showing the latest FVC as a percentage of the latest "Fev1-target" reading.
    /// </summary>
    [WidgetDef()]
    public class PercentFVC : NControlTapView, IWidget, IDataSubscriber
    {
        /// <value>The category.</value>
        public static string Category = WidgetCategory.LUNGFUNC;
        /// <value>The title.</value>
        public static string Title = Catalog.MarkString("Percentage Forced Vital Capacity", null);
        /// <value>The description.</value>
        public static string Description = Catalog.MarkString("Displays your most recent Forced Vital Capacity (FVC) measurement as a percentage of your target", null);
        /// <value>The respiratory widget.</value>
        public static bool RespiratoryWidget = true;

        /// <value>More info for title etc.</value>
        private readonly IconBit icon_;

        /// <value>More info for title etc.</value>
        private readonly TextBit t0_;
        /// <value>More info for title etc.</value>
        private readonly TextBit t2_;

        /// <value>More info for title etc.</value>
        private readonly Updater updater_;
        /// <value>The factory.</value>
        protected WidgetServices Factory { get; private set; }
        /// <value>The layout.</value>
        private double MARGIN = 0.1;
        /// <value>The layout.</value>
        private double ICON_HEIGHT = 0.7;

        /// <summary>
        /// The last width laid out; NaN forces layout on first use.
        /// </summary>
        private double layout_ = double.NaN;

        /// <summary>Initializes a new instance of the <see cref="PercentFVC"/> class.</summary>
        /// <param name="factory">Factory.</param>
        public PercentFVC(WidgetServices factory)
            : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;
            // The updater runs UpdateInner to read data and applies the returned action to the
            // tile.
            updater_ = new Updater("Percent FVC Widget", 20, UpdateInner);
            icon_ = new IconBit(Graphics, "tracker_icon_peak_flow", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont)
            {
                Text = Catalog.GetString("FVC %"),
                Color = Theme.GetTheme().DashboardWidgetTrackerNameColor
            };
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont)
            {
                Text = "--",
                Color = Theme.GetTheme().NoValueTextColor
            };
            // Subscribes to data-change messages; CloseDown unsubscribes.
            MessageCenterUtils.DataUpdated(this);
            updater_.Run(0);
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Refreshes when the set is null, or when the "FVC" or "Fev1-target" data types
            // change.
            if (names == null || names.Contains("FVC") || names.Contains("Fev1-target"))
            {
                updater_.Run(0);
            }
        }

        /// <summary>Finalizes an instance of the <see cref="PercentFVC"/> class.</summary>
        ~PercentFVC()
        {
        }

        /// <summary>Close this instance.</summary>
        public void CloseDown()
        {
            MessageCenterUtils.Unsubscribe(this);
        }

        /// <summary>Gets the span.</summary>
        /// <returns>The span.</returns>
        public int GetSpan()
        {
            return 2;
        }

        /// <summary>Dates the changed.</summary>
        public void DateChanged()
        {
            updater_.Run(0);
        }

        /// <summary>Defaults the background color of the BG.</summary>
        /// <returns>The BG color.</returns>
        public Xamarin.Forms.Color DefaultBGColor()
        {
            return Theme.GetTheme().DashboardWidgetBGColor;
        }

        #region widgetmaker

        /// <summary>Updates the inner.</summary>
        /// <returns>The inner.</returns>
        private Action UpdateInner()
        {
            var datamodel = CommonApp.CurrentCommonApp.getDataModel();
            DateTime date1 = Factory.TargetDate.Date;
            // Bound is the start of the next day, so readings from the whole target day are
            // included.
            DateTime date2 = date1.AddDays(1);
            var FVC = datamodel.GetLatestNumericItemForType("FVC", date2, -1);
            // The target is looked up under "Fev1-target", the same name the subscription
            // listens for.
            var FevTarget = datamodel.GetLatestNumericItemForType("Fev1-target", date2, -1);
            return delegate
            {
                // Both values are needed; if either is missing the tile shows "--".
                if (FevTarget == null || FVC == null)
                {
                    t2_.Text = "--";
                    AccessibilityLabel = Catalog.GetString("forced vital capacity percentage of target not recorded",
                        "Accessibility text");
                }
                else
                {
                    // Worked example: an FVC of 3.0 against a target of 4.0 gives 100 * 3.0 / 4.0
                    // = 75. A zero target gives infinity.
                    double percentagetarget = 100 * FVC.Value / FevTarget.Value;
                    t2_.Text = MetaData.PERCENT_FEV.ToHumanString(percentagetarget);
                    // Unlike the other lung tiles, the colour is graded on the percentage shown.
                    t2_.Color = MetaData.PERCENT_FEV.ragColor(percentagetarget,
                    Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                    AccessibilityLabel = String.Format(Catalog.GetString("forced vital capacity {0} of target today",
                        "Accessibility text"), t2_.Text);
                }
                // Also resets the cached layout width so the new text is positioned again.
                InvalidateWidget();
            };
        }

        /// <summary>Layout the specified width.</summary>
        /// <param name="width">Width.</param>
        private void Layout(double width)
        {
            double m = NCM(MARGIN);

            icon_.Top = m;
            t0_.Top = icon_.Bottom;
            t0_.Text = Catalog.GetString("FVC %");
            t0_.CenterX = width / 2;
            // Once the title passes one margin it is trimmed until it clears four margins, leaving
            // space for "...".
            if (t0_.Right > width - m)
            {
                while (t0_.Right > width - m * 4)
                {
                    // One character comes off per pass, and the title is re-centred each time.
                    t0_.Text = t0_.Text.Remove(t0_.Text.Length - 1);
                    t0_.CenterX = width / 2;
                }
                t0_.Text = t0_.Text + "...";
                t0_.CenterX = width / 2;
            }
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }

        /// <summary>Ons the tap.</summary>
        /// <param name="point_x">Point x.</param>
        /// <param name="point_y">Point y.</param>
        public override void OnTap(double point_x, double point_y)
        {
            // Opens the breathing page for the selected day unless it is already showing.
            CommonApp.CurrentCommonApp.PushDirectIfNot<PeakFlowPage>(delegate
            {
                return new PeakFlowPage(0, Factory.TargetDate.Date, false);
            }, Direction.RightToLeft);
        }

        /// <summary>Invalidates the widget.</summary>
        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            // NaN forces Layout on the next draw.
            layout_ = double.NaN;
        }
        #endregion

        #region widget

        /// <summary>Layout if necessary.</summary>
        /// <param name="width">Width.</param>
        protected void LayoutIfNecessary(double width)
        {
            // Skips layout when the width has not changed.
            if (width != layout_)
            {
                layout_ = width;
                Layout(width);
                Invalidate();
            }
        }

        /// <summary>Draw the specified ctx and rect.</summary>
        /// <param name="ctx">Context.</param>
        /// <param name="rect">Rect.</param>
        public override void Draw(ICanvas ctx, Rect rect)
        {
            LayoutIfNecessary(rect.Width);

            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);

            Bits.DrawBits(ctx, icon_, t0_, t2_);
        }

        /// <summary>Ons the measure.</summary>
        /// <param name="widthConstraint">Width constraint.</param>
        /// <param name="heightConstraint">Height constraint.</param>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Measures at a fixed width of 1000; Draw lays out again at the real width.
            LayoutIfNecessary(1000);
            return new SizeRequest(new Size(1000, XFullHeight()));
        }
        #endregion widget
    }
}
