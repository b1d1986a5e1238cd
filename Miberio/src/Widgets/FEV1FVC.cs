/*
 * Shows the FEV₁/FVC ratio for the dashboard's target date, built from the latest
 * "Forced-Exhalation-Volume" and "FVC" readings, under an icon and a label. The constructor builds
 * the drawing bits, subscribes to data-update notices and runs the Updater once. DataUpdated and
 * DateChanged run it again. UpdateInner reads both values and returns a delegate that sets the
 * value text, colour and accessibility label, then calls InvalidateWidget. InvalidateWidget clears
 * the cached layout width, so the next OnMeasure or Draw lays the bits out again before they are
 * painted.
 */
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
    /// The public static Category, Title, Description and RespiratoryWidget fields describe this
    /// widget in the widget catalogue, separately from any instance.
    /// </summary>
    [WidgetDef()]
    public class FEV1FVC : NControlTapView, IWidget, IDataSubscriber
    {
        /// <value>The category.</value>
        public static string Category = WidgetCategory.LUNGFUNC;
        /// <value>The title.</value>
        public static string Title = Catalog.MarkString("FEV1/FVC", null);
        /// <value>The description.</value>
        public static string Description = Catalog.MarkString("Displays your most recent fev1/fvc measurement", null);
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

        /// <value>The layout.</value>
        private double layout_ = double.NaN;

        /// <summary>Initializes a new instance of the <see cref="FEV1FVC"/> class.</summary>
        /// <param name="factory">Factory.</param>
        public FEV1FVC(WidgetServices factory)
            : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;
            // UpdateInner is handed over as a method group and is not called here, so the data
            // lookups happen only when the Updater is run.
            updater_ = new Updater("FEV1/FVC Widget", 20, UpdateInner);
            icon_ = new IconBit(Graphics, "tracker_icon_peak_flow", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont)
            {
                Text = Catalog.GetString("FEV₁/FVC"),
                Color = Theme.GetTheme().DashboardWidgetTrackerNameColor
            };
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont)
            {
                Text = "--",
                Color = Theme.GetTheme().NoValueTextColor
            };
            // Registers this instance for DataUpdated callbacks; CloseDown undoes this with
            // Unsubscribe(this).
            MessageCenterUtils.DataUpdated(this);
            // Fills in the value straight away, so the "--" placeholder does not stay until the
            // first data notice arrives.
            updater_.Run(0);
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // A null set of names forces a refresh, as does a change to any of the three listed
            // types. Notices about any other type are ignored.
            if (names == null || names.Contains("Peak-Flow") || names.Contains("Forced-Exhalation-Volume") || names.Contains("FVC"))
            {
                updater_.Run(0);
            }
        }

        /// <summary>Finalizes an instance of the <see cref="FEV1FVC"/> class.</summary>
        ~FEV1FVC()
        {
        }

        /// <summary>Close this instance.</summary>
        public void CloseDown()
        {
            // Drops the subscription made in the constructor.
            MessageCenterUtils.Unsubscribe(this);
        }

        /// <summary>Gets the span.</summary>
        /// <returns>The span.</returns>
        public int GetSpan()
        {
            // The widget asks for a span of 2.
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
            // Time of day is dropped: a target of 10 March 14:30 gives date1 of 10 March 00:00 and
            // date2 of 11 March 00:00, and date2 is the bound passed to both lookups.
            DateTime date1 = Factory.TargetDate.Date;
            DateTime date2 = date1.AddDays(1);
            var FEV = datamodel.GetLatestNumericItemForType("Forced-Exhalation-Volume", date2, -1);
            var FVC = datamodel.GetLatestNumericItemForType("FVC", date2, -1);
            // The delegate captures the FEV and FVC values read above, so applying it touches only
            // the bits and labels and does no data access.
            return delegate
            {
                // If either reading is missing, no ratio can be formed, so the text falls back to
                // "--".
                if (FEV == null || FVC == null)
                {
                    t2_.Text = "--";
                    AccessibilityLabel = Catalog.GetString("FEV₁/FVC not recorded", "Accessibility text");
                }
                else
                {
                    // Example: an FEV of 2.4 and an FVC of 3.0 give 0.8, which is then formatted
                    // by MetaData.FEV.ToHumanString.
                    double fev1fvc = FEV.Value / FVC.Value;
                    t2_.Text = MetaData.FEV.ToHumanString(fev1fvc);
                    // The colour comes from ragColor given FEV.Value, with the theme's value
                    // colour and NaN as the other arguments.
                    t2_.Color = MetaData.FEV.ragColor(FEV.Value, Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                    AccessibilityLabel = String.Format(Catalog.GetString("FEV₁/FVC {0}",
                        "Accessibility text"), t2_.Text);
                }
                // The text width may have changed, so the cached layout is dropped and a redraw is
                // requested.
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
            // The full label is restored first, so each layout truncates from the whole string and
            // not from an earlier shortened one.
            t0_.Text = Catalog.GetString("FEV₁/FVC");
            t0_.CenterX = width / 2;
            // Truncation starts only when the centred label crosses the right margin m. Characters
            // are then removed until it fits inside width − 4m, and "..." is added. The wider 4m
            // bound leaves room for that suffix.
            if (t0_.Right > width - m)
            {
                while (t0_.Right > width - m * 4)
                {
                    t0_.Text = t0_.Text.Remove(t0_.Text.Length - 1);
                    t0_.CenterX = width / 2;
                }
                t0_.Text = t0_.Text + "...";
                t0_.CenterX = width / 2;
            }
            icon_.CenterX = width / 2;
            // The value sits directly under the label, which sits directly under the icon.
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }

        /// <summary>Ons the tap.</summary>
        /// <param name="point_x">Point x.</param>
        /// <param name="point_y">Point y.</param>
        public override void OnTap(double point_x, double point_y)
        {
            // The page is built inside a delegate, for the current target date, and slides in
            // right to left.
            CommonApp.CurrentCommonApp.PushDirectIfNot<PeakFlowPage>(delegate 
            { return new PeakFlowPage(0, Factory.TargetDate.Date, false);
            }, Direction.RightToLeft);
        }

        /// <summary>Invalidates the widget.</summary>
        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            // NaN is unequal to every double, so setting layout_ to NaN makes the next
            // LayoutIfNecessary call always run Layout.
            layout_ = double.NaN;
        }
        #endregion

        #region widget
        /// <summary>Layout if necessary.</summary>
        /// <param name="width">Width.</param>
        protected void LayoutIfNecessary(double width)
        {
            // Layout runs only when the width differs from the last one laid out, so repeated
            // draws at one width reuse the positions.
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
            // Measuring lays out at a fixed width of 1000. A later Draw with the real rect width
            // differs from that and lays out again.
            LayoutIfNecessary(1000);
            return new SizeRequest(new Size(1000, XFullHeight()));
        }
        #endregion widget
    }
}
