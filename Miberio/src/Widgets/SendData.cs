/*
 * Shows upload and sync status and starts a sync when tapped. It listens for data updates,
 * upload-status changes and sync completion, and each of these re-runs the Updater. UpdateInner
 * takes a snapshot of the pending upload count and the synchroniser state, then returns a delegate
 * that writes a status line. A pending count wins over the sync state. Otherwise the line reads
 * "Up to date" when the synchroniser is idle, or shows a label for its state. OnTap kicks the
 * synchroniser and shows "Synchronising..." at once, until the next update replaces it.
 */
using System;
using Xamarin.Forms;
using NGraphics;
using SelviTro;
using Vernacular;
using System.Collections.Generic;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
    /// <summary>
    /// Listed under the MANAGE category, unlike the lung-function widgets.
    /// </summary>
    [WidgetDef()]
    public class SendData : NControlTapView, IWidget, IDataSubscriber, IUploadStatusSubscriber, ISyncCompleteSubscriber
    {
        /// <value>The category.</value>
        public static string Category = WidgetCategory.MANAGE;
        /// <value>The title.</value>
        public static string Title = Catalog.MarkString("Send Data", null);
        /// <value>The description.</value>
        public static string Description = Catalog.MarkString("Send Data", null);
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
        private double MARGIN = 0.2;
        /// <value>The layout.</value>
        private double ICON_HEIGHT = 0.7;

        /// <value>The layout.</value>
        private double layout_ = double.NaN;

        /// <summary>Initializes a new instance of the <see cref="SendData"/> class.</summary>
        /// <param name="factory">Factory.</param>
        public SendData(WidgetServices factory)
            : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;
            updater_ = new Updater("Send Data Widget", 20, UpdateInner);
            // The icon is sized from ICON_HEIGHT. Layout places it MARGIN (0.2 here) from the top.
            icon_ = new IconBit(Graphics, "cloud_arrow", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont)
            {
                Text = "Send Data now",
                Color = Theme.GetTheme().NoValueTextColor
            };
            // The status line starts as "Last Updated: now" in green, until the first update run
            // overwrites it.
            t2_ = new TextBit(Graphics, factory.MediumFont)
            {
                Text = Catalog.GetString("Last Updated: now"),
                Color = Colors.A8_CAREPLANGREEN_N
            };
            // Three subscriptions follow: data updates, sync completion and upload status. Each
            // ends in a call that runs the Updater.
            MessageCenterUtils.DataUpdated(this);

            MessageCenterUtils.SubscribeToSyncComplete(this);
            MessageCenterUtils.SubscribeToUploadStatus(this);
            updater_.Run(0);
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Only a null set of names or a change to "Appetite" triggers a refresh here.
            if (names == null || names.Contains("Appetite"))
            {
                updater_.Run(0);
            }
        }

        /// <summary>Finalizes an instance of the <see cref="SendData"/> class.</summary>
        ~SendData()
        {
        }

        /// <summary>Close this instance.</summary>
        public void CloseDown()
        {
            // CloseDown makes a single Unsubscribe(this) call for this instance.
            MessageCenterUtils.Unsubscribe(this);
        }

        /// <summary>Gets the span.</summary>
        /// <returns>The span.</returns>
        public int GetSpan()
        {
            // Same span of 2 as the other dashboard widgets.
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
            DateTime date2 = date1.AddDays(1);
            // The count and the state are read together before the delegate is built, so the text
            // it writes comes from one consistent snapshot.
            var uploadsPending = CommonApp.CurrentCommonApp.getDataModel().GetUploadCount();
            var currentStatus = CommonApp.CurrentCommonApp.getSynchroniser().GetState();
            return delegate
            {
                // Any pending upload (count ≥ 1) is shown in red as "N to upload", whatever the
                // synchroniser is doing.
                if (uploadsPending >= 1)
                {
                    t2_.Text = Catalog.Format("{0} to upload", uploadsPending.ToString());
                    t2_.Color = Colors.A8_CAREPLANRED_N;
                    t2_.Font.WithWeight("500");
                    AccessibilityLabel = String.Format(Catalog.GetString("Send Data. {0} items to upload"), uploadsPending.ToString());
                }
                else
                {
                    // The green branch: with nothing pending, idle means up to date, and any other
                    // state is shown by its label.
                    if (currentStatus == SynchroniserState.IDLE)
                    {
                        t2_.Text = Catalog.GetString("Up to date");
                        AccessibilityLabel = String.Format(Catalog.GetString("Send Data. Up to date"));
                    }
                    else
                    {
                        string desc = SynchroniserLabels.LabelForState(currentStatus);
                        // The accessibility label is built before truncation, so screen readers
                        // get the full state description.
                        AccessibilityLabel = String.Format(Catalog.GetString("Send Data. {0}"), desc);
                        // Example: a 20-character label is cut to its first 16 characters plus
                        // "...", which is 19 characters shown.
                        if (desc.Length > 16)
                        {
                            desc = String.Format("{0}...", desc.Substring(0, 16));
                        }
                        t2_.Text = desc;
                    }
                    t2_.Color = Colors.A8_CAREPLANGREEN_N;
                    t2_.Font.WithWeight("500");
                }
                InvalidateWidget();
            };
        }

        /// <summary>Layout the specified width.</summary>
        /// <param name="width">Width.</param>
        private void Layout(double width)
        {
            double m = NCM(MARGIN);
            icon_.Top = m;
            // The fixed offsets of 5 and 4 add a little gap between the icon, the title and the
            // status line.
            t0_.Top = icon_.Bottom + 5;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom + 4;
            t2_.CenterX = width / 2;
        }

        /// <summary>Ons the tap.</summary>
        /// <param name="point_x">Point x.</param>
        /// <param name="point_y">Point y.</param>
        public override void OnTap(double point_x, double point_y)
        {
            // Starts a synchroniser run with fixed flags; the widget does not wait for it to
            // finish.
            CommonApp.CurrentCommonApp.getSynchroniser().kick(false, false, true, true, false);
            // Gives immediate feedback. UploadStatusChanged or SyncComplete later re-runs the
            // Updater and replaces this text.
            t2_.Text = "Synchronising...";
            InvalidateWidget();
        }

        /// <summary>Invalidates the widget.</summary>
        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            layout_ = double.NaN;
        }
        #endregion

        #region widget

        /// <summary>Layout if necessary.</summary>
        /// <param name="width">Width.</param>
        protected void LayoutIfNecessary(double width)
        {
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
            // Unlike the lung-function widgets, this one measures and lays out at a width of 60.
            // Draw relayouts at the real width.
            LayoutIfNecessary(60);
            return new SizeRequest(new Size(60, XFullHeight()));
        }

        /// <summary>Uploads the status changed.</summary>
        public void UploadStatusChanged()
        {
            // Upload-status notices refresh the pending count shown.
            updater_.Run(0);
        }

        /// <summary>Syncs the complete.</summary>
        public void SyncComplete()
        {
            // Sync completion refreshes the line, which replaces any "Synchronising..." text.
            updater_.Run(0);
        }
        #endregion

    }
}
