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
    /// Dashboard tile showing the latest forced vital capacity recorded on or before the selected
    /// day.
    /// </summary>
    [WidgetDef()]
    public class FVC : NControlTapView, IWidget, IDataSubscriber
    {
        /// <value>The category.</value>
        public static string Category = WidgetCategory.LUNGFUNC;
        /// <value>The title.</value>
        public static string Title = Catalog.MarkString("Forced Vital Capacity", null);
        /// <value>The description.</value>
        public static string Description = Catalog.MarkString("Displays your most recent forced vital capacity measurement", null);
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

        /// <summary>Initializes a new instance of the <see cref="FVC"/> class.</summary>
        /// <param name="factory">Factory.</param>
        public FVC(WidgetServices factory)
            : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;
            // The updater runs UpdateInner to read data and applies the returned action to the
            // tile.
            updater_ = new Updater("Forced Vital Capacity Widget", 20, UpdateInner);
            icon_ = new IconBit(Graphics, "tracker_icon_peak_flow", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont)
            {
                Text = Catalog.GetString("FVC"),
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
            // A null set of names triggers a refresh, as does a change to the "FVC" type.
            if (names == null || names.Contains("FVC"))
            {
                updater_.Run(0);
            }
        }

        /// <summary>Finalizes an instance of the <see cref="FVC"/> class.</summary>
        ~FVC()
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
            // Bound is the start of the next day, so the whole target day counts.
            DateTime date2 = date1.AddDays(1);
            var FVC = datamodel.GetLatestNumericItemForType("FVC", date2, -1);
            // Reading happens before this delegate; the delegate only updates the text bits.
            return delegate
            {
                if (FVC == null)
                {
                    // Only the text is reset, so an earlier value colour remains.
                    t2_.Text = "--";
                    AccessibilityLabel = Catalog.GetString("FVC not recorded", "Accessibility text");
                }
                else
                {
                    t2_.Text = MetaData.FVC.ToHumanString(FVC.Value);
                    // The colour is graded on the FVC value itself, falling back to the dashboard
                    // value colour.
                    t2_.Color = MetaData.FVC.ragColor(FVC.Value, Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                    AccessibilityLabel = String.Format(Catalog.GetString("FVC {0}", 
                        "Accessibility text"), MetaData.FVC.ToHumanString(FVC.Value));
                }
                // Also resets the cached layout width so the new text is positioned again on the
                // next draw.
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
            t0_.Text = Catalog.GetString("FVC");
            t0_.CenterX = width / 2;
            // Once the title passes one margin it is trimmed until it clears four margins, leaving
            // space for "...".
            if (t0_.Right > width - m)
            {
                while (t0_.Right > width - m * 4)
                {
                    // One character comes off per pass, and the title is re-centred each time
                    // because centring moves Right.
                    t0_.Text = t0_.Text.Remove(t0_.Text.Length - 1);
                    t0_.CenterX = width / 2;
                }
                t0_.Text = t0_.Text + "...";
                t0_.CenterX = width / 2;
            }
            icon_.CenterX = width / 2;
            // The value sits directly under the title, so it is placed after any truncation.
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
            // NaN never compares equal, so the next LayoutIfNecessary always runs Layout.
            layout_ = double.NaN;
        }
        #endregion

        #region widget

        /// <summary>Layout if necessary.</summary>
        /// <param name="width">Width.</param>
        protected void LayoutIfNecessary(double width)
        {
            // Skips layout when the width matches the last one laid out.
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
