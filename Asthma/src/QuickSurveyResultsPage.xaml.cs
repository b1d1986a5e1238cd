/*
 * Shows, for one chosen day, the times the asthma quick survey was filled in and what was recorded
 * that day in eight related trackers. The constructor sets up a date picker with previous and next
 * buttons, and every date change or relevant data update calls Run(0) on updater_, which is built
 * around UpdateInner. UpdateInner reads each tracker's entries for the day into local lists and
 * returns an action that rebuilds the answer containers from those lists. If the day has no
 * survey, the answers view is hidden and a not-completed view is shown instead. RemoveAction ends
 * the data-update subscription begun in the constructor.
 */
using SelviTro;
using Miberio;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Vernacular;

namespace Asthma
{
	public partial class QuickSurveyResultsPage : StackLayout, IDataSubscriber
	{
		/// <summary>
		/// Created in the constructor around UpdateInner; every refresh goes through its Run(0),
		/// whether it comes from a date change or from a data update.
		/// </summary>
		private Updater updater_;

		/// <summary>
		/// Tracker names this page draws from. Used only to test whether a data update concerns
		/// this page.
		/// </summary>
		private List<string> tracker_list_;
		/// <summary>
		/// Source of all entries shown; taken once, at construction.
		/// </summary>
		private DataModel model_;
		
		public QuickSurveyResultsPage()
		{
			// Resources are assigned before InitializeComponent so the theme's resources already
			// exist when the XAML is loaded.
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();
			
			model_ = CommonApp.CurrentCommonApp.getDataModel();
			
			// This list must cover every tracker queried in UpdateInner, or new entries in a
			// tracker left out here will not refresh the page.
			tracker_list_ = new List<string>();
			tracker_list_.Add("Antibiotic");
			tracker_list_.Add("Steroid");
			tracker_list_.Add("Resp-Contact");
			tracker_list_.Add("Other-Contact");
			tracker_list_.Add("Asthma-Wheeze");
			tracker_list_.Add("Asthma-Cough");
			tracker_list_.Add("Asthma-Attack");
			tracker_list_.Add("Missed-School-Work");
			tracker_list_.Add("Asthma-Quick-Survey");
			
			_date.HorizontalAlignment = TextAlignment.Center;
			// Set before DateSelected is hooked up and before updater_ exists, so this assignment
			// cannot start a refresh.
			_date.Date = DateTime.Today;
			_date.Format = Catalog.GetString("dd-MMM-yy", "Data Display Date Format");
			// Now rather than Today, so the current day is still selectable.
			_date.MaximumDate = DateTime.Now;
			
			// The buttons only shift the picker's date by one day. The date change raises
			// DateSelected, and that handler does the refresh.
			_prev.OnClickEvent += (sender, e) => {_date.Date = _date.Date.AddDays(-1);};
			_next.OnClickEvent += (sender, e) => {_date.Date = _date.Date.AddDays(1);};
		
			// The lambda reads updater_ when it runs, not when it is attached. It works although
			// updater_ is assigned two statements later, because nothing changes the date in
			// between.
			_date.DateSelected += (sender, e) => {updater_.Run(0);};
			
			updater_ = new Updater("Quick Survey Results", 20, UpdateInner);
			
			// Initial fill for today's date.
			updater_.Run(0);
			
			// Pairs with MessageCenterUtils.Unsubscribe in RemoveAction; until that runs,
			// DataUpdated can be called on this page.
			MessageCenterUtils.DataUpdated(this);
		}

 		/// <summary>
 		/// Only the change set is consulted. Sources and the date range are ignored, so a change in
 		/// any listed tracker refreshes the page whichever day it falls on.
 		/// </summary>
 		public void DataUpdated(System.Collections.Generic.ISet<string> changes, System.Collections.Generic.ISet<string> sources, DateTime min_date, DateTime max_date)
 		{
 			// A null change set is treated as "anything may have changed". Otherwise only changes
 			// to the listed trackers trigger a refresh. "Asthma-Quick-Survey" is in the list,
 			// so a new survey alone redraws the page through this path.
 			if(changes == null || changes.Overlaps(tracker_list_))
				updater_.Run(0);
 		}
 		
 		~QuickSurveyResultsPage()
 		{
 		}
 	
