/*
 * Builds a settings slide that shows the most recent sleep span's length and quality and opens
 * sleep or step detail views when tapped. The constructor wires the tap handlers and starts
 * ProcessSleepRecords, which reads ten days of sleep records from the health data service. It
 * joins spans that meet across midnight or sit less than two minutes apart and counts each span's
 * minutes by reading level. The resulting list is stored in _spans, which the sleep detail page
 * receives. _vm is kept in step with BindingContext so the steps tap can reach the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Autofac;

namespace Miberio
{
	public partial class Buddy2SettingsSlide : StackLayout
	{

        Interfaces.IHealthDataService _hds;

        private BuddyBand2SettingsViewModel _vm;
        /// <summary>
        /// Newest span first: today's spans come before earlier days, and within a day later spans
        /// come first. The list is replaced as a whole only when ProcessSleepRecords finishes.
        /// </summary>
        private List<DiscreetSleepSpan> _spans = new List<DiscreetSleepSpan>();



        public Buddy2SettingsSlide(IComponentContext container, Interfaces.IHealthDataService hds)
		{
            InitializeComponent();

			// Setting BindingContext runs OnBindingContextChanged, which fills _vm.
			this.BindingContext = container.Resolve<BuddyBand2SettingsViewModel>();
            _settings.BindingContext = container.Resolve<BuddyBand2SettingsViewModel>();

            _sleepDataBtn.ClickAction = new Controls.Activ8ClickableStackLayout.ClickActionDelgate(SleepDataClicked);
            _stepsDataBtn.ClickAction = new Controls.Activ8ClickableStackLayout.ClickActionDelgate(StepsDataClicked);

            _hds = hds;

            // Not awaited, so control comes back here at the method's first await and _spans keeps
            // its earlier contents until all ten days are read.
            ProcessSleepRecords();

            if (_spans.Count > 0)
            {
                // spanMinutes counts readings, one per minute, so 450 readings show as "07" hours
                // and "30" minutes.
                _lastSleepTimeHr.Text = TimeSpan.FromMinutes(_spans[0].spanMinutes).ToString("hh");
                _lastSleepTimeMin.Text = TimeSpan.FromMinutes(_spans[0].spanMinutes).ToString("mm");
                _lastSleepQuality.Text = _spans[0].spanQuality.ToString("0");
            }
            else
            {
                _lastSleepTimeHr.Text = "--";
                _lastSleepTimeMin.Text = "--";
                _lastSleepQuality.Text = "--";
            }

        }

        //get data from hds, create sleep spans and find "all day" sleepspans asynch
        async void ProcessSleepRecords()
        {
            var spans = new List<DiscreetSleepSpan>();
            // x is days back from today, so x = 0 is today and x = 9 is nine days ago.
            for (int x = 0; x < 10; x++)
            {
                DateTime dt = DateTime.Today;
                DateTime day = dt.AddDays(-x);
                SleepRecord rec = await _hds.GetSleepData(day);
                var removeLastDay = false;
                if (rec.SleepSpans.Count >= 1)
                {
                    // Walks spans from last to first, so the span just before i is still unread
                    // and can be merged into it.
                    for (int i = rec.SleepSpans.Count - 1; i >= 0; i--)
                    {
                        // Set by the two-minute merge below, it skips span i-1, whose minutes were
                        // already folded into span i.
                        if (removeLastDay)
                        {
                            removeLastDay = false;
                            continue;
                        }

                        DiscreetSleepSpan spx = new DiscreetSleepSpan();
                        spx.date = DateTime.Today.AddDays(-x);
                        spx.startTime = rec.SleepSpans[i].Item1;
                        spx.endTime = rec.SleepSpans[i].Item2;

                        // A span ending at 24:00 runs past midnight and is skipped here. When the
                        // next day's record is read, its span that starts at 00:00 takes over this
                        // span's start time and readings.
                        if (spx.endTime == new TimeSpan(24,0,0))
                        {
                            continue;
                        }



                        SleepRecord actualRecord = new SleepRecord();
                        int actualSleepIndex = -1;
                        // Example: if yesterday's last span is 23:00–24:00 and today's span is
                        // 00:00–06:30, the joined span starts at 23:00 and is dated yesterday.
                        if (spx.startTime == new TimeSpan(0,0,0))
                        {//only do this if the orithinal span start time is 0
                            var startTime = day.AddDays(-1);
                            SleepRecord startDayRecord = await _hds.GetSleepData(startTime);
                            if (startDayRecord.SleepSpans.Count > 0)
                            {
                                spx.date = startTime;
                                actualRecord = startDayRecord;
                                actualSleepIndex = startDayRecord.SleepSpans.Count - 1;
                                spx.startTime = startDayRecord.SleepSpans[actualSleepIndex].Item1;
                            }
                        }

                        // A previous span ending at 13:00 and this one starting at 13:01 give diff
                        // 1, so they merge. Overlaps give a negative diff and merge too. If the
                        // midnight join also applied, this merge replaces actualRecord and
                        // actualSleepIndex.
                        if ((i-1) >= 0)
                        {
                            TimeSpan sc = rec.SleepSpans[i-1].Item2;
                            var diff = (spx.startTime - sc).TotalMinutes; 
                            if (diff < 2)
                            {
                                actualRecord = rec;
                                actualSleepIndex = (i - 1);
                                spx.startTime = rec.SleepSpans[i-1].Item1;
                                removeLastDay = true;
                            }
                        }                        

                        //fill readings for actual record
                        if (actualRecord.RawData.Count > 0)
                        {
                            // actualSleepIndex points at the merged span in actualRecord, so these
                            // readings belong to the part that was joined on.
                            TimeSpan firstTime = actualRecord.SleepSpans[actualSleepIndex].Item1;
                            TimeSpan secondTime = actualRecord.SleepSpans[actualSleepIndex].Item2;                     
                            foreach (KeyValuePair<TimeSpan, double> recs in actualRecord.RawData)
                            {                                

                                if(recs.Key >= firstTime && recs.Key <= secondTime)//get those that are in the timeframe of the span
                                {
                                     
                                    spx.sleepRecords[recs.Key] = recs.Value;//add time frame to dictionary
                                    // Each reading counts as one minute. Values up to 1 count as
                                    // good sleep, values above 1 up to 7 as disturbed, and values
                                    // above 7 as awake.
                                    if (recs.Value <= 1)
                                    {//if its a one it's a good sleep
                                        spx.goodSleepMins++;
                                    }
                                    else if (recs.Value <= 7)
                                    {//if its something inbetween. not that good
                                        spx.disturbedSleepMins++;
                                    }
                                    else
                                    {
                                        spx.awakeMins++;//its awake trust me.
                                    }
                                    spx.spanMinutes++;//count total mintues in span

                                }
                                
                            }
                        }

                        //Fill readins for current record
                        if(rec.RawData.Count > 0)
                        {
                            // Adds the readings inside span i itself. Keys are times of day, so
                            // readings from two records with the same time share one dictionary
                            // entry but are both counted.
                            TimeSpan firstTime = rec.SleepSpans[i].Item1;
                            TimeSpan secondTime = rec.SleepSpans[i].Item2;                            
                            foreach (KeyValuePair<TimeSpan, double> recs in rec.RawData)
                            {

                                if (recs.Key >= firstTime && recs.Key <= secondTime)//get those that are in the timeframe of the span
                                {

                                    spx.sleepRecords[recs.Key] = recs.Value;//add time frame to dictionary
                                    if (recs.Value <= 1)
                                    {//if its a one it's a good sleep
                                        spx.goodSleepMins++;
                                    }
                                    else if (recs.Value <= 7)
                                    {//if its something inbetween. not that good
                                        spx.disturbedSleepMins++;
                                    }
                                    else
                                    {
                                        spx.awakeMins++;//its awake trust me.
                                    }
                                    spx.spanMinutes++;//count total mintues in span

                                }

                            }
                        }

                        // Percentage of good minutes. For example, 300 good of 450 gives about
                        // 66.7. With no readings in the span this is 0/0, which gives NaN.
                        spx.spanQuality = (float)spx.goodSleepMins / spx.spanMinutes * 100;//take our good mins and finall percentage


                        spans.Add(spx);//then add

                        
                        
                    }
                }
                
                

            }
            // Swapped in only after every day has been read, so the sleep detail page gets either
            // the old list or the complete new one.
            _spans = spans;
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Cleared first, so any other context type leaves _vm null.
            _vm = null;

            var vm = BindingContext as BuddyBand2SettingsViewModel;
            if (vm == null) { return; }


            _vm = vm;


        }
        
        public void SleepDataClicked(string action, string[] args)
        {
            // Passes the current list, which is empty if it is tapped before processing finishes.
            // The modal push is not awaited.
            Buddy2SleepDetailPage nextPage = new Buddy2SleepDetailPage(_hds, _spans);
            
            this.Navigation.PushModalAsync(nextPage);
        }
        
        public void StepsDataClicked(string action, string[] args)
        {
            // Depends on _vm, which OnBindingContextChanged set from the context assigned in the
            // constructor.
            _vm.GoToHealthDataView();
        }

	}
}
