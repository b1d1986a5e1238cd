/*
 * A tile that shows a paired band's connection state, battery level and a notice when a different
 * firmware release is offered. The constructor gets the band service; if there is none it shows a
 * fixed "not supported" text and subscribes to nothing. Otherwise it subscribes to band status and
 * firmware-version messages and calls Update. Update reads the status after a delay, decides
 * whether to show the firmware notice, stores the status and invalidates the view on the main
 * thread. Draw lays the view out lazily and chooses icons from that stored status, OnTap routes on
 * it, and CloseDown removes the subscriptions.
 */
using System;
using System.Threading.Tasks;
using NGraphics;
using Xamarin.Forms;
using SelviTro;
using System.Runtime.Versioning;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class BuddyBand2 : NControlTapView, IWidget, IBB2StatusSubscriber, IBB2VersionSubscriber
    {
        public static string Category = WidgetCategory.ACTIVITY;
        public static string Title = Vernacular.Catalog.MarkString("BuddyBand2");
        public static string Description = Vernacular.Catalog.MarkString("Setup and configure your BuddyBand2");
        protected WidgetServices Factory { get; private set; }
        /// <summary>
        /// All six battery icons share one position; Draw shows at most one of them, chosen by the
        /// battery reading.
        /// </summary>
        IconBit icon_, bluetooth_off_, bluetooth_on_,
        battery0_, battery1_, battery2_, battery3_, battery4_, battery5_;
        TextBit t0_, t1_;
        private IBuddyBand2 buddyband2_ = null;
        private BuddyBand2Status bb2_status_;
        /// <summary>
        /// Item1 is the offered release and Item2 a flag: when true, any installed version other
        /// than the release shows the notice; when false, only a newer release does. Null means no
        /// release is known, so the notice never shows.
        /// </summary>
        private Tuple<FirmwareVersion, bool> version_available_;
        /// <summary>
        /// Written inside the Update continuation and read by Layout and Draw; true switches to the
        /// two-line text layout.
        /// </summary>
        bool show_updowngrade_ = false;

        /// <summary>
        /// MARGIN, ICON_HEIGHT and BLOB_RADIUS are fractions that are always passed through NCM
        /// before use as sizes.
        /// </summary>
        private double MARGIN = 0.1;
        private double ICON_HEIGHT = 0.75;
        private double BLOB_RADIUS = 0.25;

        public BuddyBand2(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;
            // A null service means no band support; subscriptions, and so any call to Update, only
            // happen when this is non-null.
            buddyband2_ = CommonApp.CurrentCommonApp.getBuddyBand2();
            this.icon_ = new IconBit(this.Graphics, NCM(this.ICON_HEIGHT)) { Name = "device_icon_bb2" };
            this.t0_ = new TextBit(this.Graphics, factory.LargeFont);
            this.t1_ = new TextBit(this.Graphics, factory.MediumFont);
            this.battery0_ = new IconBit(this.Graphics, NCM(this.BLOB_RADIUS)) { Name = "battery_0" };
            this.battery1_ = new IconBit(this.Graphics, NCM(this.BLOB_RADIUS)) { Name = "battery_1" };
            this.battery2_ = new IconBit(this.Graphics, NCM(this.BLOB_RADIUS)) { Name = "battery_2" };
            this.battery3_ = new IconBit(this.Graphics, NCM(this.BLOB_RADIUS)) { Name = "battery_3" };
            this.battery4_ = new IconBit(this.Graphics, NCM(this.BLOB_RADIUS)) { Name = "battery_4" };
            this.battery5_ = new IconBit(this.Graphics, NCM(this.BLOB_RADIUS)) { Name = "battery_5" };
            this.bluetooth_on_ = new IconBit(this.Graphics, NCM(this.BLOB_RADIUS)) { Name = "bluetooth_on" };
            this.bluetooth_off_ = new IconBit(this.Graphics, NCM(this.BLOB_RADIUS)) { Name = "bluetooth_off" };
            // t1_ keeps this fixed text and is drawn only while show_updowngrade_ is true.
            t1_.Text = Vernacular.Catalog.GetString("New Firmware Available");
            t1_.Color = Miberio.Colors.A8_PINK_N;
            // With no service, bb2_status_ stays null, so Draw always shows bluetooth_off_ and no
            // battery, and OnTap does nothing.
            if (buddyband2_ == null)
            {
                t0_.Text = Vernacular.Catalog.GetString("BuddyBand2 Not Supported");
                t0_.Font = factory.MediumFont;
                this.AccessibilityLabel = t0_.Text;
            }
            else
            {
                MessageCenterUtils.SubscribeToBB2FirmwareVersion(this);
                MessageCenterUtils.SubscribeToBB2Status(this);
                // The release is read before the first Update so the first comparison already has
                // it.
                version_available_ = CommonApp.CurrentCommonApp.getFirmwareChecker().GetCurrentReleaseVersion(
                    FirmwareDeviceType.BUDDYBAND2);
                Update();
            }
        }

        /// <summary>
        /// Message callback: the new status is not passed in, so Update fetches it itself.
        /// </summary>
        public void BB2StatusChanged()
        {
            Update();
        }

        /// <summary>
        /// The release is refreshed before Update so the comparison uses the new value.
        /// </summary>
        public void BB2AvailableVersionChanged()
        {
            version_available_ = CommonApp.CurrentCommonApp.getFirmwareChecker().GetCurrentReleaseVersion(
                    FirmwareDeviceType.BUDDYBAND2);
            Update();
        }

        public void CloseDown()
        {
            MessageCenterUtils.Unsubscribe(this);
        }

        public void VersionChanged()
        {

        }
        public int GetSpan()
        {
            return 4;
        }
        public void DateChanged()
        {

        }

        /// <summary>
        /// The work runs in a continuation after a fixed delay, so it is off the UI thread, and
        /// only the view changes are sent to the main thread. Example: release code 12 with Item2
        /// true and band at 14 shows the notice; with Item2 false, 14 does not but 10 does. A band
        /// version of 0 or less never shows it.
        /// </summary>
        void Update()
        {
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith((t) =>
            {
                String alabel = "";
                // A null status means the band is not set up; it leads to the set-up text here and
                // the pairing page in OnTap.
                var s = buddyband2_.GetStatus();
                // Reset on each pass so a notice disappears once the versions match.
                show_updowngrade_ = false;
                if (s == null) {
                    t0_.Text = Vernacular.Catalog.GetString("Tap to Set Up");
                    alabel = Vernacular.Catalog.GetString("BuddyBand2. Tap to set up.", "Accessibility text");
                    s = null;
                } else {
                    t0_.Text = BuddyBand2Comms.labelForState(s.State);
                    alabel = String.Format(Vernacular.Catalog.GetString("BuddyBand2. {0}", "Accessibility text - reads out BB2 state"), t0_.Text);
                    if (s.Version > 0 && version_available_ != null)
                    {
                        if (version_available_.Item2 && version_available_.Item1.Code != s.Version)
                        {
                            show_updowngrade_ = true;
                        }
                        if (!version_available_.Item2 && version_available_.Item1.Code > s.Version)
                        {
                            show_updowngrade_ = true;
                        }
                    }
                }
                // Stored for Draw and OnTap; at this point the texts are already set.
                bb2_status_ = s;
                // The accessibility label and the invalidation touch the view, so they run on the
                // main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.AccessibilityLabel = alabel;
                    this.InvalidateWidget();
                });
            });
        }
        /// <summary>
        /// Vertical positions come from the single widget height, not from the drawn rect. The
        /// device icon sits on the left, the texts sit right of it, bluetooth is at the right edge
        /// and the battery is just left of bluetooth. With the notice, t0_ ends and t1_ starts at
        /// the icon's centre line, so they stack.
        /// </summary>
        void Layout(double width)
        {
            double margin = NCM(MARGIN);
            double rheight = NCM(Sizes.WidgetHeightSingle);
            icon_.CenterY = rheight / 2;
            icon_.Left = margin;
            if (show_updowngrade_)
            {
                t0_.Bottom = icon_.CenterY;
                t1_.Top = icon_.CenterY;
            }
            else
            {
                // Without the notice, both texts are centred, but only t0_ is drawn.
                t0_.CenterY = icon_.CenterY;
                t1_.CenterY = icon_.CenterY;
            }
            t0_.Left = icon_.Right + margin;
            t1_.Left = icon_.Right + margin;

            bluetooth_on_.CenterY = icon_.CenterY;
            bluetooth_on_.Right = width - margin;
            // Both bluetooth icons share one slot; Draw shows one of them.
            bluetooth_off_.Position = bluetooth_on_.Position;

            battery0_.CenterY = bluetooth_on_.CenterY;
            battery0_.Right = bluetooth_on_.Left - margin;
            battery1_.Position = battery0_.Position;
            battery2_.Position = battery0_.Position;
            battery3_.Position = battery0_.Position;
            battery4_.Position = battery0_.Position;
            battery5_.Position = battery0_.Position;

        }
        /// <summary>
        /// Nothing happens when the band is unsupported. A null stored status opens pairing; any
        /// other status opens settings.
        /// </summary>
        public override void OnTap(double point_x, double point_y)
        {
            if (buddyband2_ != null)
            {
                if (bb2_status_ == null) {
                    CommonApp.CurrentCommonApp.PushDirectIfNot<BuddyBand2PairingView>(
                        () => new BuddyBand2PairingView(CommonApp.CurrentCommonApp.PopDirect),
                        Direction.RightToLeft);
                } else {
                    CommonApp.CurrentCommonApp.PushDirectIfNot<BuddyBand2SettingsView>(
                        () => new BuddyBand2SettingsView(CommonApp.CurrentCommonApp.PopDirect),
                        Direction.RightToLeft);
                }
            }
        }
        /// <summary>
        /// Setting layout_ to NaN forces the next Draw to run Layout again, because NaN compares
        /// unequal to every width, NaN included.
        /// </summary>
        public void InvalidateWidget()
        {
            Invalidate();
            base.ForceLayout();
            layout_ = Double.NaN;
        }
        double layout_ = Double.NaN;
        /// <summary>
        /// Layout only re-runs when the width changes. For example, a Draw at width 320 after a
        /// layout at 320 skips it.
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
            Bits.DrawBits(ctx, icon_);
            if (show_updowngrade_)
            {
                // With the notice, both texts are drawn; their positions were set in Layout.
                Bits.DrawBits(ctx, t1_, t0_);
            }
            else
            {
                Bits.DrawBits(ctx, t0_);
            }

            // No status: bluetooth off and no battery.
            if (bb2_status_ == null)
            {
                bluetooth_off_.Draw(ctx);
            }
            else
            {
                // connectedForState alone picks the on or off icon; the battery check below tests
                // the state separately.
                bool connected = BuddyBand2Comms.connectedForState(bb2_status_.State);
                int battery = bb2_status_.Battery;
                if (connected)
                {
                    bluetooth_on_.Draw(ctx);
                }
                else
                {
                    bluetooth_off_.Draw(ctx);
                }
                // Battery is only drawn when a reading exists and the state is TRACKING; a
                // negative reading draws nothing, and levels of 5 or more all use the top icon.
                if (battery >= 0 &&
                    bb2_status_.State == BuddyBand2PublicState.TRACKING)
                {
                    if (battery == 0) { battery0_.Draw(ctx); }
                    else if (battery == 1) { battery1_.Draw(ctx); }
                    else if (battery == 2) { battery2_.Draw(ctx); }
                    else if (battery == 3) { battery3_.Draw(ctx); }
                    else if (battery == 4) { battery4_.Draw(ctx); }
                    else if (battery >= 5) { battery5_.Draw(ctx); }
                }
            }
        }
        /// <summary>
        /// Lays out and requests a width of 60 with half height. The later Draw at the real width
        /// differs from 60, so Layout runs again there.
        /// </summary>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            LayoutIfNecessary(60);
            double h = XHalfHeight();
            return new SizeRequest(new Size(60, h));
        }
    }
}