 		/// <summary>
 		/// Each get builds a new delegate. The owner must invoke it when discarding the page, or
 		/// the page keeps receiving DataUpdated calls.
 		/// </summary>
 		public Action RemoveAction { get { return () => 
 			{
 				MessageCenterUtils.Unsubscribe(this);
 			}; } }
		
		/// <summary>
		/// Works in two phases. First it queries the data model for all nine trackers over the
		/// selected day, building plain lists. Then it returns an action that touches only the
		/// view, clearing and refilling each container from those lists. The lists are captured by
		/// the returned action, so the data it shows is the data read here.
		/// </summary>
		private Action UpdateInner()
		{	
			// The window runs from the picked day's midnight to the next day's midnight. For
			// example, a picked day D gives D 00:00 to D+1 00:00. The extra .Date on the end keeps
			// it at midnight even if the picker's value carried a time.
			var dateStart = _date.Date;
			var dateEnd = _date.Date.AddDays(1).Date;
		
			var surveys = new List<JsonItem>();
			// The callback is invoked once per stored entry and turns each into a JsonItem holding
			// the entry's time, its raw JSON text and its id.
			model_.JsonDataForTracker("Asthma-Quick-Survey", dateStart, dateEnd, (_date1, _str, _guid) => {surveys.Add(new JsonItem() {StartDate = _date1, Value = _str, Guid = _guid});}, -1);
			
			var rc = new List<JsonItem>();
			// For these two contact trackers the JSON value is a string array, read when the
			// answers are drawn.
			model_.JsonDataForTracker("Resp-Contact", dateStart, dateEnd, (_date2, _str, _guid) => {rc.Add(new JsonItem() {StartDate = _date2, Value = _str, Guid = _guid});}, -1);
			
			var oc = new List<JsonItem>();
			model_.JsonDataForTracker("Other-Contact", dateStart, dateEnd, (_date3, _str, _guid) => {oc.Add(new JsonItem() {StartDate = _date3, Value = _str, Guid = _guid});}, -1);
			
			var ab = new List<JsonItem>();
			// For antibiotics, steroids, wheeze and missed school or work, only the presence and
			// time of each entry are shown; Value is not read.
			model_.JsonDataForTracker("Antibiotic", dateStart, dateEnd, (_date4, _str, _guid) => {ab.Add(new JsonItem() {StartDate = _date4, Value = _str, Guid = _guid});}, -1);
			
			var st = new List<JsonItem>();
			model_.JsonDataForTracker("Steroid", dateStart, dateEnd, (_date5, _str, _guid) => {st.Add(new JsonItem() {StartDate = _date5, Value = _str, Guid = _guid});}, -1);
		
			var wh = new List<JsonItem>();
			model_.JsonDataForTracker("Asthma-Wheeze", dateStart, dateEnd, (_date6, _str, _guid) => {wh.Add(new JsonItem() {StartDate = _date6, Value = _str, Guid = _guid});}, -1);
	
			var co = new List<JsonItem>();
			model_.JsonDataForTracker("Asthma-Cough", dateStart, dateEnd, (_date7, _str, _guid) => {co.Add(new JsonItem() {StartDate = _date7, Value = _str, Guid = _guid});}, -1);
			
			var aa = new List<JsonItem>();
			model_.JsonDataForTracker("Asthma-Attack", dateStart, dateEnd, (_date8, _str, _guid) => {aa.Add(new JsonItem() {StartDate = _date8, Value = _str, Guid = _guid});}, -1);
			
			var md = new List<JsonItem>();
			model_.JsonDataForTracker("Missed-School-Work", dateStart, dateEnd, (_date9, _str, _guid) => {md.Add(new JsonItem() {StartDate = _date9, Value = _str, Guid = _guid});}, -1);
			
			// Everything below changes the view. Each container is emptied first, so repeated
			// refreshes do not pile up rows.
			return () =>
			{
				/*medical, asthma*/while (_medical_asthma_answers.Children.Count > 0)
			    	_medical_asthma_answers.Children.RemoveAt(0);
			    	
			    /*medical, other*/while (_medical_other_answers.Children.Count > 0)
			    	_medical_other_answers.Children.RemoveAt(0);
					
			    /*antibiotics*/while (_antibiotics_answers.Children.Count > 0)
			    	_antibiotics_answers.Children.RemoveAt(0);
			    
			    /*steroids*/while (_steroids_answers.Children.Count > 0)
			    	_steroids_answers.Children.RemoveAt(0);
			    
			    /*wheeze*/while (_wheeze_answers.Children.Count > 0)
			    	_wheeze_answers.Children.RemoveAt(0);
			    
			    /*cough*/while (_cough_answers.Children.Count > 0)
			    	_cough_answers.Children.RemoveAt(0);
			    
			    /*asthma*/while (_asthma_attack_answers.Children.Count > 0)
			    	_asthma_attack_answers.Children.RemoveAt(0);
			    
			    /*missing school or work*/while (_missing_school_answers.Children.Count > 0)
			    	_missing_school_answers.Children.RemoveAt(0);		    
			    
			    // Clear has the same effect here as the RemoveAt(0) loops above.
			    _survey_times.Children.Clear();
			    
			    // The survey gates the whole results view. With no survey for the day, the results
			    // are hidden, the not-completed view is shown, and the action returns early. The
			    // containers stay empty even if other trackers have entries for that day.
			    if(surveys.Count > 0)
			    {
			    	foreach(var i in surveys)
			    	{
			    		// The time is converted with ToLocalTime and printed in the current
			    		// culture's short time pattern, one label per survey taken that day.
			    		var l = new Label {Text = String.Format("{0:t}", i.StartDate.ToLocalTime()), 
		    				TextColor = Theme.GetTheme().PageTextColor
		    			};
						
						_survey_times.Children.Add(l);
			    	}
			    	
			    	_survey_results.IsVisible = true;
		    		_survey_not_completed.IsVisible = false;
			    }
			    else
			    {
			    	_survey_results.IsVisible = false;
		    		_survey_not_completed.IsVisible = true;
		    		
		    		return;
			    }
			    			
		    	// A tracker with no entries for the day gets a single italic "Not answered" label
		    	// in the hint colour.
		    	if(rc.Count < 1)
		    	{
		    		var l = new Label {Text = "Not answered", TextColor = Theme.GetTheme().HintTextColor, 
    					FontAttributes = FontAttributes.Italic,
    					FontSize = 16
    				};
					_medical_asthma_answers.Children.Add(l);
		    	}
			    else
			    {
			    	foreach(var r in rc)
			    	{
						// Only the first array element is shown. A value of ["A","B"] yields the
						// text "Yes, A".
						var asthmaResp = JsonConvert.DeserializeObject<List<string>>(r.Value);
			
						// Each entry becomes one horizontal row: the answer, bold, on the left,
						// and its local time on the right.
						var sl = new StackLayout {Orientation = StackOrientation.Horizontal};
					
			    		var l1 = new Label {Text = String.Format("Yes, {0}", asthmaResp[0]), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 16,
		    				FontAttributes = FontAttributes.Bold,
		    				HorizontalOptions = LayoutOptions.StartAndExpand
		    			};
		
						// EndAndExpand pushes the time to the right edge. MinimumWidthRequest
						// keeps at least 80 units for it beside a long answer.
						var l2 = new Label {Text = String.Format("{0:t}", r.StartDate.ToLocalTime()), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 14, 
		    				HorizontalOptions = LayoutOptions.EndAndExpand,
		    				VerticalTextAlignment = TextAlignment.Start,
		    				MinimumWidthRequest=80
		    			};
						
						sl.Children.Add(l1);
						sl.Children.Add(l2);
						
						_medical_asthma_answers.Children.Add(sl);
			    	}
		    	}
			    
			    if(oc.Count < 1)
		    	{
		    		var l = new Label {Text = "Not answered", TextColor = Theme.GetTheme().HintTextColor, 
    					FontAttributes = FontAttributes.Italic,
    					FontSize = 16
    				};
					_medical_other_answers.Children.Add(l);
				}
				else
				{
					foreach(var o in oc)
			    	{
						// Same row layout and first-element rule as the asthma contact rows above.
						var otherResp = JsonConvert.DeserializeObject<List<string>>(o.Value);
						
			    		var sl = new StackLayout {Orientation = StackOrientation.Horizontal};
					
			    		var l1 = new Label {Text = String.Format("Yes, {0}", otherResp[0]), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 16,
		    				FontAttributes = FontAttributes.Bold,
		    				HorizontalOptions = LayoutOptions.StartAndExpand
		    			};
		
						var l2 = new Label {Text = String.Format("{0:t}", o.StartDate.ToLocalTime()), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 14, 
		    				HorizontalOptions = LayoutOptions.EndAndExpand,
		    				VerticalTextAlignment = TextAlignment.Start,
		    				MinimumWidthRequest=80
		    			};
						
						sl.Children.Add(l1);
						sl.Children.Add(l2);
						
						_medical_other_answers.Children.Add(sl);
			    	}
				}
				
				if(ab.Count < 1)
		    	{
		    		var l = new Label {Text = "Not answered", TextColor = Theme.GetTheme().HintTextColor, 
    					FontAttributes = FontAttributes.Italic,
    					FontSize = 16
    				};
					_antibiotics_answers.Children.Add(l);
				}
				else
				{
					foreach(var a in ab)
			    	{			    		
			    		var sl = new StackLayout {Orientation = StackOrientation.Horizontal};
					
			    		// The row says "Yes" for each entry. The existence of an entry that day is
			    		// the answer.
			    		var l1 = new Label {Text = String.Format("Yes"), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 16,
		    				FontAttributes = FontAttributes.Bold,
		    				HorizontalOptions = LayoutOptions.StartAndExpand
		    			};
		
						var l2 = new Label {Text = String.Format("{0:t}", a.StartDate.ToLocalTime()), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 14, 
		    				HorizontalOptions = LayoutOptions.EndAndExpand,
		    				VerticalTextAlignment = TextAlignment.Start,
		    				MinimumWidthRequest=80
		    			};
						
						sl.Children.Add(l1);
						sl.Children.Add(l2);
						
						_antibiotics_answers.Children.Add(sl);
			    	}
				}
				
				if(st.Count < 1)
		    	{
		    		var l = new Label {Text = "Not answered", TextColor = Theme.GetTheme().HintTextColor, 
    					FontAttributes = FontAttributes.Italic,
    					FontSize = 16
    				};
					_steroids_answers.Children.Add(l);
		    	}
			    else
			    {
			    	foreach(var s in st)
			    	{			    		
			    		var sl = new StackLayout {Orientation = StackOrientation.Horizontal};
					
			    		var l1 = new Label {Text = String.Format("Yes"), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 16,
		    				FontAttributes = FontAttributes.Bold,
		    				HorizontalOptions = LayoutOptions.StartAndExpand
		    			};
		
						var l2 = new Label {Text = String.Format("{0:t}", s.StartDate.ToLocalTime()), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 14, 
		    				HorizontalOptions = LayoutOptions.EndAndExpand,
		    				VerticalTextAlignment = TextAlignment.Start,
		    				MinimumWidthRequest=80
		    			};
						
						sl.Children.Add(l1);
						sl.Children.Add(l2);
						
						_steroids_answers.Children.Add(sl);
			    	}
		    	}
			    
			    if(wh.Count < 1)
		    	{
		    		var l = new Label {Text = "Not answered", TextColor = Theme.GetTheme().HintTextColor, 
    					FontAttributes = FontAttributes.Italic,
    					FontSize = 16
    				};
					_wheeze_answers.Children.Add(l);
		    	}
			    else
			    {
			    	foreach(var w in wh)
			    	{			    		
			    		var sl = new StackLayout {Orientation = StackOrientation.Horizontal};
					
			    		var l1 = new Label {Text = String.Format("Yes"), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 16,
		    				FontAttributes = FontAttributes.Bold,
		    				HorizontalOptions = LayoutOptions.StartAndExpand
		    			};
		
						var l2 = new Label {Text = String.Format("{0:t}", w.StartDate.ToLocalTime()), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 14, 
		    				HorizontalOptions = LayoutOptions.EndAndExpand,
		    				VerticalTextAlignment = TextAlignment.Start,
		    				MinimumWidthRequest=80
		    			};
						
						sl.Children.Add(l1);
						sl.Children.Add(l2);
						
						_wheeze_answers.Children.Add(sl);
			    	}
			    }
			    
			    if(co.Count < 1)
		    	{
		    		var l = new Label {Text = "Not answered", TextColor = Theme.GetTheme().HintTextColor, 
    					FontAttributes = FontAttributes.Italic,
    					FontSize = 16
    				};
					_cough_answers.Children.Add(l);
			    }
			    else
			    {
			    	// Each cough entry is shown as "Yes" with its time, whatever its stored value
			    	// holds.
			    	foreach(var c in co)
			    	{
						JsonConvert.DeserializeObject<Dictionary<string, bool>>(c.Value);
						
			    		var sl = new StackLayout {Orientation = StackOrientation.Horizontal};
					
			    		var l1 = new Label {Text = String.Format("Yes"), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 16,
		    				FontAttributes = FontAttributes.Bold,
		    				HorizontalOptions = LayoutOptions.StartAndExpand
		    			};
		
						var l2 = new Label {Text = String.Format("{0:t}", c.StartDate.ToLocalTime()), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 14, 
		    				HorizontalOptions = LayoutOptions.EndAndExpand,
		    				VerticalTextAlignment = TextAlignment.Start,
		    				MinimumWidthRequest=80
		    			};
						
						sl.Children.Add(l1);
						sl.Children.Add(l2);
						
						_cough_answers.Children.Add(sl);
			    	}
			    }
			    
			    if(aa.Count < 1)
		    	{
		    		var l = new Label {Text = "Not answered", TextColor = Theme.GetTheme().HintTextColor, 
    					FontAttributes = FontAttributes.Italic,
    					FontSize = 16
    				};
					_asthma_attack_answers.Children.Add(l);
		    	}
			    else
			    {
			    	// Each attack entry is shown as "Yes" with its time. answerStr is fixed, so
			    	// the stored value does not change the text.
			    	foreach(var a in aa)
			    	{
						JsonConvert.DeserializeObject<Dictionary<string, int>>(a.Value);
								
						var answerStr = "Yes";
						
			    		var sl = new StackLayout {Orientation = StackOrientation.Horizontal};
					
			    		var l1 = new Label {Text = answerStr, 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 16,
		    				FontAttributes = FontAttributes.Bold,
		    				HorizontalOptions = LayoutOptions.StartAndExpand
		    			};
		
						var l2 = new Label {Text = String.Format("{0:t}", a.StartDate.ToLocalTime()), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 14, 
		    				HorizontalOptions = LayoutOptions.EndAndExpand,
		    				VerticalTextAlignment = TextAlignment.Start,
		    				MinimumWidthRequest=80
		    			};
						
						sl.Children.Add(l1);
						sl.Children.Add(l2);
						
						_asthma_attack_answers.Children.Add(sl);
			    	}
			    }
			    
			    if(md.Count < 1)
		    	{
		    		var l = new Label {Text = "Not answered", TextColor = Theme.GetTheme().HintTextColor, 
    					FontAttributes = FontAttributes.Italic,
    					FontSize = 16
    				};
					
					_missing_school_answers.Children.Add(l);
		    	}
			    else
			    {
			    	// One "Yes" row per missed school or work entry, in the order
			    	// JsonDataForTracker reported them.
			    	foreach(var c in md)
			    	{
			    		var sl = new StackLayout {Orientation = StackOrientation.Horizontal};
					
			    		var l1 = new Label {Text = String.Format("Yes"), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 16,
		    				FontAttributes = FontAttributes.Bold,
		    				HorizontalOptions = LayoutOptions.StartAndExpand
		    			};
		
						var l2 = new Label {Text = String.Format("{0:t}", c.StartDate.ToLocalTime()), 
	    					TextColor = Theme.GetTheme().PageTextColor, 
		    				FontSize = 14, 
		    				HorizontalOptions = LayoutOptions.EndAndExpand,
		    				VerticalTextAlignment = TextAlignment.Start,
		    				MinimumWidthRequest=80
		    			};
						
						sl.Children.Add(l1);
						sl.Children.Add(l2);
						
						_missing_school_answers.Children.Add(sl);	
			    	} 
		    	}
			    
			};
		}
		
		/// <summary>
		/// Localized through Catalog, so the heading follows the app's language.
		/// </summary>
		public string Title => Catalog.GetString("View Recent Entries");
	}
}
