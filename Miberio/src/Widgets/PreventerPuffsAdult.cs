/*
 * A tile with a span of 2 that shows how many preventer doses fall on the factory's target date.
 * The constructor registers for data-updated callbacks and starts a first load through an Updater.
 * DataUpdated (for prescription-related names) and DateChanged run it again. UpdateInner does the
 * data work and returns an Action that rebuilds the count text, sets the accessibility label and
 * invalidates the view. Besides counting, it swaps the icon to match the prescriptions that are
 * not completed.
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
    public class PreventerPuffsAdult : NControlTapView, IWidget, IDataSubscriber
    {
        public static string Category = WidgetCategory.ASTHMA;
        public static string Title = Vernacular.Catalog.MarkString("Preventer Puffs");
        public static string Description = Vernacular.Catalog.MarkString("Displays today's preventer puffs");
        protected WidgetServices Factory { get; private set; }
        IconBit icon_;
        TextBit t0_, t2_;
        /// <summary>
        /// Built with a name, the number 20 and UpdateInner; each Run(0) call triggers a reload.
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

        public PreventerPuffsAdult(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;
            updater_ = new Updater("Preventer Puffs Small", 20, UpdateInner);
            pr_manager = new PrescriptionManager();
            this.icon_ = new IconBit(this.Graphics, "preventer", NCM(ICON_HEIGHT));
            t0_ = new TextBit(this.Graphics, factory.LargeFont) { Text = "Preventer Puffs", Color = Theme.GetTheme().PageTextColor.ToNGraphics() };
            // Placeholder shown until the first load's Action replaces t2_.
            t2_ = new TextBit(this.Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };
            // Registers this object for the DataUpdated callback; CloseDown removes it.
            MessageCenterUtils.DataUpdated(this);
            updater_.Run(0);
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // A null set is treated as "anything may have changed" and reloads. Otherwise only the
            // six prescription names trigger a reload, and other data is ignored.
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
        ~PreventerPuffsAdult()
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
        /// The day window runs from midnight of the target date to the next midnight. For example,
        /// a target of 14:30 on some day gives 00:00 that day to 00:00 the next day. Each
        /// prescription that is not completed replaces icon_, so the last one in the list decides
        /// the icon. If all are completed, the previous icon stays, which is "preventer" at first.
        /// </summary>
        private Action UpdateInner()
        {
            DateTime first = Factory.TargetDate.Date;
            DateTime latest = first.AddDays(1);
            pr_objs = pr_manager.PrescriptionsOfType(MedicationTypes.PREVENTER);
            foreach (PrescriptionObject pr_obj in pr_objs)
            {
                if (!pr_obj.completed)
                {
                    // Batches are refreshed only for prescriptions that are not completed, and
                    // this happens before the day's doses are counted.
                    pr_manager.UpdateBatches(pr_obj);

                    icon_ = new IconBit(this.Graphics, GetDefaultPreventerIcon(pr_obj), NCM(ICON_HEIGHT));
                }
            }

            doses = pr_manager.PrescriptionDosesForDay(MedicationTypes.PREVENTER, first, latest);

            return () => {
                String st = "--";
                Color c = Theme.GetTheme().NoValueTextColor;
                // Zero shows "--" in the no-value colour, yet the accessibility label still reads
                // the number, for example "Preventer Puffs 0".
                if (doses > 0)
                {
                    st = doses.ToString();
                    c = Theme.GetTheme().PageTextColor.ToNGraphics();
                }
                t2_ = new TextBit(this.Graphics, this.Factory.ExtraLargeFont) { Text = st, Color = c };
                AccessibilityLabel = String.Format(Vernacular.Catalog.GetString("Preventer Puffs {0}", "Accessibility text"), doses.ToString());
                // This resets layout_, so the next Draw lays out the new t2_ and any swapped icon.
                InvalidateWidget();
            };
        }

        /// <summary>
        /// Compares the lower-cased name with two exact names for coloured icons; any other name,
        /// including one with extra spaces, gets the plain icon.
        /// </summary>
        private String GetDefaultPreventerIcon(PrescriptionObject pr_obj)
        {
            if (pr_obj.name.ToLower() == "seretide")
            {
                return "preventer_purple";
            }
            if (pr_obj.name.ToLower() == "flixotide")
            {
                return "preventer_orange";
            }
            return "preventer";
        }
        /// <summary>
        /// A centred vertical stack: icon at the top margin, label under it and count under the
        /// label; the width only sets the horizontal centre.
        /// </summary>
        void Layout(double width)
        {
            double margin = NCM(MARGIN);
            icon_.Top = margin;
            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;

        }
        /// <summary>
        /// Each tap pushes a new clicker page.
        /// </summary>
        public override void OnTap(double point_x, double point_y)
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
        /// Re-runs Layout only when the width differs from the last one; NaN after InvalidateWidget
        /// always differs.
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
        /// Lays out at width 60 and asks for full height, so a Draw at another width runs Layout
        /// again.
        /// </summary>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            LayoutIfNecessary(60);
            return new SizeRequest(new Size(60, XFullHeight()));
        }
    }
}
