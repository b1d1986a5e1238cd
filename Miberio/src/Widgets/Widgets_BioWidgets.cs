/*
 * Six dashboard tiles, each showing one body measure for the dashboard's target date: heart rate,
 * oxygen, BMI, base metabolic rate, body fat and bone mass. All six follow one pattern. Each
 * constructor builds an icon, a label and a value text, subscribes to change messages and starts
 * its Updater. DataUpdated, DateChanged and, for BMR, ParamsUpdated rerun that Updater.
 * UpdateInner reads the data model and returns an action that writes the value, its color and the
 * accessibility label, then calls InvalidateWidget. That clears the cached layout width so the
 * next Draw reruns Layout before painting, and a tap pushes a detail page for the target date.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using NGraphics;
using Vernacular;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
    /// <summary>
    /// Heart-rate tile. Unlike the others, it remembers where its last reading came from, so a tap
    /// can open the matching detail page.
    /// </summary>
    [ WidgetDef ]
    public class Pulse : NControlTapView, IWidget, IDataSubscriber
    {
        public static string Category = WidgetCategory.CARDIO;
        public static string Title = Catalog.MarkString("Heart Rate");
        public static string Description = Catalog.MarkString("Displays your most recent heart rate measurement");

        /// <summary>
        /// Supplies the fonts, the graphics and the TargetDate whose day every query and every
        /// tapped page uses.
        /// </summary>
        protected WidgetServices Factory { get; private set; }

        /// <summary>
        /// The three drawn items are stacked top to bottom: icon, label t0_ and value t2_. Layout
        /// positions them and Draw paints them in that order.
        /// </summary>
        private IconBit         icon_;
        private TextBit         t0_;
        private TextBit         t2_;
        private Updater         updater_;

        private double          MARGIN      = 0.1;          // in inches
        private double          ICON_HEIGHT = 0.7;          // in inches
        /// <summary>
        /// NaN never equals any width, so storing NaN here forces the next LayoutIfNecessary call
        /// to lay out again.
        /// </summary>
        private double          layout_     = double.NaN;   // width for which we are laid out
        /// <summary>
        /// Holds "bloodpressure" only when the latest pulse reading came from that source; OnTap
        /// branches on it.
        /// </summary>
        private string          hr_source   = "";

        public Pulse(WidgetServices factory): base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            // The Updater wraps UpdateInner, and every refresh path in this class goes through
            // updater_.Run.
            updater_ = new Updater("Heart Rate Widget", 20, UpdateInner);

            icon_ = new IconBit(Graphics, "tracker_icon_pulse", NCM(ICON_HEIGHT));
                
            // The value starts as the placeholder "--" in the no-value color until the first
            // update fills in a reading.
            t0_  = new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.PULSE), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            t2_  = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            // Registers for data-change messages, which arrive in DataUpdated. The Unsubscribe
            // call in CloseDown is the matching release.
            MessageCenterUtils.DataUpdated(this);
            // Loads the first value right away rather than waiting for a change message.
            updater_.Run();
        }
        
        /// <summary>
        /// A null name set is treated as "anything may have changed". Otherwise only a change to
        /// the "Pulse" series triggers a refresh; sources and the date range are not looked at.
        /// </summary>
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            if(names == null || names.Contains("Pulse"))
            {
                updater_.Run();
            }
        }
        
        ~Pulse()
        {
        }
        
        /// <summary>
        /// Removes the subscription made in the constructor, so DataUpdated is no longer driven for
        /// this tile.
        /// </summary>
        public void CloseDown()
        {
            MessageCenterUtils.Unsubscribe(this);
        }

        public int GetSpan()
        {
            return 2;
        }

        /// <summary>
        /// Called when the dashboard's target date moves, so the reading is looked up again for the
        /// new day.
        /// </summary>
        public void DateChanged()
        {
            updater_.Run();
        }

        /// <summary>
        /// Reads the data model first and returns an action that applies the result to the text
        /// bits. The lookup and the visual update are therefore separate steps, both run through
        /// updater_.
        /// </summary>
        private Action UpdateInner() {
            var dm       = CommonApp.CurrentCommonApp.getDataModel();

            var date     = Factory.TargetDate.Date;
            // The bound is the midnight after the target day. For a target of the 5th, end_date is
            // the 6th at 00:00, so a reading from late on the 5th is still in range.
            var end_date = date.AddDays(1);
            var hr       = dm.GetLatestNumericItemForType("Pulse", end_date);

            // Cleared before the returned action runs. A tap that lands between lookup and apply
            // therefore takes the pulse-oximeter branch.
            hr_source = "";
            return () => {
                if (hr == null)
                {
                    t2_.Text  = "--";
                    AccessibilityLabel = Catalog.GetString("Heart rate not recorded", "Accessibility text");
                }
                else
                {
                    t2_.Text = MetaData.PULSE.ToHumanString(hr.Value);
                    t2_.Color = MetaData.PULSE.ragColor(hr.Value, Theme.GetTheme().DashboardWidgetValueColor, double.NaN);

                    // Any source other than "bloodpressure" is stored as empty, so OnTap needs
                    // only a two-way check.
                    hr_source = hr.Source == "bloodpressure" ? "bloodpressure" : "";

                    AccessibilityLabel = string.Format(Catalog.GetString("Heart rate {0}", "Accessibility text"), t2_.Text);
                }
                // Resets the cached layout width, so the value text, whose width may have changed,
                // is centered again on the next draw.
                InvalidateWidget();
            };
        }

        /// <summary>
        /// Vertical order matters: t0_ is placed at icon_.Bottom and t2_ at t0_.Bottom, so the
        /// icon's Top must be set first. Centering on width / 2 does not depend on order.
        /// </summary>
        private void Layout(double width)
        {
            var margin = NCM(MARGIN);

            icon_.Top = margin;

            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;

            icon_.CenterX = width / 2;

            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }  

        /// <summary>
        /// The tap point is ignored, so the whole tile acts as one button. The page is handed over
        /// as a lambda that builds it, not as an instance.
        /// </summary>
        public override void OnTap(double point_x, double point_y)
        {
            if (hr_source == "bloodpressure")
            {
                CommonApp.CurrentCommonApp.PushDirectIfNot<BloodPressurePage>(() => BloodPressurePage.Summary(Factory.TargetDate.Date), Direction.RightToLeft);
            }
            else
            {
                CommonApp.CurrentCommonApp.PushDirectIfNot<PulseOxPage>(() => new PulseOxPage(0, Factory.TargetDate.Date), Direction.RightToLeft);
            }
        }

        /// <summary>
        /// Requests a repaint and a new layout pass, and marks the cached layout as stale with NaN.
        /// </summary>
        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            layout_ = double.NaN;
        }

        /// <summary>
        /// Lays out only when the width differs from the last one used. With layout_ at NaN the
        /// comparison is always true, so a freshly invalidated tile always lays out.
        /// </summary>
        protected void LayoutIfNecessary(double width)
        {
            if(width != layout_)
            {
                layout_ = width;
                Layout(width);
                Invalidate();
            }
        }    

        public override void Draw(ICanvas ctx, Rect rect)
        {
            // Lays out for the real drawn width first, so positions match rect even when OnMeasure
            // laid out at a different width.
            LayoutIfNecessary(rect.Width);
            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
            Bits.DrawBits(ctx, icon_, t0_, t2_);
        }
        
        /// <summary>
        /// Both constraints are ignored. The tile asks for a fixed width of 60 with XFullHeight,
        /// and lays out at 60 so the bits have positions before the first draw.
        /// </summary>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint) 
        {
            LayoutIfNecessary(60);
            return new SizeRequest(new Size(60, XFullHeight()));
        }
    }


    /// <summary>
    /// Oxygen tile with the same lifecycle as Pulse. It reads the "Oxygen" series and opens the
    /// pulse-oximeter page on every tap.
    /// </summary>
    [ WidgetDef ]
    public class Oxygen : NControlTapView, IWidget, IDataSubscriber
    {
        public static string Category = WidgetCategory.LUNGFUNC;
        public static string Title = Catalog.MarkString("Oxygen");
        public static string Description = Catalog.MarkString("Displays your most recent oxygen measurement");

        protected WidgetServices Factory { get; private set; }

        private IconBit         icon_;
        private TextBit         t0_;
        private TextBit         t2_;
        private Updater         updater_;

        private double          MARGIN      = 0.1;          // in inches
        private double          ICON_HEIGHT = 0.7;          // in inches
        private double          layout_     = double.NaN;   // width for which we are laid out

        public Oxygen(WidgetServices factory): base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            updater_ = new Updater("Oxygen Widget", 20, UpdateInner);
        
            icon_ = new IconBit(Graphics, "tracker_icon_spo2", NCM(ICON_HEIGHT));
                
            t0_  = new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.OXYGEN), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            t2_  = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            updater_.Run();
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Only a change to the "Oxygen" series, or a null set meaning everything, causes a new
            // lookup.
            if(names == null || names.Contains("Oxygen"))
            {
                updater_.Run();
            }
        }
        
        ~Oxygen()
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
            updater_.Run();
        }

        /// <summary>
        /// Same two-step shape as Pulse's UpdateInner, but without any source tracking.
        /// </summary>
        private Action UpdateInner() {
            var dm       = CommonApp.CurrentCommonApp.getDataModel();

            var date     = Factory.TargetDate.Date;
            var end_date = date.AddDays(1);
            var view     = dm.GetLatestNumericItemForType("Oxygen", end_date);

            return () => {
                if (view == null)
                {
                    t2_.Text  = "--";
                    AccessibilityLabel = Catalog.GetString("Oxygen saturation not recorded", "Accessibility text");
                }
                else
                {
                    // ToHumanString formats the raw value for display. The accessibility label
                    // below reuses that same formatted text, so screen readers announce exactly
                    // what is shown.
                    t2_.Text = MetaData.OXYGEN.ToHumanString(view.Value);
                    t2_.Color = MetaData.OXYGEN.ragColor(view.Value, Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                    AccessibilityLabel = string.Format(Catalog.GetString("Oxygen saturation {0}", "Accessibility text"), t2_.Text);
                }
                InvalidateWidget();
            };
        }

        private void Layout(double width)
        {
            var margin = NCM(MARGIN);

            icon_.Top = margin;

            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;

            icon_.CenterX = width / 2;

            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }  

        public override void OnTap(double point_x, double point_y)
        {
            // There is no source check here, unlike Pulse: the same PulseOxPage for the target
            // date opens each time.
            CommonApp.CurrentCommonApp.PushDirectIfNot<PulseOxPage>(() => new PulseOxPage(0, Factory.TargetDate.Date), Direction.RightToLeft);
        }

        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            if(width != layout_)
            {
                layout_ = width;
                Layout(width);
                Invalidate();
            }
        }    

        public override void Draw(ICanvas ctx, Rect rect)
        {
            LayoutIfNecessary(rect.Width);
            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
            Bits.DrawBits(ctx, icon_, t0_, t2_);
        }
        
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint) 
        {
            LayoutIfNecessary(60);
            return new SizeRequest(new Size(60, XFullHeight()));
        }
    }


    /// <summary>
    /// BMI tile. It reads no BMI series; it derives the value from the latest weight and height
    /// readings.
    /// </summary>
    [ WidgetDef ]
    public class BMI : NControlTapView, IWidget, IDataSubscriber
    {
        public static string Category = WidgetCategory.BODY_COMPOSITION;
        public static string Title = Catalog.MarkString("Current BMI");
        public static string Description = Catalog.MarkString("Displays your most recent BMI value");

        protected WidgetServices Factory { get; private set; }

        private IconBit         icon_;
        private TextBit         t0_;
        private TextBit         t2_;
        private Updater         updater_;

        private double          MARGIN      = 0.1;          // in inches
        private double          ICON_HEIGHT = 0.7;          // in inches
        private double          layout_     = double.NaN;   // width for which we are laid out

        public BMI(WidgetServices factory): base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            updater_ = new Updater("BMI Widget", 20, UpdateInner);
        
            icon_ = new IconBit(Graphics, "tracker_icon_bmi", NCM(ICON_HEIGHT));
            
            t0_  = new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.BMI), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            t2_  = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            updater_.Run();
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // BMI depends on two series, so a change to either "Weight" or "Height" refreshes it.
            if (names == null || names.Contains("Weight") || names.Contains("Height"))
            {
                updater_.Run();
            }
        }

        ~BMI()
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
            updater_.Run();
        }

        private Action UpdateInner() {
            var dm       = CommonApp.CurrentCommonApp.getDataModel();

            var date     = Factory.TargetDate.Date;
            var end_date = date.AddDays(1);
            // Weight and height are looked up separately with the same bound, so the two readings
            // can come from different days.
            var views    = dm.GetLatestNumericItemForType("Weight", end_date);
            var h_views  = dm.GetLatestNumericItemForType("Height", end_date);

            return () => {
                if (views == null)
                {
                    AccessibilityLabel = Catalog.GetString("BMI not recorded", "Accessibility text");
                    t2_.Text  = "--";
                }
                else
                {
                    // A weight without a height gives no BMI, so the value falls back to "--".
                    if (h_views != null)
                    {
                        // The value is weight × 10000 / height². Example: weight 70 and height 175
                        // give 700000 / 30625 ≈ 22.9.
                        var bmi = views.Value * 10000 / (h_views.Value * h_views.Value);
                        t2_.Text = MetaData.BMI.ToHumanString(bmi);
                        t2_.Color = MetaData.BMI.ragColor(bmi,  Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                        AccessibilityLabel = string.Format(Catalog.GetString("BMI {0}", "Accessibility text"), t2_.Text);
                    }
                    else
                    {
                        t2_.Text = "--";
                    }
                }
                InvalidateWidget();
            };
        }

        private void Layout(double width)
        {
            var margin = NCM(MARGIN);

            icon_.Top = margin;
            icon_.CenterX = width / 2;

            t0_.Top = icon_.Bottom;
            // The label is reset to its full translated text on each pass, because an earlier,
            // narrower layout may have left it shortened.
            t0_.Text = Catalog.GetString(TrackerLabels.BMI);
            t0_.CenterX = width / 2;
            // Trimming starts only when the centered label crosses width − margin, and then
            // continues until its right edge is no further right than width − 4·margin. That
            // leaves room for the appended "...". Example with width 60 and margin m: a label
            // ending at 60 − m/2 loses one character at a time, re-centered after each, until its
            // right edge is at or left of 60 − 4m.
            if (t0_.Right > width - margin)
            {
                while (t0_.Right > width - margin*4)
                {
                    t0_.Text = t0_.Text.Remove(t0_.Text.Length-1);
                    t0_.CenterX = width / 2;
                }
                t0_.Text = t0_.Text + "...";
            }

            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }  

        public override void OnTap(double point_x, double point_y)
        {
            CommonApp.CurrentCommonApp.PushDirectIfNot<CompositionPage>(() => new CompositionPage(0, Factory.TargetDate.Date), Direction.RightToLeft);
        }

        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            if(width != layout_)
            {
                layout_ = width;
                Layout(width);
                Invalidate();
            }
        }    

        public override void Draw(ICanvas ctx, Rect rect)
        {
            LayoutIfNecessary(rect.Width);
            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
            Bits.DrawBits(ctx, icon_, t0_, t2_);
        }
        
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint) 
        {
            // Measures at a width of 1000, far wider than the 60 the other tiles use, so the label
            // would have to be very long to be shortened at measure time. Draw lays out again at
            // the real width.
            LayoutIfNecessary(1000);
            return new SizeRequest(new Size(1000, XFullHeight()));
        }
    }

    /// <summary>
    /// Base-metabolic-rate tile. The value is computed from the latest height and weight plus the
    /// user's gender and birth-date parameters, so the tile also listens for parameter changes.
    /// </summary>
    [ WidgetDef ]
    public class BMR : NControlTapView, IWidget, IDataSubscriber, IParamSubscriber
    {
        public static string Category = WidgetCategory.BODY_COMPOSITION;
        public static string Title = Catalog.MarkString("Base Metabolic Rate");
        public static string Description = Catalog.MarkString("Displays your most recent base metabolic rate");

        protected WidgetServices Factory { get; private set; }

        private IconBit         icon_;
        private TextBit         t0_;
        private TextBit         t2_;
        private Updater         updater_;

        private double          MARGIN      = 0.1;          // in inches
        private double          ICON_HEIGHT = 0.7;          // in inches
        private double          layout_     = double.NaN;   // width for which we are laid out

        public BMR(WidgetServices factory): base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            updater_ = new Updater("BMR Widget", 20, UpdateInner);
        
            icon_ = new IconBit(Graphics, "tracker_icon_bmi", NCM(ICON_HEIGHT));
            
            t0_  = new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.BMR), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            t2_  = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            // A second subscription, for user parameters. Its messages arrive in ParamsUpdated and
            // end in the same updater_.
            MessageCenterUtils.ParamsUpdated(this);
            updater_.Run();
        }

        public void ParamsUpdated(ISet<string> names)
        {
            // Refreshes on a change to the birth date or the gender, the two parameters
            // UpdateInner reads; a null set refreshes as well.
            if (names == null || names.Contains("user-dateofbirth") || names.Contains("user-gender"))
            {
                updater_.Run();
            }
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            if (names == null || names.Contains("Weight") || names.Contains("Height"))
            {
                updater_.Run();
            }
        }

        ~BMR()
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
            updater_.Run();
        }

        private Action UpdateInner() {
            var dm       = CommonApp.CurrentCommonApp.getDataModel();

            var date     = Factory.TargetDate.Date;
            var end_date = date.AddDays(1);
            var height   = dm.GetLatestNumericItemForType("Height", end_date);
            var weight   = dm.GetLatestNumericItemForType("Weight", end_date);
            // Any stored gender other than "M" counts as not male. With no parameter set, the
            // default "M" makes the calculation male.
            var male     = dm.GetParameter("user-gender", "M") == "M";
            // Without a stored birth date, the default is exactly 30 years before now.
            var birthdate = dm.GetDateParameter("user-dateofbirth", DateTime.Now.AddYears(-30));
            // Age in years as days divided by 365, ignoring leap days. A birth date 30 calendar
            // years back gives about 10957 / 365 ≈ 30.02 years.
            var age = (DateTime.Now.ToLocalTime() - birthdate.ToLocalTime()).TotalDays / 365d;

            return () => {
                // Both measurements are required. Gender and age always have defaults, so only a
                // missing height or weight gives "--".
                if (height == null || weight == null)
                {
                    t2_.Text  = "--";
                    AccessibilityLabel = Catalog.GetString("BMR not recorded", "Accessibility text");
                }
                else
                {
                    // The Mifflin–St Jeor form: 10·weight + 6.25·height − 5·age, plus 5 when male
                    // and −161 otherwise. Example: weight 70, height 175, age 30, male gives 700 +
                    // 1093.75 − 150 + 5 = 1648.75.
                    var result = 10 * weight.Value + 6.25 * height.Value - 5 * age + (male ? 5 : -161);
                    t2_.Text = MetaData.BMR.ToHumanString(result);
                    t2_.Color = MetaData.BMR.ragColor(result, Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                    AccessibilityLabel = string.Format(Catalog.GetString("BMR {0}", "Accessibility text"), t2_.Text);
                }
                InvalidateWidget();
            };
        }

        private void Layout(double width)
        {
            var margin = NCM(MARGIN);

            icon_.Top = margin;

            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;

            icon_.CenterX = width / 2;

            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }  

        public override void OnTap(double point_x, double point_y)
        {
            // Taps go to the same composition page that BMI, BodyFat and BoneMass open.
            CommonApp.CurrentCommonApp.PushDirectIfNot<CompositionPage>(() => new CompositionPage(0, Factory.TargetDate.Date), Direction.RightToLeft);
        }

        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            if(width != layout_)
            {
                layout_ = width;
                Layout(width);
                Invalidate();
            }
        }    

        public override void Draw(ICanvas ctx, Rect rect)
        {
            LayoutIfNecessary(rect.Width);
            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
            Bits.DrawBits(ctx, icon_, t0_, t2_);
        }
        
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint) 
        {
            LayoutIfNecessary(60);
            return new SizeRequest(new Size(60, XFullHeight()));
        }
    }


    /// <summary>
    /// Body-fat tile reading the "Fat" series. Its label layout shortens long translations like BMI
    /// does, but keeps a wider reserve.
    /// </summary>
    [ WidgetDef ]
    public class BodyFat : NControlTapView, IWidget, IDataSubscriber
    {
        public static string Category = WidgetCategory.BODY_COMPOSITION;
        public static string Title = Catalog.MarkString("Body Fat");
        public static string Description = Catalog.MarkString("Displays your most recent body fat measurement");

        protected WidgetServices Factory { get; private set; }

        private IconBit         icon_;
        private TextBit         t0_;
        private TextBit         t2_;
        private Updater         updater_;

        private double          MARGIN      = 0.1;          // in inches
        private double          ICON_HEIGHT = 0.7;          // in inches
        private double          layout_     = double.NaN;   // width for which we are laid out

        public BodyFat(WidgetServices factory): base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            updater_ = new Updater("Body Fat Widget", 20, UpdateInner);
        
            icon_ = new IconBit(Graphics, "tracker_icon_weight", NCM(ICON_HEIGHT));
                
            t0_  = new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.BODY_FAT), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            t2_  = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            updater_.Run();
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            if(names == null || names.Contains("Fat"))
            {
                updater_.Run();
            }
        }
        
        ~BodyFat()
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
            updater_.Run();
        }

        private Action UpdateInner() {
            var dm       = CommonApp.CurrentCommonApp.getDataModel();

            var date     = Factory.TargetDate.Date;
            var end_date = date.AddDays(1);
            var view     = dm.GetLatestNumericItemForType("Fat", end_date);

            return () => {
                if (view == null)
                {
                    t2_.Text  = "--";
                    AccessibilityLabel = Catalog.GetString("Body Fat not recorded");
                }
                else
                {
                    t2_.Text = MetaData.BODY_FAT.ToHumanString(view.Value);
                    t2_.Color = MetaData.BODY_FAT.ragColor(view.Value,  Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                    AccessibilityLabel = string.Format(Catalog.GetString("Body Fat {0}", "Accessibility text"), t2_.Text);
                }
                InvalidateWidget();
            };
        }

        private void Layout(double width)
        {
            var margin = NCM(MARGIN);

            icon_.Top = margin;

            t0_.Top = icon_.Bottom;
            // Restores the full translated label before measuring, since Layout may run again
            // after an earlier pass shortened it.
            t0_.Text = Catalog.GetString(TrackerLabels.BODY_FAT);
            t0_.CenterX = width / 2;
            // Same trigger as BMI, but trimming continues until the right edge is at or left of
            // width − 6·margin instead of four margins. The loop checks t0_.Right after each
            // removed character.
            if (t0_.Right > width - margin)
            {
                while (t0_.Right > width - margin*6)
                {
                    t0_.Text = t0_.Text.Remove(t0_.Text.Length-1);
                }
                t0_.Text = t0_.Text + "...";
            }

            icon_.CenterX = width / 2;

            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }  

        public override void OnTap(double point_x, double point_y)
        {
            CommonApp.CurrentCommonApp.PushDirectIfNot<CompositionPage>(() => new CompositionPage(0, Factory.TargetDate.Date), Direction.RightToLeft);
        }

        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            if(width != layout_)
            {
                layout_ = width;
                Layout(width);
                Invalidate();
            }
        }    

        public override void Draw(ICanvas ctx, Rect rect)
        {
            LayoutIfNecessary(rect.Width);
            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
            Bits.DrawBits(ctx, icon_, t0_, t2_);
        }
        
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint) 
        {
            // Like BMI, measures at 1000, and Draw lays out again at the actual width.
            LayoutIfNecessary(1000);
            return new SizeRequest(new Size(1000, XFullHeight()));
        }
    }

    /// <summary>
    /// Bone-mass tile reading the "Bone" series, otherwise laid out and refreshed like Pulse.
    /// </summary>
    [ WidgetDef ]
    public class BoneMass : NControlTapView, IWidget, IDataSubscriber
    {
        public static string Category = WidgetCategory.BODY_COMPOSITION;
        public static string Title = Catalog.MarkString("Bone Mass");
        public static string Description = Catalog.MarkString("Displays your most recent bone measurement");

        protected WidgetServices Factory { get; private set; }

        private IconBit         icon_;
        private TextBit         t0_;
        private TextBit         t2_;
        private Updater         updater_;

        private double          MARGIN      = 0.1;          // in inches
        private double          ICON_HEIGHT = 0.7;          // in inches
        private double          layout_     = double.NaN;   // width for which we are laid out

        public BoneMass(WidgetServices factory): base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            updater_ = new Updater("Bone Mass Widget", 20, UpdateInner);
        
            icon_ = new IconBit(Graphics, "tracker_icon_weight", NCM(ICON_HEIGHT));
                
            t0_  = new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.BONE_MASS), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            t2_  = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            updater_.Run();
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Only the "Bone" series, or a null set, triggers a refresh.
            if(names == null || names.Contains("Bone"))
            {
                updater_.Run();
            }
        }
        
        ~BoneMass()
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
            updater_.Run();
        }

        private Action UpdateInner() {
            var dm       = CommonApp.CurrentCommonApp.getDataModel();

            var date     = Factory.TargetDate.Date;
            var end_date = date.AddDays(1);
            var view     = dm.GetLatestNumericItemForType("Bone", end_date);

            return () => {
                if (view == null)
                {
                    t2_.Text  = "--";
                    AccessibilityLabel = Catalog.GetString("Bone Mass not recorded", "Accessibility text");
                }
                else
                {
                    t2_.Text = MetaData.BONE_MASS.ToHumanString(view.Value);
                    t2_.Color = MetaData.BONE_MASS.ragColor(view.Value, Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                    AccessibilityLabel = string.Format(Catalog.GetString("Bone Mass {0}", "Accessibility text"), t2_.Text);
                }
                // Both branches end here, so the new text is laid out and painted whether or not a
                // reading was found.
                InvalidateWidget();
            };
        }

        private void Layout(double width)
        {
            var margin = NCM(MARGIN);

            icon_.Top = margin;

            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;

            icon_.CenterX = width / 2;

            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }  

        public override void OnTap(double point_x, double point_y)
        {
            // Opens the composition page for the target date, as BMI, BMR and BodyFat do.
            CommonApp.CurrentCommonApp.PushDirectIfNot<CompositionPage>(() => new CompositionPage(0, Factory.TargetDate.Date), Direction.RightToLeft);
        }

        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            if(width != layout_)
            {
                layout_ = width;
                Layout(width);
                Invalidate();
            }
        }    

        public override void Draw(ICanvas ctx, Rect rect)
        {
            LayoutIfNecessary(rect.Width);
            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
            Bits.DrawBits(ctx, icon_, t0_, t2_);
        }
        
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint) 
        {
            // Asks for the same fixed width of 60 as Pulse, Oxygen and BMR.
            LayoutIfNecessary(60);
            return new SizeRequest(new Size(60, XFullHeight()));
        }
    }
}
