/*
 * Draws a scrollable time-series chart: it lays out axes and margins around a plot rectangle,
 * converts between data coordinates and pixels, and hands the data itself to a DrawDelegate. Data
 * comes from a DataSource in fixed-width chunks along x, fetched one at a time and stored in
 * chunks_, with chunk 0 holding the newest x values. Each Draw first refreshes the layout when the
 * bounds change, then starts any missing chunk fetch, recomputes the y range if it is marked
 * dirty, and draws the axes before the delegate draws the data. Pan and tap callbacks change the
 * pan offset or the tap position and then ask the host to redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using NGraphics;

using SelviTro;

namespace Miberio.Graph {
    /// <summary>
    /// Most state changes end in host_.Invalidate(), so the actual recomputation waits for the next
    /// Draw. The y range is only rebuilt when yaxisdirty_ is set, and the layout only when the
    /// drawing rect changes.
    /// </summary>
    public class GraphMaker : IGraphView {
        IGraphHost host_;
        DataSource data_source_;
        DrawDelegate draw_delegate_;
        IPlatform graphics_;

        double minX_;                           // Overall time limits
        double maxX_;
        double minY_;                           // Current y range
        double maxY_;
        double yDataTickInterval_;              // Default tick interval computed from min and max
        double xDataTickInterval_;              // Default tick interval computed from min and max
        double xDataVisible_;                   // Amount of data visible in x
        double bucketSize_;
        bool colored_;
        int numChunks_;                         // Total number of chunks to retrieve
        double chunkSize_;                      // Size of chunk in hours(number of date/time intervals)
        /// <summary>
        /// Index 0 covers the newest x values and higher indices go back toward minX_; a null entry
        /// means that chunk has not been fetched yet.
        /// </summary>
        DataChunk[] chunks_;                    // List of data chunks retrieved
        /// <summary>
        /// Only one chunk fetch runs at a time; updateChunks and fetchChunk start nothing while
        /// this is set.
        /// </summary>
        bool fetchBusy_;                        // Fetch task running

        /// <summary>
        /// Measured in InitialiseFont to size the left margin, so it should be at least as wide as
        /// any y label that will be drawn.
        /// </summary>
        string yLabelWidest_ = "0123456";
        double baseScale_ = 1;
        
        Font baseFont_;
        Font captionFont_ = null;
        TextMetrics textSizeX_;
        TextMetrics textSizeY_;

        double topMargin;
        double tickThickness = 2;
        double tickLength = 5;
        double cursorWidth = 2;
        double targetWidth = 2;
        double baseSize_ = 8;
        double captionSize_ = 14;
        double STRIP_WIDTH_MAX = 5;

        Color axisColor = Colors.A8_MIDGREY_N;
        Color labelColor = Colors.A8_DARKGREY_N;
        Color captionColor = NGraphics.Colors.White;
        Color cursorColor = NGraphics.Colors.Red;
        Color captionBoxColor = Colors.A8_BLUE_N;
        Color steroidsColor = DataColors.MEDDET_STEROID;
        Color antibioticColor = DataColors.MEDDET_ANTIBIOTIC;
        Color hospitalColor = DataColors.MEDDET_HOSPITAL;
        Color aattackColor = DataColors.MEDDET_ASTHMAATTACK;

        bool force_metric_;
        bool standardRanges_;
        bool scaleToVisible_;

        // Derived attributes
        double axisThickness;
        /// <summary>
        /// A negative value means no tap is active; selectedX returns NaN in that case.
        /// </summary>
        double tap_position_ = -1;
        double tap_y_position_ = -1;
        /// <summary>
        /// Sign of the current pan gesture: 0 when idle, positive while panning toward older data,
        /// negative toward newer. updateChunks uses it to pick which chunks to prefetch.
        /// </summary>
        int pan_direction_ = 0;
        /// <summary>
        /// Pan offset in pixels measured back from maxX_: 0 shows the newest data at the right
        /// edge. It is clamped to 0..pan_maximum_ by the pan handlers.
        /// </summary>
        double pan_position_ = 0;
        double pan_maximum_ = 1;
        bool update_enabled_ = true;

        /// <summary>
        /// Generation counter bumped by InitialiseData so that a fetch which finishes after the
        /// data was reset is thrown away.
        /// </summary>
        uint sequence_ = 0;
        /***********\
        |*  UNITS  *|
        \***********/

        double density_;
        /// <summary>
        /// Chooses the unit label, number format and value converter from the data source, metric
        /// or user units, and marks the y range for recomputation, since every y bound passes
        /// through Yconverter.
        /// </summary>
        private void InitialiseUnits() {
            if(data_source_ == null) {
                return;
            }

            var ds = data_source_;

            if(force_metric_) {
                units = ds.metricUnits;
                yFormat = ds.metricFormat;
                Yconverter = ds.metricConverter;
            }
            else {
                units = ds.userUnits;
                yFormat = ds.userUnitsFormat;
                Yconverter = ds.userUnitsConverter;
            }

            yaxisdirty_ = true;
        }

        /**********\
        |* FONTS  *|
        \**********/

        private void InitialiseFont() {
            // Each font size is the base point size times the user scale times the platform text
            // density; the y and x label sizes measured here drive the left and bottom margins
            // used by setup.
            if(data_source_ == null) {
                return;
            }

            baseFont_ = new Font {
                Name = graphics_.FontName,
                Size = baseSize_ * baseScale_ * density_,
            };

            captionFont_ = new Font {
                Name = graphics_.FontName,
                Size = captionSize_ * baseScale_ * density_,
            };

            textSizeY_ = graphics_.MeasureText(yLabelWidest_, baseFont_);
            textSizeX_ = graphics_.MeasureText(data_source_.representativeLabel, baseFont_);

            // The ascent of a label doubles as the top margin and as the padding around caption
            // text.
            topMargin = textSizeY_.Ascent;
            yaxisdirty_ = true;
        }

        /***********\
        |*  SETUP  *|
        \***********/

        public Rect graphRect { get; private set; }
        public bool hideYAxis { get; private set; }
        public Rect clipRect { get; private set; }
        public Rect bounds_ = new Rect(0, 0, 0, 0);

        void setup() {
            // Half the border stroke, so that the axis line sits inside the margins instead of
            // overlapping tick marks and labels.
            double vm = axisThickness / 2;

            // Full and minimal y axes both reserve the width of the widest y label; with no y axis
            // only the tick length and half stroke remain.
            double l = bounds_.Left + this.tickLength + vm;
            if(this.YAxisType == MarginType.FULL)
                l += textSizeY_.Width;
            if(this.YAxisType == MarginType.MINIMAL)
                l += textSizeY_.Width;

            // The third and fourth Rect arguments are a width and a height, so r and b are sizes,
            // not edges.
            double r = bounds_.Right - l - vm;

            double t = bounds_.Top + topMargin;
            double b = bounds_.Height - tickLength - vm - topMargin;
            if(XAxisType == MarginType.FULL)
                b -= textSizeX_.Size.Height * 2;
            if(XAxisType == MarginType.MINIMAL)
                b -= textSizeX_.Size.Height;

            graphRect = new Rect(l, t, r, b);
            // The clip area is inset by half the border stroke, so data drawing cannot paint over
            // the border line.
            clipRect = new Rect(l + vm, t, r - vm - vm, b - vm);

            // Largest pan offset in pixels, which puts minX_ at the left edge. Example: x range
            // 100, 10 visible and width 200 give 200 * (100 / 10 - 1) = 1800, and
            // UpdateVisibleMinMax then yields xVisibleMax = maxX_ - 10 * 1800 / 200 = minX_ + 10.
            double panMax = r * ((maxX_ - minX_) / xDataVisible_ - 1);

            this.InitialiseXAxis();
            yaxisdirty_ = true;
            UpdateVisibleMinMax();
            pan_maximum_ = panMax;
        }

        /**************\
        |*  ATTACH()  *|
        \**************/

        public GraphMaker(IGraphHost host) {
            // The platform graphics object and its text density are read once here; axisThickness
            // scales with that density, and both axes start in FULL mode.
            host_ = host;
            graphics_ = CommonApp.CurrentCommonApp.getGraphicsPlatform();
            density_ = graphics_.GetNGraphicsTextDensity();

            axisThickness = 1 * density_;
            YAxisType = MarginType.FULL;
            XAxisType = MarginType.FULL;
        }

        public bool UpdateEnabled {
            get {
                return update_enabled_;
            }

            // While disabled, Draw only records that an update was skipped. Re-enabling
            // invalidates the host once if a draw was missed, and disabling clears any earlier
            // pending flag.
            set {
                if(update_enabled_ != value) {
                    update_enabled_ = value;

                    if(update_enabled_) {
                        if(this.update_pending_) {
                            this.update_pending_ = false;
                            host_.Invalidate();
                        }
                    }
                    else {
                        this.update_pending_ = false;
                    }
                }
            }
        }

        public double tapPosition {
            get {
                return tap_position_;
            }
        }

        public double tapYPosition {
            get {
                return tap_y_position_;
            }
        }

        /// <summary>
        /// A zero-sized bounds means setup has not yet run for a real rect, and most layout work is
        /// skipped until it has.
        /// </summary>
        bool IsBoundsValid() {
            return bounds_.Size.Width > 0 && bounds_.Size.Height > 0;
        }

        public bool scaleToVisible {
            get {
                return scaleToVisible_;
            }
            set {
                // Only a change of value marks the y range dirty and redraws, so setting the same
                // value again costs nothing.
                if(scaleToVisible_ != value) {
                    this.scaleToVisible_ = value;
                    this.yaxisdirty_ = true;
                    this.host_.Invalidate();
                }
            }
        }
            
        public string units { get; private set; }
        public string yFormat { get; private set; }
        public Func<double, double> Yconverter { get; private set; }
            
        public MarginType XAxisType { get; set; }
        public MarginType YAxisType { get; set; }

        bool yaxisdirty_;
        bool update_pending_;

        public bool HasBorder { get; set; }
        
        /// <summary>
        /// The setter invalidates the host even when the value does not change.
        /// </summary>
        public bool useColoredBars {
            get {
                return colored_;
            }
            set {
                colored_ = value;
                host_.Invalidate();
            }
        }

        // Y axis data range
        void InitialiseYAxis() {
            // Runs only when something has marked the range dirty, and only once a data source, a
            // draw delegate and a real layout exist, because the visible x range and the tick
            // interval depend on all of them.
            if(!yaxisdirty_ || data_source_ == null || draw_delegate_ == null || !IsBoundsValid()) {
                return;
            }

            // Cleared first, so a later early exit does not leave the range marked dirty.
            yaxisdirty_ = false;

            var ds = data_source_;
            // The y axis mode is reset here from the data source on every recompute, so any value
            // set earlier through YAxisType is overwritten.
            this.YAxisType = ds.HideYAxis ? GraphMaker.MarginType.NONE : GraphMaker.MarginType.FULL;

            double ymin;
            double ymax;

            // The fixed range applies only when standard ranges are requested or the source always
            // constrains, and only when both static limits are real numbers; otherwise one of the
            // data-driven ranges below is used.
            if((standardRanges_ || ds.alwaysConstrain) &&
               !double.IsNaN(ds.yStaticMinValue) && !double.IsNaN(ds.yStaticMaxValue)) {
                ymin = Yconverter(ds.yStaticMinValue);
                ymax = Yconverter(ds.yStaticMaxValue);
            }
            else if(scaleToVisible_) {

                // Start from the extreme doubles so the first converted datum sets both bounds.
                double dminy = double.MaxValue;
                double dmaxy = double.MinValue;
                visitDatumsBetween(xVisibleMin, xVisibleMax, (datum) => {
                    double yd0 = Yconverter(datum.y0);
                    if(yd0 > dmaxy)
                        dmaxy = yd0;
                    if(yd0 < dminy)
                        dminy = yd0;
                    if(datum.y1valid) {
                        double yd1 = Yconverter(datum.y1);
                        if(yd1 > dmaxy)
                            dmaxy = yd1;
                        if(yd1 < dminy)
                            dminy = yd1;
                    }
                });

                // With no visible data the range becomes 0..10. A single distinct value v becomes
                // v-1..v+1; for example 5 becomes 4..6, and the 5% padding below turns it into
                // 3.9..6.1.
                if(dminy == double.MaxValue)
                    dminy = 0;
                if(dmaxy == double.MinValue)
                    dmaxy = dminy + 10;

                if(dminy == dmaxy) {
                    dminy -= 1;
                    dmaxy += 1;
                }

                // Pads 5% of the span on each side: values 20..40 give a pad of 1 and a range of
                // 19..41.
                double pad = (dmaxy - dminy) * 0.05;

                ymax = dmaxy + pad;
                ymin = dminy - pad;
            }
            else {
                ymin = Yconverter(ds.yDynamicMinValue);
                ymax = Yconverter(ds.yDynamicMaxValue);

                double pad = (ymax - ymin) * 0.05;
                ymax = ymax + pad;
                ymin = ymin - pad;
            }

            // Widens a zero-height range by 10% each way, for example 50..50 becomes 45..55. A
            // zero value stays 0..0.
            if(ymax == ymin) {
                ymin *= 0.9;
                ymax *= 1.1;
            }

            // The tick interval is only recomputed when the range actually changes; it is supplied
            // by the draw delegate.
            if(ymax != maxY_ || ymin != minY_) {
                minY_ = ymin;
                maxY_ = ymax;
                yDataTickInterval_ = draw_delegate_.tickInterval(this);
            }
        }

        // X axis data range
        void InitialiseXAxis() {
            if(data_source_ == null || !IsBoundsValid()) {
                return;
            }

            // Depends on clipRect and the label widths, so it is called from setup after the
            // layout is known.
            xDataTickInterval_ = computeXtickInterval();
        }

        // Units, initial data ranges
        void InitialiseData() {
            if(data_source_ == null) {
                return;
            }

            var ds = data_source_;
            bucketSize_ = ds.bucketSize;
            xDataVisible_ = ds.xVisible;
            minX_ = ds.xMinValue;
            maxX_ = ds.xMaxValue;
            chunkSize_ = ds.chunkSize;
            // Each chunk spans chunkSize_ times the visible x width, and two extra slots are
            // added. Example: an x range of 100 with chunk span 2 * 10 = 20 gives ceil(5) + 2 = 7
            // chunks.
            numChunks_ = 2 + (int)(Math.Ceiling((maxX_ - minX_) / (chunkSize_ * xDataVisible_)));
            // Replacing the array drops every chunk fetched before, so all data is fetched again
            // from scratch.
            chunks_ = new DataChunk[numChunks_];

            // Bumping the generation makes any in-flight fetch discard its result, because it was
            // issued against the old chunk layout.
            ++sequence_;
            UpdateVisibleMinMax();
            // The newest chunk is requested at once; the rest follow from updateChunks on later
            // draws.
            fetchChunk(0);
        }

        public DataSource DataSource {
            set {
                // The old source is unsubscribed and closed before the new one is stored, so its
                // data-change events stop reaching this view.
                if(data_source_ != null) {
                    data_source_.OnDataChange -= DataUpdated;
                    data_source_.CloseDown();
                }

                data_source_ = value;

                if(data_source_ != null) {
                    data_source_.OnDataChange += DataUpdated;
                }

                // Fonts come first since their measurements use the new source's representative
                // label; units and data follow.
                InitialiseFont();
                InitialiseUnits();
                InitialiseData();
                host_.Invalidate();
                // Clearing the bounds makes the next Draw see a changed rect and rerun setup with
                // the new fonts and data ranges.
                bounds_ = new Rect(0, 0, 0, 0);
            }

            get {
                return data_source_;
            }
        }

        /// <summary>
        /// Any change in the source discards all chunks and starts fetching again, rather than
        /// patching the chunks already held.
        /// </summary>
        void DataUpdated(object sender, EventArgs args) {
            InitialiseData();
        }

        ~GraphMaker() {
            if(data_source_ != null) {
                data_source_.OnDataChange -= DataUpdated;
                data_source_.CloseDown();
            }
            data_source_ = null;
        }

        public DrawDelegate DrawDelegate {
            set {
                draw_delegate_ = value;
                host_.Invalidate();
            }

            get {
                return draw_delegate_;
            }
        }

        public double selectedX() {
            // Asks the delegate only while a tap is active; a negative tap position means nothing
            // is selected.
            if(draw_delegate_ == null || tap_position_ < 0.0) {
                return double.NaN;
            }
            else {
                return draw_delegate_.selectedX(this);
            }
        }

        // The necessity for fetchBusy_ to be maintained by the caller is demonstartely painful
        async Task fetchChunk__(int chunk) {
            // Chunk c spans from xForChunk(c + 1), its smaller x, up to xForChunk(c).
            var x1 = xForChunk(chunk + 1);      // Fetch newest (larger x)
            var x0 = xForChunk(chunk);          // Before oldest (smaller x)
            // Snapshot of the generation, compared after the await to detect a reset made while
            // the fetch was running.
            uint sequence = sequence_;
            fetchBusy_ = true;
            DataChunk dc = null;
            try {
                dc = await data_source_.getChunk2(x1, x0);
            }
            finally {
                fetchBusy_ = false;
            }

            // The data was reset during the fetch, so this result belongs to an old chunk array.
            // It is discarded and the next missing chunk of the new layout is requested.
            if(sequence != sequence_) {
                updateChunks();
                return;
            }

            chunks_[chunk] = dc;
            yaxisdirty_ = true;

            host_.Invalidate();
        }

        /// <summary>
        /// Returns true whenever the chunk index is valid and the chunk is still missing, even if a
        /// running fetch prevents starting a new one now. The callers stop at that point, which
        /// keeps requests in their priority order.
        /// </summary>
        bool fetchChunk(int chunk) {
            if(chunk < 0 || chunk >= numChunks_ || null == data_source_) {
                return false;
            }

            if(null != chunks_[chunk]) {
                return false;
            }

            if(!fetchBusy_) {
                // Fire-and-forget: the continuation absorbs the task's outcome, so an exception
                // from getChunk2 is not rethrown here.
                fetchChunk__(chunk).ContinueWith(t => {});
            }

            return true;
        }

        bool fetchVisibleChunks() {
            // chunkForX maps older x to higher indices, so c1 (from the visible max) is at most
            // c0, and the loop goes from newest to oldest.
            int c0 = chunkForX(xVisibleMin);
            int c1 = chunkForX(xVisibleMax);
            for(int c = c1; c <= c0; ++c) {
                if(fetchChunk(c)) {
                    return true;
                }
            }

            return false;
        }

        bool fetchOlderChunks() {
            int cNow = chunkForX(xVisibleMin);
            // Tries the chunk holding the visible minimum and the one just older than it.
            for(int c = cNow; c < numChunks_ && c < cNow + 2; ++c) {
                if(fetchChunk(c)) {
                    return true;
                }
            }

            return false;
        }

        bool fetchNewerChunks() {
            int cNow = chunkForX(xVisibleMax);
            // Tries the chunk holding the visible maximum and the one just newer than it.
            for(int c = cNow; c >= 0 && c > cNow - 2; --c) {
                if(fetchChunk(c)) {
                    return true;
                }
            }

            return false;
        }

        bool fetchAllChunks() {
            int cMin = chunkForX(xVisibleMin);
            int cMax = chunkForX(xVisibleMax);
            // cLimit is at most 2, so this tries up to three offsets outward from each end of the
            // visible range, alternating the older and newer sides.
            int cLimit = Math.Max(cMax, numChunks_ - cMin);
            cLimit = Math.Min(cLimit, 2);

            for(int offset = 0; offset <= cLimit; ++offset) {
                if(fetchChunk(cMin + offset)) {
                    return true;
                }

                if(fetchChunk(cMax - offset)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks what to fetch next from the pan direction: the visible chunks when idle, older
        /// ones while panning toward older data, newer ones when panning the other way, and finally
        /// a small neighbourhood on both sides. At most one fetch is started per call.
        /// </summary>
        void updateChunks() {
            if(fetchBusy_) {
                return;
            }

            if(pan_direction_ == 0) {
                if(fetchVisibleChunks()) {
                    return;
                }
            }
            else if(pan_direction_ > 0) {
                if(fetchOlderChunks()) {
                    return;
                }
            }
            else {
                if(fetchNewerChunks()) {
                    return;
                }
            }

            fetchAllChunks();
        }

        public event EventHandler OnTapEvent;

        public void viewTapped(double position, double position_y = -1) {
            // A y position of -1 means the caller supplied none.
            tap_position_ = position;
            tap_y_position_ = position_y;

            // The delegate's viewTapped result decides whether a redraw is needed.
            if(null != draw_delegate_ && IsBoundsValid() && draw_delegate_.viewTapped()) {
                host_.Invalidate();
            }

            if(null != OnTapEvent) {
                OnTapEvent(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnTouchEvent;

        /// <summary>
        /// Sets only the x tap position and keeps the previous y tap position.
        /// </summary>
        public void viewTouched(double position) {
            tap_position_ = position;
            if(null != draw_delegate_ && IsBoundsValid() && draw_delegate_.viewTapped()) {
                host_.Invalidate();
            }

            if(null != OnTouchEvent) {
                OnTouchEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Any tap selection is cleared while panning; the current offset is returned so the
        /// gesture can continue from it.
        /// </summary>
        public double viewPanBegin(int direction) {
            pan_direction_ = direction;
            tap_position_ = -1;
            return pan_position_;
        }
            
        public event EventHandler OnPanEvent;

        public void viewPanContinue(double position, int direction) {
            pan_direction_ = direction;
            tap_position_ = -1;
            // The offset is clamped between 0, where the newest data is at the right edge, and
            // pan_maximum_, where minX_ is at the left edge.
            pan_position_ = Math.Max(0, Math.Min(pan_maximum_, position));
            UpdateVisibleMinMax();
            // A visible-data y range has to follow the scroll; fixed ranges do not change with
            // panning.
            if(scaleToVisible_) {
                yaxisdirty_ = true;
            }
            host_.Invalidate();

            if(null != this.OnPanEvent) {
                OnPanEvent(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnPanEndEvent;

        public void viewPanEnd(double position, int direction) {
            pan_position_ = Math.Max(0, Math.Min(pan_maximum_, position));
            // Resetting the direction makes updateChunks go back to fetching the visible chunks
            // first.
            pan_direction_ = 0;
            tap_position_ = -1;
            UpdateVisibleMinMax();
            if(scaleToVisible_) {
                yaxisdirty_ = true;
            }
            host_.Invalidate();

            // The pan event fires here as well, so listeners always see the final position before
            // the end event.
            if(null != OnPanEvent) {
                OnPanEvent(this, EventArgs.Empty);
            }

            if(null != OnPanEndEvent) {
                OnPanEndEvent(this, EventArgs.Empty);
            }
        }

        public enum MarginType {
            NONE,
            MINIMAL,
            FULL
        };

        public void Draw(ICanvas canvas, Rect rect) {
            // A skipped draw is recorded so that enabling updates later triggers exactly one
            // invalidate.
            if(!update_enabled_) {
                update_pending_ = true;
                return;
            }

            // Layout is rebuilt only when the rect changes; setup also refreshes the x tick
            // interval and the visible range.
            if(!bounds_.Equivalent(rect)) {
                bounds_ = rect;
                setup();
            }

            // Runs before the delegate check, so chunk fetching proceeds even while nothing can be
            // drawn yet.
            updateChunks();

            if(null != draw_delegate_ && null != data_source_ && IsBoundsValid()) {
                // Must come before the axes are drawn, because it can change YAxisType and the y
                // range they use.
                InitialiseYAxis();

                DrawBorder(canvas);

                if(XAxisType == MarginType.FULL) {
                    DrawFullXAxis(canvas);
                }
                else if(XAxisType == MarginType.MINIMAL) {
                    DrawMinimalXAxis(canvas);
                }
                else {
                    DrawNoXAxis(canvas);
                }

                if(YAxisType == MarginType.FULL) {
                    DrawFullYAxis(canvas);
                }
                else if(YAxisType == MarginType.MINIMAL) {
                    DrawMinimalYAxis(canvas);
                }
                else {
                    DrawNoYAxis(canvas);
                }

                // The clip is set last so that the axes and labels outside the plot area are not
                // cut off, while the data stays inside the border.
                canvas.Clip(clipRect);
                draw_delegate_.drawData(this, canvas);
            }
        }

        // Min/max visible
        void UpdateVisibleMinMax() {
            // The visible window has a fixed width xDataVisible_, and its right edge moves left as
            // the pan offset grows. Example: maxX_ 100, 10 visible, width 200, pan 400 gives 100 -
            // 10 * 400 / 200 = 80, so 70..80 is shown.
            if(IsBoundsValid()) {
                xVisibleMax = maxX_ - (xDataVisible_ * pan_position_) / graphRect.Width;
                xVisibleMin = xVisibleMax - xDataVisible_;
            }
        }

        public double xVisibleMin { get; private set; }
        public double xVisibleMax { get; private set; }

        /***********\
        |*  DRAW  *|
        \***********/

        void DrawBorder(ICanvas canvas) {
            canvas.StrokeRectangle(graphRect, axisColor, axisThickness);
        }

        // Space to make tick labels
        void DrawNoXAxis(ICanvas canvas) {
            // Plain tick marks only, a third of the normal tick length, with no labels.
            if(xDataTickInterval_ > 0) {
                // Starts at the smallest multiple of the interval at or above the visible max and
                // steps down. Example: interval 7 and max 100 start at 105, which is skipped as
                // out of range, then draw 98, 91 and so on down to the visible min.
                double xtick = xDataTickInterval_ * Math.Ceiling(xVisibleMax / xDataTickInterval_);
                double xtick_top = graphRect.Bottom;
                double xtick_bottom = xtick_top + axisThickness / 2 + tickLength / 3;
                while(xtick >= xVisibleMin) {
                    if(xtick <= xVisibleMax) {
                        double xpos = xPosForX(xtick);
                        canvas.DrawLine(xpos, xtick_top, xpos, xtick_bottom, axisColor, tickThickness);
                    }
                    xtick -= xDataTickInterval_;
                }
            }
        }

        void DrawMinimalXAxis(ICanvas canvas) {
            if(xDataTickInterval_ > 0) {
                double xtick = xDataTickInterval_ * Math.Ceiling(xVisibleMax / xDataTickInterval_);
                double xtick_top = graphRect.Bottom;
                double xtick_texty = xtick_top + axisThickness / 2 + tickLength;
                double xtick_bottom = xtick_top + axisThickness / 2 + tickLength / 3;
                while(xtick >= xVisibleMin) {
                    if(xtick <= xVisibleMax) {
                        // The source may return an empty label to leave out a tick; then neither
                        // the tick nor a label is drawn.
                        var label = data_source_.minimalLabelForX(xtick);

                        if(!string.IsNullOrEmpty(label)) {
                            double xpos = xPosForX(xtick);

                            TextMetrics size1 = graphics_.MeasureText(label, baseFont_);

                            canvas.DrawLine(xpos, xtick_top, xpos, xtick_bottom, axisColor, tickThickness);
                            // The label is centred on the tick and its baseline placed one ascent
                            // below the tick end.
                            canvas.DrawText(label, new Point(xpos - size1.Width / 2, xtick_texty + size1.Ascent),
                                            baseFont_, labelColor);
                        }
                    }
                    xtick -= xDataTickInterval_;
                }
            }
        }

        void DrawFullXAxis(ICanvas canvas) {
            if(xDataTickInterval_ > 0) {
                double xtick = xDataTickInterval_ * Math.Ceiling(xVisibleMax / xDataTickInterval_);
                double xtick_top = graphRect.Bottom;
                double xtick_texty = xtick_top + axisThickness / 2 + tickLength;
                double xtick_bottom = xtick_top + axisThickness / 2 + tickLength / 3;
                while(xtick >= xVisibleMin) {
                    if(xtick <= xVisibleMax) {
                        // The source passes two label strings through a callback, and they are
                        // drawn as two centred rows, the second one label height below the first.
                        data_source_.labelForX(xtick, (label1, label2) => {
                            double xpos = xPosForX(xtick);

                            TextMetrics size1 = graphics_.MeasureText(label1, baseFont_);
                            TextMetrics size2 = graphics_.MeasureText(label2, baseFont_);

                            canvas.DrawLine(xpos, xtick_top, xpos, xtick_bottom, axisColor, tickThickness);
                            canvas.DrawText(label1, new Point(xpos - size1.Width / 2,
                                                              xtick_texty + size1.Ascent),
                                            baseFont_, labelColor);
                            canvas.DrawText(label2, new Point(xpos - size2.Width / 2,
                                                              xtick_texty + size1.Ascent + size2.Size.Height),
                                            baseFont_, labelColor);
                        });
                    }
                    xtick -= xDataTickInterval_;
                }
            }
        }

        public string WidestYLabel {
            get {
                return yLabelWidest_;
            }
            set {
                // The new text is measured in InitialiseFont and stored in textSizeY_, which sets
                // the left margin when setup runs.
                if(yLabelWidest_ != value) {
                    yLabelWidest_ = value;
                    InitialiseFont();
                    host_.Invalidate();
                }
            }
        }

        public double FontScale {
            get {
                return baseScale_;
            }
            set {
                // The font sizes and text measurements are rebuilt on any change; the same holds
                // for FontSize below.
                if(baseScale_ != value) {
                    baseScale_ = value;
                    InitialiseFont();
                    host_.Invalidate();
                }
            }
        }

        public double FontSize {
            get {
                return baseSize_;
            }
            set {
                if(baseSize_ != value) {
                    baseSize_ = value;
                    InitialiseFont();
                    host_.Invalidate();
                }
            }
        }

        public bool StandardRanges {
            get {
                return standardRanges_;
            }
            set {
                // Changing this only marks the y range dirty; InitialiseYAxis uses the static
                // range only when both static limits are numbers.
                if(standardRanges_ != value) {
                    standardRanges_ = value;
                    yaxisdirty_ = true;
                    host_.Invalidate();
                }
            }
        }

        public bool ForceMetric {
            get {
                return force_metric_;
            }
            set {
                if(force_metric_ != value) {
                    force_metric_ = value;
                    // Switches the unit strings and converter, which also marks the y range dirty.
                    InitialiseUnits();
                    host_.Invalidate();
                }
            }
        }

        void DrawFullYAxis(ICanvas canvas) {

            // When the delegate asks for axis lines, each labelled tick also gets a thin line
            // across the whole plot.
            bool zones = draw_delegate_.axisLines;

            if(yDataTickInterval_ > 0) {
                double ytick = yDataTickInterval_ * Math.Ceiling(maxY_ / yDataTickInterval_);
                double ytick_right = graphRect.Left - axisThickness / 2 - tickLength / 3;
                // This works out to graphRect.Left, so the tick runs from a short distance outside
                // the border up to the border.
                double ytick_left = ytick_right + axisThickness / 2 + tickLength / 3;
                double ytick_textx = graphRect.Left - axisThickness / 2 - tickLength;
                while(ytick >= minY_) {
                    // Ticks outside the source's absolute limits are skipped; a null limit means
                    // that side is unbounded.
                    if(ytick <= maxY_
                       && (null == data_source_.yAbsoluteMinValue || ytick >= data_source_.yAbsoluteMinValue)
                       && (null == data_source_.yAbsoluteMaxValue || ytick <= data_source_.yAbsoluteMaxValue)) {
                        var label = draw_delegate_.labelForY(this, ytick);

                        if(!string.IsNullOrEmpty(label)) {
                            double ypos = yPosForY(ytick);

                            TextMetrics size = graphics_.MeasureText(label, baseFont_);

                            canvas.DrawLine(ytick_right, ypos, ytick_left, ypos, axisColor, tickThickness);
                            if(zones) {
                                canvas.DrawLine(graphRect.Left, ypos, graphRect.Right, ypos, axisColor, 0.75);

                            }
                            // Right-aligned so that the text ends at the tick, with its baseline
                            // at the tick's y position.
                            canvas.DrawText(label, new Point(ytick_textx - size.Width, ypos), baseFont_, labelColor);
                                          
                        }
                    }
                    ytick -= yDataTickInterval_;
                }
            }
        }

        void DrawMinimalYAxis(ICanvas canvas) {
            double ytick_right = graphRect.Left - axisThickness / 2 - tickLength / 3;
            double ytick_left = ytick_right + axisThickness / 2 + tickLength / 3;
            double ytick_textx = graphRect.Left - axisThickness / 2 - tickLength;

            // Labels the nearest whole values inside the range. Example: a range of -0.5..10.5
            // labels 0 and 10.
            double min = Math.Ceiling(minY_);
            double max = Math.Floor(maxY_);
            string mintick = draw_delegate_.labelForY(this, min);
            string maxtick = draw_delegate_.labelForY(this, max);

            // A null label becomes an empty string so it can still be measured and drawn.
            if(string.IsNullOrEmpty(mintick)) {
                mintick = "";
            }

            if(string.IsNullOrEmpty(maxtick)) {
                maxtick = "";
            }

            TextMetrics minsize = graphics_.MeasureText(mintick, baseFont_);
            TextMetrics maxsize = graphics_.MeasureText(maxtick, baseFont_);

            double minline = yPosForY(min);
            double maxline = yPosForY(max);

            canvas.DrawLine(ytick_right, minline, ytick_left, minline, axisColor, tickThickness);
            canvas.DrawLine(ytick_right, maxline, ytick_left, maxline, axisColor, tickThickness);
            canvas.DrawText(mintick, new Point(ytick_textx - minsize.Width, minline), baseFont_, labelColor);
            canvas.DrawText(maxtick, new Point(ytick_textx - maxsize.Width, maxline), baseFont_, labelColor);
        }

        /// <summary>
        /// Tick marks only, using the same stepping and absolute limits as the full y axis.
        /// </summary>
        void DrawNoYAxis(ICanvas canvas) {
            if(yDataTickInterval_ > 0) {
                double ytick = yDataTickInterval_ * Math.Ceiling(maxY_ / yDataTickInterval_);
                double ytick_right = graphRect.Left - axisThickness / 2 - tickLength / 3;
                double ytick_left = ytick_right + axisThickness / 2 + tickLength / 3;
                while(ytick >= minY_) {
                    if(ytick <= maxY_
                       && (null == data_source_.yAbsoluteMinValue || ytick >= data_source_.yAbsoluteMinValue)
                       && (null == data_source_.yAbsoluteMaxValue || ytick <= data_source_.yAbsoluteMaxValue)) {
                        double ypos = yPosForY(ytick);

                        canvas.DrawLine(ytick_right, ypos, ytick_left, ypos, axisColor, tickThickness);
                    }
                    ytick -= yDataTickInterval_;
                }
            }
        }

        public void drawHospitalisation(ICanvas ctx, double opacity) {
            Color hospColor = hospitalColor.WithAlpha(opacity);

            // Width in pixels of a day-long cell, taken as the x span of 24 / bucketSize_ units;
            // each flag strip takes a fifth of it, at most STRIP_WIDTH_MAX.
            double cell_w = xPosForX(0) - xPosForX(-24 / bucketSize_);
            double strip_area = cell_w / 5;
            double strip_w = Math.Min(strip_area, STRIP_WIDTH_MAX);

            this.DataSource.visitHospitalisation(xVisibleMin, xVisibleMax, (obj) => {
                double xraw = this.DataSource.xForDate(obj.Date);
                // Snaps the date to the start of its 24-hour cell in x units. Example: bucketSize_
                // 3 and xraw 10.5 give floor(3 * 10.5 / 24) = 1, and 24 * 1 / 3 = 8.
                double x = 24.0 * Math.Floor((bucketSize_ * xraw / 24.0)) / bucketSize_;

                double xpos = xPosForX(x);
                // The hospital fill spans the whole cell; the other flags are drawn as narrow
                // strips placed side by side from the cell's left edge.
                if(obj.Hospital) {
                    ctx.FillRectangle(xpos, graphRect.Top, cell_w, graphRect.Height, hospColor);
                }

                if(obj.Antibiotic) {
                    ctx.FillRectangle(xpos, graphRect.Top, strip_w, graphRect.Height, antibioticColor);
                    xpos += strip_w;
                }

                if(obj.Steroid) {
                    ctx.FillRectangle(xpos, graphRect.Top, strip_w, graphRect.Height, steroidsColor);
                    xpos += strip_w;
                }

                if(obj.AsthmaAttack) {
                    ctx.FillRectangle(xpos, graphRect.Top, strip_w, graphRect.Height, aattackColor);
                }
            });
        }

        public string title() {
            if(data_source_ != null) {
                return data_source_.title;
            }
            else {
                return "";
            }
        }

        public string captionForY(Datum d) {
            if(data_source_ != null) {
                // The source formats the caption from the datum's date and the current unit
                // choice.
                return data_source_.captionForY(data_source_.dateForX(d.x), d, force_metric_);
            }
            else {
                return d.y0.ToString();
            }

        }

        public void drawZones(ICanvas ctx) {
            DataSource.visitZones((min, max, color) => {
                // Zone limits are in source units and are converted before mapping; yPosForY
                // clamps, so zones outside the visible range are cut off at the plot edges.
                double y0 = yPosForY(Yconverter(min));
                double y1 = yPosForY(Yconverter(max));

                ctx.FillRectangle(graphRect.Left, y1, graphRect.Width, y0 - y1, color);
            });
        }
         
        public void drawTarget(ICanvas ctx) {
            DataSource.visitTarget((val, color) => {
                // Converted like the data, so the target line stays in the right place when
                // switching units.
                double y = yPosForY(Yconverter(val));

                ctx.DrawLine(graphRect.Left, y, graphRect.Right, y, color, targetWidth);
            });
        }
  
        double xForChunk(int c) {
            // Right edge of chunk c. Example: maxX_ 100, chunkSize_ 2 and xDataVisible_ 10 give
            // 100 for chunk 0 and 80 for chunk 1.
            return maxX_ - chunkSize_ * xDataVisible_ * c;
        }

        int chunkForX(double x) {
            // Inverse of xForChunk, clamped to the valid indices. With the same numbers, x = 75
            // gives floor(25 / 20) = 1; x above maxX_ maps to 0, and x far below minX_ maps to the
            // last chunk.
            int c = (int)(Math.Floor((maxX_ - x) / (chunkSize_ * xDataVisible_)));
            if(c < 0) {
                return 0;
            }
            else if(c >= numChunks_) {
                return numChunks_ - 1;
            }
            else {
                return c;
            }
        }

        public double xForXpos(double xpos) {
            var left = graphRect.Left;
            var right = graphRect.Right;
            var width = right - left;
            // Inverse of xPosForX: the left edge maps to xVisibleMin and the right edge to
            // xVisibleMin + xDataVisible_.
            return xVisibleMin + (xpos - left) * xDataVisible_ / width;
        }

        public double xPosForX(double x) {
            var left = graphRect.Left;
            var right = graphRect.Right;
            var width = right - left;
            // Linear map of the visible window onto the plot width. Example: visible 70..80 and
            // left 50, width 200 put x = 75 at 150.
            return left + width * (x - xVisibleMin) / xDataVisible_;
        }
         
        public double yForYpos(double ypos) {
            var top = graphRect.Top;
            var bottom = graphRect.Bottom;
            var height = bottom - top;
            // Pixel y grows downward, so the bottom edge maps to minY_ and the top edge to maxY_.
            // The result is not clamped.
            return minY_ + (bottom - ypos) * (maxY_ - minY_) / height;
        }

        public double yCenterPos() {
            return graphRect.Center.Y;
        }

        public double yPosForY(double y) {
            var top = graphRect.Top;
            var bottom = graphRect.Bottom;
            var height = bottom - top;
            // Clamped to the plot rectangle, so values outside the range are drawn on the nearest
            // edge. Example: range 0..100, top 10, bottom 210, y = 25 gives 210 - 200 * 0.25 =
            // 160.
            return Math.Max(Math.Min(bottom - height * (y - minY_) / (maxY_ - minY_), bottom), top);
        }

        public double panPositionForX(double x) {
            // The pan offset that puts x at the right edge of the plot; it is the inverse of the
            // formula in UpdateVisibleMinMax.
            return graphRect.Width * (maxX_ - x) / xDataVisible_;
        }

        public void resetTapPosition() {
            tap_position_ = -1.0;
        }

        public void panToX(double x) {
            // Moves the view straight to x and clears any tap.
            pan_position_ = panPositionForX(x);
            tap_position_ = -1.0;
            UpdateVisibleMinMax();
            yaxisdirty_ = true;
            host_.Invalidate();
        }

        public double computeYtickInterval() {
            // Only a full y axis gets a stepped tick interval; the other modes return 0, which the
            // tick loops take as no ticks.
            if(YAxisType != MarginType.FULL) {
                return 0;
            }

            // Trial and error. 
            double idealInterval = (maxY_ - minY_) / 11;
            if(idealInterval <= 0) {
                return 0;
            }

            // Starts one decade below the ideal step and grows through a 1-5-10 series until it
            // reaches the ideal step. Example: a range of 33 gives an ideal of 3, a start of 0.1,
            // then 0.5, 1 and 5, so it returns 5; a range of 110 gives 10.
            double tenpower = Math.Pow(10, Math.Floor(Math.Log10(idealInterval)) - 1);
            while(tenpower < idealInterval) {
                tenpower *= 5;
                if(tenpower >= idealInterval) {
                    break;
                }

                tenpower *= 2;
                if(tenpower >= idealInterval) {
                    break;
                }
            }
            return tenpower;
        }

        double computeXtickInterval() {
            if(XAxisType == MarginType.NONE) {
                // With no x axis the interval is 1, since DrawNoXAxis draws unlabelled ticks only.
                return 1;
            }

            var width = this.clipRect.Size.Width;
            if(width <= 0) {
                return 0;
            }

            // How many labels fit across the plot with 10% spacing. Example: width 300 and label
            // width 30 allow about 9.09 labels.
            double maxlabels = width / (1.1 * this.textSizeX_.Size.Width);

            // Wrap this with lamba to avoid hairy code duplication
            var bsize = this.bucketSize_;
            var vis = this.xDataVisible_;
            Func<double, bool> SpaceEnough = (skip) => {
                return vis / skip <= maxlabels;
            };
            // Candidate steps depend on the bucket size; the first one whose label count fits is
            // used. Example: 30 visible daily buckets with room for 9.09 labels reject 1 (30
            // labels) and 2 (15) and pick 7 (about 4.3).
            if(bsize == 24) {
                // Daily
                if(SpaceEnough(1))
                    return 1;
                else if(SpaceEnough(2))
                    return 2;
                else if(SpaceEnough(7))
                    return 7;
                else if(SpaceEnough(14))
                    return 14;
                else if(SpaceEnough(30))
                    return 30;
                else {
                    // Beyond the fixed steps it tries multiples of 90 until the labels fit; the
                    // 3-hour and hourly branches below do the same with 8 and 24.
                    for(int n = 1;; n += 1) {
                        if(SpaceEnough(90 * n))
                            return 90 * n;
                    }
                }
            }
            else if(bsize == 3) {
                // 3 hours
                if(SpaceEnough(1))
                    return 1;
                else if(SpaceEnough(2))
                    return 2;
                else if(SpaceEnough(4))
                    return 4;
                else {
                    for(int n = 1;; n += 1) {
                        if(SpaceEnough(8 * n))
                            return 8 * n;
                    }
                }
            }
            else {
                // Hourly
                if(SpaceEnough(1))
                    return 1;
                else if(SpaceEnough(2))
                    return 2;
                else if(SpaceEnough(4))
                    return 4;
                else if(SpaceEnough(8))
                    return 8;
                else {
                    for(int n = 1;; n += 1) {
                        if(SpaceEnough(24 * n))
                            return 24 * n;
                    }
                }

            }

        }

        Action<Datum> GetConvertedDataReceiver(Action<double, double, double, double> receiver) {
            // The converter is captured when the receiver is built, so a later change of units
            // does not affect a receiver already handed out. The raw y0 is passed as well, next to
            // the converted values.
            var converter = Yconverter;
            return (obj) => {
                receiver(obj.x, converter(obj.y0), converter(obj.y1), obj.y0);
            };
        }

        public void visitDatumsBetween(double min,
                                       double max,
                                       Action<Datum> receiver) {
            // The chunk for min has the higher index, so the loop walks from the oldest chunk to
            // the newest and skips chunks not fetched yet.
            int c0 = chunkForX(min);
            int c1 = chunkForX(max);
            for(int c = c0; c >= c1; --c) {
                var chunk = chunks_[c];
                if(null != chunk) {
                    chunk.visitBetween(min, max, receiver);
                }
            }
        }

        public bool earliestDatumAfter(double x,
                                       Action<Datum> receiver,
                                       bool include_extra) {
            // Walks toward newer chunks and stops at the first missing one, so results never skip
            // over a gap in the fetched data.
            int c = chunkForX(x);
            for(; c >= 0; --c) {
                var chunk = chunks_[c];
                if(null == chunk)
                    break;

                if(chunk.earliestDataAfter(x, receiver, include_extra)) {
                    return true;
                }
            }

            return false;
        }

        public bool latestDatumBefore(double x,
                                      Action<Datum> receiver,
                                      bool include_extra) {
            // Walks toward older chunks and stops at the first missing one.
            int c = chunkForX(x);
            for(; c < numChunks_; ++c) {
                var chunk = chunks_[c];
                if(null == chunk)
                    break;

                if(chunk.latestDataBefore(x, receiver, include_extra)) {
                    return true;
                }
            }

            return false;
        }

        public bool findNearestDatumTo(double x0,
                                       Action<Datum> receiver,
                                       bool include_extra) {
            // The later neighbour counts only if it is left of the visible max, and the earlier
            // one only if it is at or right of the visible min. The closer of the two wins, and a
            // tie goes to the later one. Example: x0 50 with neighbours at 52 and 49 picks 49.
            Datum vd = null;
            earliestDatumAfter(x0, datum => {
                if(datum.x < xVisibleMax) {
                    vd = datum;
                }
            }, include_extra);

            latestDatumBefore(x0, datum => {
                if(datum.x >= xVisibleMin) {
                    if(null == vd || Math.Abs(x0 - datum.x) < Math.Abs(x0 - vd.x)) {
                        vd = datum;
                    }
                }
            }, include_extra);

            if(null != vd) {
                receiver(vd);
                return true;
            }

            return false;
        }

        public void drawCaption(ICanvas canvas, double x, string c1, string c2) {
            var grect = this.graphRect;

            double xpos = xPosForX(x);
            Font font = this.captionFont_;

            // Caption lines may use the plot width less a margin on each side.
            double maxw = grect.Width - topMargin * 2;

            TextMetrics tmetrics1 = canvas.MeasureText(c1, font);
            if(tmetrics1.Width > maxw) {
                // Shrinks the font in proportion to the overflow. Example: a 250-pixel line with
                // 200 available scales a 14-point font to 11.2.
                font = captionFont_.WithSize(font.Size * maxw / tmetrics1.Width);
                tmetrics1 = canvas.MeasureText(c1, font);
            }

            TextMetrics tmetrics2 = canvas.MeasureText(c2, font);
            if(tmetrics2.Width > maxw) {
                // The second line can shrink the font further; the first line is then measured
                // again because both lines share the font.
                font = captionFont_.WithSize(font.Size * maxw / tmetrics2.Width);
                tmetrics2 = canvas.MeasureText(c2, font);
                tmetrics1 = canvas.MeasureText(c1, font);
            }

            double ypos = (grect.Top + grect.Bottom) / 2;
            double y1 = ypos + tmetrics2.Ascent * 1.5;
            double y0 = ypos - tmetrics1.Ascent;
            double y2 = y1 + tmetrics2.Descent;

            canvas.DrawLine(xpos, grect.Top, xpos, grect.Bottom, cursorColor, cursorWidth);

            // On the left half the box extends right from the cursor and is pushed back from the
            // right edge; on the right half it extends left and is pushed back from the left edge.
            if(xpos < graphRect.Center.X) {
                double xtext = xpos;
                double wtext = Math.Max(tmetrics1.Width, tmetrics2.Width) + 2 * topMargin;
                if(wtext + xtext > grect.Right) {
                    xtext = grect.Right - wtext;
                }

                var rect = new Rect(xtext, y0, wtext, y2 - y0);
                canvas.FillRectangle(rect, captionBoxColor);

                canvas.DrawText(c1, new Point(xtext + topMargin, ypos), font, captionColor);
                canvas.DrawText(c2, new Point(xtext + topMargin, y1), font, captionColor);
            }
            else {
                double xtext = xpos;
                double wtext = Math.Max(tmetrics1.Width, tmetrics2.Width) + 2 * topMargin;
                double x0text = xtext - wtext;
                if(x0text < grect.Left) {
                    x0text = grect.Left;
                    xtext = x0text + wtext;
                }

                Rect rect = new Rect(x0text, y0, wtext, y2 - y0);
                canvas.FillRectangle(rect, captionBoxColor);

                // The text is right-aligned within the box, keeping topMargin of padding from the
                // cursor side.
                canvas.DrawText(c1, new Point(xtext - tmetrics1.Width - topMargin, ypos), font, captionColor);
                canvas.DrawText(c2, new Point(xtext - tmetrics2.Width - topMargin, y1), font, captionColor);
            }
        }
    }
}
