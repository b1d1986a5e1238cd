/*
 * A tile with a span of 2 that shows the count of reliever doses on the factory's target date.
 * Loads run through an Updater on construction, on DateChanged and on prescription-related
 * DataUpdated callbacks. UpdateInner refreshes batches and counts doses, then returns an Action
 * that rebuilds the count text, sets the accessibility label and invalidates the view. The icon
 * stays fixed, and a count of zero shows "--".
 */
using System;
using NGraphics;
using SelviTro;
using Xamarin.Forms;
using System.Collections.Generic;
using Color = NGraphics.Color;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class RelieverPuffsAdult : NControlTapView, IWidget, IDataSubscriber
    {
        public static string Category = WidgetCategory.ASTHMA;
        public static string Title = Vernacular.Catalog.MarkString("Reliever Puffs");
        public static string Description = Vernacular.Catalog.MarkString("Displays today's reliever puffs");

        protected WidgetServices Factory { get; private set; }
        IconBit icon_;
        TextBit t0_,t2_;
        /// <summary>
        /// Built with a name, the number 20 and UpdateInner; each Run(0) call starts a reload.
        /// </summary>
        Updater updater_;
        PrescriptionManager pr_manager;
        List<PrescriptionObject> pr_objs;
        /// <summary>
        /// Written by UpdateInner and read by the Action it returns.
        /// </summary>
        int doses;

        private double MARGIN = 0.1;
        private double ICON_HEIGHT = 0.7;

        public RelieverPuffsAdult(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;
            updater_ = new Updater ("Reliever Puffs Small", 20, UpdateInner);
            pr_manager = new PrescriptionManager();
            this.icon_ = new IconBit (this.Graphics, "reliever", NCM(ICON_HEIGHT));
            t0_ = new TextBit (this.Graphics, factory.LargeFont) { Text = "Reliever Puffs", Color = Theme.GetTheme().PageTextColor.ToNGraphics() };
            // Placeholder shown until the first load's Action replaces t2_.
            t2_ = new TextBit (this.Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };
            MessageCenterUtils.DataUpdated (this);
            updater_.Run (0);
        }
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // A null set reloads as if everything changed; otherwise only the six prescription
            // names trigger a reload.
            if (names == null || 
                names.Contains("Prescription") || 
                names.Contains("Prescription-Dose") ||
                names.Contains("Prescription-Batch") ||
                names.Contains("Prescription-Complete") ||
                names.Contains("Prescription-Schedule") ||
                names.Contains("Prescription-Batch-Complete"))
            {
                updater_.Run(0);
            }
        }
        ~RelieverPuffsAdult ()
        {
        }
        public void CloseDown()
        {
            MessageCenterUtils.Unsubscribe(this);
        }
        public int GetSpan()
        {
            return 2;
        }
        public void DateChanged()
        {
            updater_.Run(0);
        }
        /// <summary>
        /// Counts doses from midnight of the target date up to the next midnight. For example, a
        /// target of 09:10 covers that whole calendar day.
        /// </summary>
        private Action UpdateInner()
        {
            DateTime first = Factory.TargetDate.Date;
            DateTime latest = first.AddDays(1);
            pr_objs = pr_manager.PrescriptionsOfType(MedicationTypes.RELIEVER);
            foreach (PrescriptionObject pr_obj in pr_objs)
            {
                // Batches are refreshed for every reliever prescription, completed ones included,
                // before counting.
                pr_manager.UpdateBatches(pr_obj);

            }
            doses = pr_manager.PrescriptionDosesForDay(MedicationTypes.RELIEVER, first, latest);

            return () => {
                String st = "--";
                Color c = Theme.GetTheme().NoValueTextColor;
                // Counts of zero or below show "--" in the no-value colour; the accessibility
                // label always carries the raw number.
                if (doses > 0)
                {
                    st = doses.ToString();
                    c = Theme.GetTheme().PageTextColor.ToNGraphics();
                }
                t2_ = new TextBit(this.Graphics, this.Factory.ExtraLargeFont) { Text = st, Color = c };
                AccessibilityLabel = String.Format(Vernacular.Catalog.GetString("Reliever Puffs {0}", "Accessibility text"), doses.ToString());
                // Resets layout_, so the next Draw positions the new t2_.
                InvalidateWidget();
            };
        }
        /// <summary>
        /// A centred vertical stack: icon at the top margin, then the label, then the count.
        /// </summary>
        void Layout(double width)
        {
            double margin = NCM(MARGIN);
            icon_.Top = margin;
            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width /2 ;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2 ;
            
        }
        /// <summary>
        /// Each tap pushes a new clicker page, whatever the data.
        /// </summary>
        public override void OnTap (double point_x, double point_y)
        {
            CommonApp.CurrentCommonApp.PushDirect(new PuffClickerPage(), Direction.RightToLeft);
        }
        public void InvalidateWidget()
        {
            Invalidate();
            base.ForceLayout();
            layout_ = Double.NaN;
        }
        double layout_ = Double.NaN;
        /// <summary>
        /// Layout only re-runs when the width changes; the NaN set by InvalidateWidget always
        /// forces it.
        /// </summary>
        protected void LayoutIfNecessary(double width)
        {
            if (width != layout_)
            {
                layout_ = width;
                Layout(width);
                Invalidate();
            }
        }
        public override void Draw(ICanvas ctx, Rect rect)
        {
            LayoutIfNecessary(rect.Width);
            Theme.GetTheme().DrawWidgetBackground(this.Factory.Graphics, ctx, rect);
            Bits.DrawBits(ctx, icon_, t0_, t2_)
            ;
        }
        /// <summary>
        /// Lays out at width 60 and asks for full height; a later Draw at the real width re-runs
        /// Layout.
        /// </summary>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            LayoutIfNecessary(60);
            return new SizeRequest(new Size(60, XFullHeight()));
        }
    }
}
