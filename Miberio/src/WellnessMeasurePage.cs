/*
 * Walks the user through five daily questions as a chain of slides: wellness, appetite, cough,
 * breathing, then energy. Each Make method builds a slide prefilled with the latest stored value
 * for its tracker when that value's start date falls on the page's day, or 0 otherwise. Each Done
 * handler saves the answer and then calls its own Skip, so answering and skipping advance the same
 * way. Each Skip replaces the current slide with the next, and the last one calls the supplied
 * callback.
 */
using Vernacular;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;

namespace Miberio
{
  public class WellnessMeasurePage : SlidingView
  {
    private Action done_;
		/// <summary>
		/// Fixed when the page is built, so a page left open past midnight still compares stored
		/// items against the earlier day.
		/// </summary>
		private DateTime today_;
    public WellnessMeasurePage(Action done)
    {
      done_ = done;
			today_ = DateTime.Today.Date;
			// Only the wellness slide is built here; every later slide is reached through the Done
			// or Skip handlers.
			CommonApp.CurrentCommonApp.AsyncReport(Top(MakeWellness()));
		}
    private View MakeWellness()
    {
			var latest = CommonApp.CurrentCommonApp.getDataModel().GetLatestNumericItemForType(MetaData.WELLNESS.Tracker);
			var value = 0.0;
			// Items from an earlier day are ignored, so each question starts at 0 on a new day;
			// for example, yesterday's entry gives 0 and one from this morning gives its value.
			if (latest != null)
			{
				if(latest.StartDate.Date == today_)
				{
					value = latest.Value;
				}
			}
      return new WellnessQuestionSlide(Catalog.GetString("Wellness"),
        Catalog.GetString("How are you feeling today?"),
        Color.Green,
        WellbeingDone,
        WellbeingSkip,
				value
      );
    }
    public void WellbeingDone(int value)
    {
      var now = DateTime.UtcNow;

      Dictionary<string, object> data = new Dictionary<string, object>();
      // One entry per record, keyed by the tracker, with the answer stored as an Int32.
      data.Add(MetaData.WELLNESS.Tracker, (Int32)value);
      // Each answer gets a fresh Guid and identical start and end times taken from the current UTC
      // time.
      CommonApp.CurrentCommonApp.getDataModel().SetData(SelviTro.SourceName.Application, Guid.NewGuid(), now, now, null, data, true, null, -1, null, false);
      // Saving reuses the skip path, so both lead to the appetite slide.
      WellbeingSkip();
    }
    public void WellbeingSkip()
    {
      CommonApp.CurrentCommonApp.AsyncReport(Replace(MakeAppetite(), Direction.RightToLeft));
    }

    private View MakeCough()
    {
			var latest = CommonApp.CurrentCommonApp.getDataModel().GetLatestNumericItemForType(MetaData.COUGH.Tracker);
			var value = 0.0;
			if (latest != null)
			{
				if(latest.StartDate.Date == today_)
				{
					value = latest.Value;
				}
			}

      return new WellnessQuestionSlide(Catalog.GetString("Cough"),
        Catalog.GetString("How is your cough today?"),
        Color.Purple,
        CoughDone,
        CoughSkip,
				value
      );
    }
    public void CoughDone(int value)
    {
      var now = DateTime.UtcNow;

      Dictionary<string, object> data = new Dictionary<string, object>();
      data.Add(MetaData.COUGH.Tracker, (Int32)value);
      CommonApp.CurrentCommonApp.getDataModel().SetData(SelviTro.SourceName.Application, Guid.NewGuid(), now, now, null, data, true, null, -1, null, false);
      CoughSkip();
    }
    public void CoughSkip()
    {
      // Breathing follows cough; the order comes from these Skip calls, not from the order in
      // which the methods are declared.
      CommonApp.CurrentCommonApp.AsyncReport(Replace(MakeBreathing(), Direction.RightToLeft));
    }
    
		private View MakeAppetite()
		{
			var latest = CommonApp.CurrentCommonApp.getDataModel().GetLatestNumericItemForType(MetaData.APPETITE.Tracker);
			var value = 0.0;
			if (latest != null)
			{
				if(latest.StartDate.Date == today_)
				{
					value = latest.Value;
				}
			}

			return new WellnessQuestionSlide(Catalog.GetString("Appetite"),
				Catalog.GetString("How is your appetite today?"),
				Color.Green,
				AppetiteDone,
				AppetiteSkip,
				value
			);
		}

		public void AppetiteDone(int value)
		{
			var now = DateTime.UtcNow;

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add(MetaData.APPETITE.Tracker, (Int32)value);
			CommonApp.CurrentCommonApp.getDataModel().SetData(SelviTro.SourceName.Application, Guid.NewGuid(), now, now, null, data, true, null, -1, null, false);
			AppetiteSkip();
		}

		public void AppetiteSkip()
		{
			// Appetite leads to cough, even though MakeCough is declared earlier in the class.
			CommonApp.CurrentCommonApp.AsyncReport(Replace(MakeCough(), Direction.RightToLeft));
		}

		private View MakeBreathing()
		{
			var latest = CommonApp.CurrentCommonApp.getDataModel().GetLatestNumericItemForType(MetaData.BREATHING.Tracker);
			var value = 0.0;
			if (latest != null)
			{
				if(latest.StartDate.Date == today_)
				{
					value = latest.Value;
				}
			}

			return new WellnessQuestionSlide(Catalog.GetString("Breathing"),
				Catalog.GetString("How is your breathing today?"),
				Color.Purple,
				BreathingDone,
				BreathingSkip,
				value
			);
		}
		public void BreathingDone(int value)
		{
			var now = DateTime.UtcNow;

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add(MetaData.BREATHING.Tracker, (Int32)value);
			CommonApp.CurrentCommonApp.getDataModel().SetData(SelviTro.SourceName.Application, Guid.NewGuid(), now, now, null, data, true, null, -1, null, false);
			BreathingSkip();
		}
		public void BreathingSkip()
		{
			// Energy is the final question in the chain.
			CommonApp.CurrentCommonApp.AsyncReport(Replace(MakeEnergy(), Direction.RightToLeft));
		}

		private View MakeEnergy()
		{
			var latest = CommonApp.CurrentCommonApp.getDataModel().GetLatestNumericItemForType(MetaData.ENERGY.Tracker);
			var value = 0.0;
			if (latest != null)
			{
				if(latest.StartDate.Date == today_)
				{
					value = latest.Value;
				}
			}

			return new WellnessQuestionSlide(Catalog.GetString("Energy"),
				Catalog.GetString("How are your energy levels today?"),
				Color.Purple,
				EnergyDone,
				EnergySkip,
				value
			);
		}
		public void EnergyDone(int value)
		{
			var now = DateTime.UtcNow;

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add(MetaData.ENERGY.Tracker, (Int32)value);
			CommonApp.CurrentCommonApp.getDataModel().SetData(SelviTro.SourceName.Application, Guid.NewGuid(), now, now, null, data, true, null, -1, null, false);
			EnergySkip();
		}
		public void EnergySkip()
		{
			// No further slide is built; control returns to whoever created the page, which in
			// WellnessPage is MeasureDone.
			done_();
		}
	}

	/// <summary>
	/// Three tabs whose contents are built by factory lambdas; the Measure tab hands MeasureDone to
	/// the question chain.
	/// </summary>
	public class WellnessPage : TabLayout
	{
		public WellnessPage(int initial_tab = 0, DateTime? target_date = null)
		{
			var tabs = new List<TabDefinition> {
				new TabDefinition{Label=Catalog.GetString("Summary"), Factory=() => {return new WellnessSummary(target_date);}},
				new TabDefinition{Label=Catalog.GetString("Charts"), Factory=() => {return new GraphPage(TrackerGroups.CreateTrackerListForActivity("wellbeing"), "graph-wellbeing", false, true);}},
				new TabDefinition{Label=Catalog.GetString("Measure"), Factory=() => {return new WellnessMeasurePage(MeasureDone);}}
			};
			SetTabs(tabs, initial_tab);
		}

		public void MeasureDone()
		{
			// Index 0 is the Summary tab, the first entry in the list above, so finishing or
			// skipping every question returns there.
			JumpToPage(0);
		}

		public Action HelpAction
		{
			get
			{
				return () => {
					// The help title is built from the current Title, for example "Wellness Help"
					// if Title is "Wellness".
					CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/wellness_drilldown", Catalog.GetString(string.Format("{0} Help", Title))), Direction.RightToLeft); ;
				};
			}
		}
	}
}
