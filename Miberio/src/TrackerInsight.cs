/*
 * Builds a per-tracker asthma insight panel: a graph, summary figures, a good, neutral or bad
 * insight text, and alert, lesson and action lists taken from server alert statuses. The
 * constructor first settles which tracker to show (survey age group, or steps instead of manual
 * activity) and looks up its metadata. It then queues BuildLayout on the UI thread and, half a
 * second later, adds the graph. BuildLayout runs one branch chosen by tracker name on a worker
 * task, using GetData and the display builders to fill the shared insights stack and pick an
 * info_stack, then returns to the UI thread to attach them with the alert sections. Data covers
 * the window from endDate, set by CalcEndDate to bucketVisibility days before startDate, up to
 * startDate, and the window queries pass the earlier bound first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Miberio.Graph;
using SelviTro;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static NGraphics.FormsExtensions;

namespace Miberio
{
	/// <summary>
	/// A vertical panel holding one child, baseElement, into which the graph container, the insight
	/// figures and the alerts section are added in turn.
	/// </summary>
	class TrackerInsight : StackLayout
	{
		/// <summary>
		/// Root of all content. The graph container is added to it in the constructor before any
		/// insights, so the graph stays on top however the two asynchronous builds finish.
		/// </summary>
		StackLayout baseElement = new StackLayout ();

		/// <summary>
		/// startDate is the later end of the data window and endDate the earlier one, because
		/// CalcEndDate subtracts bucketVisibility days from startDate.
		/// </summary>
		DateTime startDate;
		DateTime endDate;
		/// <summary>
		/// Resolved metadata for the tracker shown. It stays null when FindMetadata finds nothing,
		/// and in that case no layout is ever built.
		/// </summary>
		public MetaData tracker;
		DataModel model;
		GraphPreferences prefs;
		Graph.Factory factory;
		Activ8ClickableHelpButton help;
		/// <summary>
		/// Alert statuses keyed three levels deep: an outer key, then field keys that are matched
		/// against serverDerivedMetaData.fields, then a string map that must hold a "since" entry.
		/// May be null, in which case no alerts, lessons or actions are shown.
		/// </summary>
		Dictionary<string,Dictionary<string,Dictionary<string,string>>> alert_statuses;
		StaticGraphChunk graph;
		StackLayout insights;
		/// <summary>
		/// Field definitions (data type, alert level, description, lesson and route keys,
		/// suppression list) used to turn alert_statuses entries into displayable alerts.
		/// </summary>
		ServerDerivedMetaData serverDerivedMetaData;

		/// <summary>
		/// The tracker string may be rewritten before the metadata lookup, so the metadata and the
		/// graph can belong to a tracker other than the one passed in. alert_statuses is optional
		/// and only feeds the alert sections.
		/// </summary>
		public TrackerInsight (string tracker, Graph.Factory factory, DateTime startDate, GraphPreferences prefs, Dictionary<string,Dictionary<string,Dictionary<string,string>>> alert_statuses = null) {
			
			// The data model is fetched before the tracker resolution below, which queries it.
			model = CommonApp.CurrentCommonApp.getDataModel ();
			this.alert_statuses = alert_statuses;

			//Temporarily hardcod serverDerivedMetaData, but in the future should be able
			//to pass this in from the server json
			SelviTro.ServerDerivedMeta sm = new SelviTro.ServerDerivedMeta ();
			// Only the fields of this definition set are matched against alert statuses in
			// GetSortedMetaData and GetAlertMetaData.
			this.serverDerivedMetaData = sm.ByName("asthma_iv");
			this.factory = factory;
			this.prefs = prefs;

			//Quick fix for now, to differentiate between over/under-12 insights
			//before displaying, as we cannot pass extra attributes to the 
			//constructor from graph details that we have built for the standard
			//insights page.
			if (tracker == "Asthma-Over12-Survey" || tracker == "Asthma-Under12-Survey") {
				// The lookup bound is tomorrow, so surveys saved at any time today still count as
				// the latest.
				DateTime dti = System.DateTime.Today;
				DateTime dto = dti.AddDays (1);
				// An existing Over12 survey takes priority. Only when none exists is the Under12
				// survey checked, and only when neither exists is the age worked out.
				if (model.GetLatestJsonItemForType ("Asthma-Over12-Survey", dto, -1, null) == null) {
					if (model.GetLatestJsonItemForType ("Asthma-Under12-Survey", dto, -1, null) == null) {
						// With no stored date of birth the default is 30 years ago, which always
						// resolves to the Over12 survey.
						DateTime dob = CommonApp.CurrentCommonApp.getDataModel ().GetDateParameter ("user-dateofbirth", DateTime.Now.AddYears(-30), -1, null);
						// Age in years is total days divided by 365. For example, a birth date
						// 4,380 days ago gives 12.0 and picks Over12, while 4,375 days gives about
						// 11.99 and picks Under12.
						if ((((TimeSpan)(System.DateTime.Now.ToLocalTime () - dob.ToLocalTime ())).TotalDays / 365) >= 12) {
							tracker = "Asthma-Over12-Survey";
						} else {
							tracker = "Asthma-Under12-Survey";
						}
					} else {
						tracker = "Asthma-Under12-Survey";
					}
				} else {
					tracker = "Asthma-Over12-Survey";
				}
			}

			// Use steps for the activity tracker when step data or a band is available
			if (tracker == "Asthma-Manual-Activity") {
				// Steps are summed over the same window the insights will use, endDate (from
				// CalcEndDate) up to startDate. A bucket size other than 24 makes CalcEndDate
				// throw here, before anything is built.
				var os = model.SmartSummedNumericDataForTracker ("Steps", this.CalcEndDate (startDate, prefs.bucketSize, prefs.bucketVisibility), startDate, -1, null, null);
				var band = CommonApp.CurrentCommonApp.getBuddyBand2 ();
				// Any positive step total, or a band that reports a non-null status, switches the
				// panel to the Steps tracker even if no steps were recorded.
				if (os > 0 || (band != null && band.GetStatus () != null)) {
					tracker = "Steps";
				}
			}

			// Unknown trackers leave the panel empty: the early return skips adding baseElement,
			// so graph, startDate and endDate keep their defaults and PanGraphToTarget has no
			// graph to use.
			this.tracker = model.FindMetadata (tracker, -1);
			if (this.tracker == null) {
				return;
			}

			StackLayout graphElement = new StackLayout ();
			// The graph is created now but attached only later, inside the delayed callback, after
			// StyleGraph has restyled its header.
			this.graph = new StaticGraphChunk (factory, tracker, prefs, startDate, null);
			baseElement.Children.Add (graphElement);
			this.startDate = startDate;
			// endDate must be set before BuildLayout runs, because every data query inside it
			// reads this field.
			this.endDate = this.CalcEndDate (this.startDate, prefs.bucketSize, prefs.bucketVisibility);

			this.Children.Add (baseElement);
			this.Padding = new Thickness (0, 0, 0, 0);

			// Queue the loading of the layout content on the main UI thread
			Xamarin.Forms.Device.BeginInvokeOnMainThread (() => {
				BuildLayout ();

				// Once the actual layout is complete, load the graph
				Task.Delay(500).ContinueWith((arg) => {
					// Queue the loading of the graph on the main UI thread
					Xamarin.Forms.Device.BeginInvokeOnMainThread (() => {
						this.StyleGraph (graph);
						graphElement.Children.Add (graph);
					});
				});

			});
		}

		/// <summary>
		/// Restyles the graph's title bar into a bold, vertically centred, horizontal header using
		/// the theme's top-menu colours. It must run before the graph is added to the visual tree.
		/// </summary>
		void StyleGraph (StaticGraphChunk graph_obj){
			graph_obj.label.FontAttributes = FontAttributes.Bold;
			graph_obj.label.VerticalTextAlignment = TextAlignment.Center;
			graph_obj.stack.BackgroundColor = Theme.GetTheme().TopMenuBGColor;
			graph_obj.label.TextColor = Theme.GetTheme().TopMenuTextColor;
			graph_obj.stack.Padding = new Thickness (5, 5, 0, 5);
			graph_obj.stack.HorizontalOptions = LayoutOptions.FillAndExpand;
			graph_obj.stack.Orientation = StackOrientation.Horizontal;
		}

		/// <summary>
		/// Bucket size 24 is treated as one day here and in CalcEndDate. Any other size throws, so
		/// the "No data" message for Peak-Flow and Forced-Exhalation-Volume works only for day
		/// buckets.
		/// </summary>
		string GetBucketName () { 
			if (this.prefs.bucketSize == 24) { 
				return "days";
			} else {
				throw new NotImplementedException("Only bucketsize '24' is supported in CaseStudy page, but bucketsize '" + this.prefs.bucketSize + "' was passed in.");
			}
		}

		/// <summary>
		/// Builds a collapsible "Insight" section holding one of the tracker's three texts. Returns
		/// null when the tracker has no AsthmaInfo, and BuildLayout then adds nothing.
		/// </summary>
		StackLayout GetAsthmaInfo (string info_type) {
			if (this.tracker == null || this.tracker.AsthmaInfo == null) {
				return null;
			} 

			StackLayout info_stack = new StackLayout ();
			info_stack.Padding = new Thickness (0, 10, 0, 10);
			// Neutral text is the fallback, so "asthma_info_neutral" and any unrecognised type
			// both show neutral_info.
			string info = this.tracker.AsthmaInfo.neutral_info;
			if (info_type == "asthma_info_good") {
				info = this.tracker.AsthmaInfo.good_info;
			} else if (info_type == "asthma_info_bad") {
				info = this.tracker.AsthmaInfo.bad_info;
			}
			// The text starts hidden. Tapping the header row toggles it, and the arrow turns from
			// 180 degrees (collapsed) to 0 (expanded) and back.
			Label info_lbl = new Label () { Text = info, Margin = new Thickness(10, 0, 10, 0), IsVisible = false, TextColor = Color.Black };
			Label info_lbl_arrow = new Label () { Text = "⌃", HorizontalOptions = LayoutOptions.EndAndExpand, Rotation = 180, TextColor = Color.Black }; 
			Activ8ClickableStackLayout info_type_layout = new Activ8ClickableStackLayout () { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
			info_type_layout.Children.Add (new Label () { Text = "Insight", FontAttributes = FontAttributes.Bold, TextColor = Color.Black });
			info_type_layout.Children.Add (info_lbl_arrow);
			info_type_layout.OnClickEvent += (sender, e) => { 
				info_lbl.IsVisible = !info_lbl.IsVisible;
				if (info_lbl.IsVisible) {
					info_lbl_arrow.Rotation = 0;
				} else {
					info_lbl_arrow.Rotation = 180;
				}
			};
			info_stack.Children.Add (info_type_layout);
			info_stack.Children.Add (new BoxView () { HeightRequest = 1, BackgroundColor = Theme.GetTheme().DividingBarColor, HorizontalOptions = LayoutOptions.FillAndExpand });
			info_stack.Children.Add (info_lbl);

			return info_stack;
		}

		/// <summary>
		/// Appends an empty, zero-margin StackLayout whose only effect is the parent's spacing
		/// between children.
		/// </summary>
		void AddSpace(StackLayout container) { 
			container.Children.Add(new StackLayout () { Margin = new Thickness (0,0,0,0)});
		}

		/// <summary>
		/// Two-column figure with a one-unit divider column between: "Highest" on the left from
		/// max, "Lowest" on the right from min. Each shows values[0] as a human string, coloured
		/// through the tracker's ragColor, above its local date as dd/MM/yyyy. Both arguments must
		/// have at least one value.
		/// </summary>
		Grid HighestLowestDisplay(MetaData md, GraphableData min, GraphableData max) {
			Grid pgrid = new Grid ();
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = 1 });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.RowDefinitions.Add (new RowDefinition () { Height = GridLength.Auto });
			StackLayout hStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			BoxView hLine = new BoxView () {
				WidthRequest = 1,
				BackgroundColor = Theme.GetTheme().DividingBarColor,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			StackLayout lStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			Label pbLabel = new Label () { Text = "Highest", FontSize = 16, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
			// ragColor is given ASTHMA_BLACK_N and NaN along with the value, and its result is
			// converted to a Forms colour.
			Label pbValueLabel = new Label () { Text = md.ToHumanString(max.values [0]), FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, TextColor = md.ragColor(max.values [0], Colors.ASTHMA_BLACK_N, Double.NaN).ToForms() };
			Label pbDateLabel = new Label () { Text = max.timestamp.ToLocalTime ().ToString("dd/MM/yyyy"), FontSize = 12, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black};
			hStack.Children.Add (pbLabel);
			hStack.Children.Add (pbValueLabel);
			hStack.Children.Add (pbDateLabel);
			Label lbLabel = new Label () { Text = "Lowest", FontSize = 16, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black};
			Label lbValueLabel = new Label () { Text = md.ToHumanString(min.values [0]), FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center,  TextColor = md.ragColor(min.values [0], Colors.ASTHMA_BLACK_N, Double.NaN).ToForms() };
			Label lbDateLabel = new Label () { Text = min.timestamp.ToLocalTime ().ToString("dd/MM/yyyy"), FontSize = 12, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black};
			lStack.Children.Add (lbLabel);
			lStack.Children.Add (lbValueLabel);
			lStack.Children.Add (lbDateLabel);
			pgrid.Children.Add (hStack, 0, 0);
			pgrid.Children.Add (hLine, 1, 0);
			pgrid.Children.Add (lStack, 2, 0);

			return pgrid;
		}

		/// <summary>
		/// Shows the date of the last element in list order under "Latest", and the entry count
		/// under "Total". When data is empty only the right-hand "Total 0" column is filled.
		/// </summary>
		Grid TotalLatestDisplay(MetaData md, List<GraphableData> data) {
			Grid pgrid = new Grid ();
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = 1 });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.RowDefinitions.Add (new RowDefinition () { Height = GridLength.Auto });
			StackLayout hStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			BoxView hLine = new BoxView () {
				WidthRequest = 1,
				BackgroundColor = Theme.GetTheme().DividingBarColor,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			StackLayout lStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			if (data.Count > 0){
				Label pbLabel = new Label () { Text = "Latest", FontSize = 16, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black};
				// "Latest" is simply data.Last(), so it is the newest reading only if the model
				// returns items oldest first.
				Label pbDateLabel = new Label () { Text = data.Last().timestamp.ToLocalTime().ToString("dd/MM/yyyy"), FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black };
				hStack.Children.Add (pbLabel);
				hStack.Children.Add (pbDateLabel);
			}
			Label lbLabel = new Label () { Text = "Total", FontSize = 16, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black};
			Label lbValueLabel = new Label () { Text = data.Count.ToString(), FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black};
			lStack.Children.Add (lbLabel);
			lStack.Children.Add (lbValueLabel);
			pgrid.Children.Add (hStack, 0, 0);
			pgrid.Children.Add (hLine, 1, 0);
			pgrid.Children.Add (lStack, 2, 0);

			return pgrid;
		}

		(Grid, string) PreventerDisplay(MetaData md, List<GraphableData> data) {
			// Only prescriptions matching the tracker's MedicationType are used. Without a
			// prescription manager the list is empty and the daily requirement stays 0.
			List<PrescriptionObject> pl = this.factory.pr_manager != null ? this.factory.pr_manager.PrescriptionsOfType (md.MedicationType) : new List<PrescriptionObject> ();
			int prescribedNumberPerDay = 0;
			foreach (PrescriptionObject p in pl) {
				if (p.completed == false) {
					// Each schedule entry adds its second field as a dose amount, and an
					// unparseable amount adds 0. For example, two entries whose amounts are "2"
					// and "2" give 4 doses per day.
					foreach(string[] timepoint in p.schedule_obj.schedule) {
						int amount = 0;
						int.TryParse (timepoint [1], out amount);
						prescribedNumberPerDay = prescribedNumberPerDay + amount;
					}
				}
			}

			// Counts doses per calendar day of the timestamp. A day is counted as full adherence
			// once, at the moment its count equals the requirement; further doses that day do not
			// count again.
			Dictionary<DateTime,int> indexed_doses = new Dictionary<DateTime,int> ();
			int valid_days = 0;
			foreach (GraphableData gm in data) {
				if (indexed_doses.ContainsKey (gm.timestamp.Date)) {
					indexed_doses [gm.timestamp.Date]++;
					if (indexed_doses [gm.timestamp.Date] == prescribedNumberPerDay) {
						valid_days++;
					}
				} else {
					indexed_doses [gm.timestamp.Date] = 1;
					// The first dose of a day can only complete it when a single dose is required.
					// With a requirement of 0 no day is ever counted, because counts start at 1.
					if (prescribedNumberPerDay == 1) {
						valid_days++;
					}
				}
			}

			Grid pgrid = new Grid ();
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = 1 });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.RowDefinitions.Add (new RowDefinition () { Height = GridLength.Auto });
			StackLayout hStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			BoxView hLine = new BoxView () {
				WidthRequest = 1,
				BackgroundColor = Theme.GetTheme().DividingBarColor,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			StackLayout lStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			// The "Daily Doses Required" column is filled only when there is at least one dose.
			// The "Days Full Adherence" column is always filled.
			if (data.Count > 0) {
				Label pbLabel = new Label () { Text = "Daily Doses Required", FontSize = 16, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black};
				Label pbDateLabel = new Label () { Text = prescribedNumberPerDay.ToString(), FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black};
				hStack.Children.Add (pbLabel);
				hStack.Children.Add (pbDateLabel);
			}
			Label lbLabel = new Label () { Text = "Days Full Adherence", FontSize = 16, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black};
			Label lbValueLabel = new Label () { Text = valid_days.ToString(), FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black};
			lStack.Children.Add (lbLabel);
			lStack.Children.Add (lbValueLabel);
			pgrid.Children.Add (hStack, 0, 0);
			pgrid.Children.Add (hLine, 1, 0);
			pgrid.Children.Add (lStack, 2, 0);

			// Thresholds are fractions of the visible day count. With 30 days, fewer than 15 full
			// days is bad, 15 to 23 is neutral, and 24 or more is good.
			string info_type = "asthma_info_good";
			if (valid_days < prefs.bucketVisibility * 0.5) {
				info_type = "asthma_info_bad";
			} else if (valid_days < prefs.bucketVisibility * 0.8) {
				info_type = "asthma_info_neutral";
			}
			return (pgrid, info_type);
		}

		(Grid, string) RelieverDisplay(MetaData md, List<GraphableData> data) {
			// valid_days counts distinct calendar days with at least one puff, while data.Count
			// below is the total number of puffs.
			Dictionary<DateTime,int> indexed_doses = new Dictionary<DateTime,int> ();
			int valid_days = 0;
			foreach (GraphableData gm in data) {
				if (indexed_doses.ContainsKey (gm.timestamp.Date)) {
					indexed_doses [gm.timestamp.Date]++;
				} else {
					indexed_doses [gm.timestamp.Date] = 1;
					valid_days++;
				}
			}

			Grid pgrid = new Grid ();
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = 1 });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.RowDefinitions.Add (new RowDefinition () { Height = GridLength.Auto });

			StackLayout hStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			BoxView hLine = new BoxView () {
				WidthRequest = 1,
				BackgroundColor = Theme.GetTheme().DividingBarColor,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			StackLayout lStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};

			if (data.Count > 0){
				Label pbLabel = new Label () { Text = "Days Used", FontSize = 16, HorizontalTextAlignment = TextAlignment.Center
				};
				Label pbDateLabel = new Label () { Text = valid_days.ToString(), FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center
				};
				hStack.Children.Add (pbLabel);
				hStack.Children.Add (pbDateLabel);
			}
			Label lbLabel = new Label () { Text = "Total Doses", FontSize = 16, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black};
			Label lbValueLabel = new Label () { Text = data.Count.ToString(), FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center,  TextColor = Color.Black};
			lStack.Children.Add (lbLabel);
			lStack.Children.Add (lbValueLabel);
			pgrid.Children.Add (hStack, 0, 0);
			pgrid.Children.Add (hLine, 1, 0);
			pgrid.Children.Add (lStack, 2, 0);
			// With 30 visible days, use on more than 21 days is bad, on 16 to 21 days is neutral,
			// and on 15 or fewer is good.
			string info_type = "asthma_info_good";
			if (valid_days > prefs.bucketVisibility * 0.7) {
				info_type = "asthma_info_bad";
			} else if (valid_days > prefs.bucketVisibility * 0.5) {
				info_type = "asthma_info_neutral";
			}

			return (pgrid, info_type);
		}

		/// <summary>
		/// Eight-column grid: High in columns 0-1, a divider in column 2, Medium in 3-4, a divider
		/// in 5, and Low in 6-7. Row 0 holds each coloured bar with its caption across both
		/// columns. Row 1 puts the count in the first column and "day" or "days" in the second.
		/// </summary>
		Grid HighMediumLowDisplay(MetaData md, int high_data, int med_data, int low_data) {
			Grid pgrid = new Grid ();
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = 1 });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = 1 });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.RowDefinitions.Add (new RowDefinition () { Height = GridLength.Auto });
			pgrid.RowDefinitions.Add (new RowDefinition () { Height = GridLength.Auto });


			StackLayout hStackTop = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			BoxView hLineTop = new BoxView () {
				WidthRequest = 1,
				BackgroundColor = Theme.GetTheme().DividingBarColor,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			StackLayout mStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			BoxView hLineMid = new BoxView () {
				WidthRequest = 1,
				BackgroundColor = Theme.GetTheme().DividingBarColor,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			StackLayout lStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			// The High bar is red and the Low bar is green, for triggers, manual activity and
			// steps alike.
			BoxView hiBox = new BoxView () {
				HeightRequest = 5,
				BackgroundColor =  DataColors.RAG_RED.ToForms(),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness (0, 0, 0, 5) };
			Label hiLabel = new Label () { Text = "High", FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
			Label hiValueLabel = new Label () { Text = high_data.ToString(), FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.End, TextColor = Color.Black };
			// Singular "day" appears only for a count of exactly 1; zero and every other count
			// read "days".
			Label hiDateLabel = new Label () { Text = (high_data == 1) ? "day" : "days", FontSize = 12, HorizontalTextAlignment = TextAlignment.Start,  VerticalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
			hStackTop.Children.Add (hiBox);
			hStackTop.Children.Add (hiLabel);
			BoxView medBox = new BoxView () {
				HeightRequest = 5,
				BackgroundColor =  DataColors.RAG_ORANGE.ToForms(),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness (0, 0, 0, 5) };
			Label medLabel = new Label () { Text = "Medium", FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
			Label medValueLabel = new Label () { Text = med_data.ToString(), FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.End, TextColor = Color.Black};
			Label medDateLabel = new Label () { Text = (med_data == 1) ? "day" : "days", FontSize = 12, HorizontalTextAlignment = TextAlignment.Start,  VerticalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
			mStack.Children.Add (medBox);
			mStack.Children.Add (medLabel);
			BoxView loBox = new BoxView () {
				HeightRequest = 5,
				BackgroundColor =  DataColors.RAG_GREEN.ToForms(),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness (0, 0, 0, 5) };
			Label loLabel = new Label () { Text = "Low", FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
			Label loValueLabel = new Label () { Text = low_data.ToString(), FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.End, TextColor = Color.Black};
			Label loDateLabel = new Label () { Text = (low_data == 1) ? "day" : "days", FontSize = 12, HorizontalTextAlignment = TextAlignment.Start,  VerticalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
			lStack.Children.Add (loBox);
			lStack.Children.Add (loLabel);
			// Grid.Children.Add with four numbers takes left, right, top and bottom edges with the
			// right and bottom exclusive, so (0, 2, 0, 1) spans columns 0-1 of row 0.
			pgrid.Children.Add (hStackTop, 0, 2, 0, 1);
			// Dividers span both rows so they separate the captions and the counts alike.
			pgrid.Children.Add (hLineTop, 2, 3, 0, 2);
			pgrid.Children.Add (mStack, 3, 5, 0, 1);
			pgrid.Children.Add (hLineMid, 5, 6, 0, 2);
			pgrid.Children.Add (lStack, 6, 8, 0, 1);
			pgrid.Children.Add (hiValueLabel, 0, 1, 1, 2);
			pgrid.Children.Add (hiDateLabel, 1, 2, 1, 2);
			pgrid.Children.Add (medValueLabel, 3, 4, 1, 2);
			pgrid.Children.Add (medDateLabel, 4, 5, 1, 2);
			pgrid.Children.Add (loValueLabel, 6, 7, 1, 2);
			pgrid.Children.Add (loDateLabel, 7, 8, 1, 2);

			return pgrid;
		}

		/// <summary>
		/// Legend-only grid for the adherence tracker: four coloured, labelled headers (good,
		/// mistimed, missing, extra puffs) in columns 0-1, 3-4, 6-7 and 9-10, with dividers in 2, 5
		/// and 8. Row 1 is defined but nothing is placed in it, and no counts are shown.
		/// </summary>
		Grid AdherenceDisplay() {
			
			Grid pgrid = new Grid ();
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = 1 });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = 1 });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = 1 });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			pgrid.RowDefinitions.Add (new RowDefinition () { Height = GridLength.Auto });
			pgrid.RowDefinitions.Add (new RowDefinition () { Height = GridLength.Auto });

			StackLayout goodStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			BoxView hLineTop = new BoxView () {
				WidthRequest = 1,
				BackgroundColor = Theme.GetTheme().DividingBarColor,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			StackLayout mistimeStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			BoxView hLineMid = new BoxView () {
				WidthRequest = 1,
				BackgroundColor = Theme.GetTheme().DividingBarColor,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			StackLayout missStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			BoxView hLineBot = new BoxView () {
				WidthRequest = 1,
				BackgroundColor = Theme.GetTheme().DividingBarColor,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			StackLayout extraStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0};
			BoxView goodBox = new BoxView () {
				HeightRequest = 5,
				BackgroundColor =  Colors.A8_CAREPLANGREEN_X,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness (0, 0, 0, 5) };
			Label goodLabel = new Label () { Text = "Good Puffs", FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
			goodStack.Children.Add (goodBox);
			goodStack.Children.Add (goodLabel);
			BoxView mistimeBox = new BoxView () {
				HeightRequest = 5,
				BackgroundColor =  Colors.A8_CAREPLANYELLOW_X,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness (0, 0, 0, 5) };
			Label mistimeLabel = new Label () { Text = "Mistimed Puffs", FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
			mistimeStack.Children.Add (mistimeBox);
			mistimeStack.Children.Add (mistimeLabel);
			BoxView missBox = new BoxView () {
				HeightRequest = 5,
				BackgroundColor =  Colors.A8_CAREPLANRED_X,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness (0, 0, 0, 5) };
			Label missLabel = new Label () { Text = "Missing Puffs", FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
			missStack.Children.Add (missBox);
			missStack.Children.Add (missLabel);
			BoxView extraBox = new BoxView () {
				HeightRequest = 5,
				BackgroundColor =  Colors.A8_BLUE_X,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness (0, 0, 0, 5) };
			Label extraLabel = new Label () { Text = "Extra Puffs", FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
			extraStack.Children.Add (extraBox);
			extraStack.Children.Add (extraLabel);
			pgrid.Children.Add (goodStack, 0, 2, 0, 1);
			pgrid.Children.Add (hLineTop, 2, 3, 0, 2);
			pgrid.Children.Add (mistimeStack, 3, 5, 0, 1);
			pgrid.Children.Add (hLineMid, 5, 6, 0, 2);
			pgrid.Children.Add (missStack, 6, 8, 0, 1);
			pgrid.Children.Add (hLineBot, 8, 9, 0, 2);
			pgrid.Children.Add (extraStack, 9, 11, 0, 1);

			return pgrid;
		}
			
		/// <summary>
		/// Returns the first field definition whose key equals any field key under the given alert,
		/// checking keys in the alert's own order. When nothing matches it returns a default pair
		/// whose key and value are null.
		/// </summary>
		KeyValuePair<string,ServerDerivedFieldMetaData> GetAlertMetaData(KeyValuePair<string,Dictionary<string,Dictionary<string,string>>> alert) {
			//Get Metadata for each alert
			foreach (KeyValuePair<string,Dictionary<string,string>> date_details in alert.Value) {
				foreach (KeyValuePair<string,ServerDerivedFieldMetaData> kv in serverDerivedMetaData.fields) {
					if (date_details.Key == kv.Key) {
						return kv;
					}
				}
			}
			return new KeyValuePair<String, ServerDerivedFieldMetaData> ();
		}

		/// <summary>
		/// Flattens alert_statuses into display records for the fields whose data_type equals the
		/// current tracker's name, keeping enumeration order. The same field under two outer keys
		/// yields two records. A matched entry without a "since" key throws from the dictionary
		/// indexer.
		/// </summary>
		List<AlertDisplayType> GetSortedMetaData () {
			List<AlertDisplayType> sorted_alerts = new List<AlertDisplayType> ();
			if (this.alert_statuses != null) {
				foreach (KeyValuePair<string,Dictionary<string,Dictionary<string,string>>> alert in this.alert_statuses) {
					foreach (KeyValuePair<string,Dictionary<string,string>> date_details in alert.Value) {
						foreach (KeyValuePair<string,ServerDerivedFieldMetaData> kv in serverDerivedMetaData.fields) {
							if (date_details.Key == kv.Key && kv.Value.data_type == this.tracker.Tracker) {
								sorted_alerts.Add (new AlertDisplayType () {
									key = kv.Key,
									since_date = date_details.Value ["since"],
									alert_level = kv.Value.alert_level,
									description = kv.Value.description,
									lesson_key = kv.Value.lesson_key,
									route_key = kv.Value.route_key,
									route_text = kv.Value.route_text,
									suppress_alerts = kv.Value.suppress_alerts
								});
							}
						}
					}
				}
			}

			return sorted_alerts;
		}

		/// <summary>
		/// One displayable alert: its field key, the raw "since" string, and the field definition's
		/// level, text, lesson and route data, plus the keys of the alerts it hides.
		/// </summary>
		class AlertDisplayType {
			internal string key;
			internal string since_date;
			internal int alert_level;
			internal string description;
			internal string lesson_key;
			internal string route_key;
			internal string route_text;
			internal string[] suppress_alerts;
		}

		/// <summary>
		/// Adds "Suggested Lessons" with one lesson frame per distinct, non-blank lesson key, in
		/// first-seen order. The heading appears whenever the tracker has any alert, even if none
		/// of them names a lesson.
		/// </summary>
		public void AddLesson (StackLayout container) {
			List<AlertDisplayType> sorted_alerts = GetSortedMetaData ();
			List<string> lesson_keys = new List<string> ();
			if (sorted_alerts.Count > 0) {
				StackLayout lesson_stack = new StackLayout {
					Margin = new Thickness (0, 0)
				};
				lesson_stack.Children.Add (new Label () { Text = String.Format ("Suggested Lessons"), FontAttributes = FontAttributes.Bold, TextColor = Color.Black });
				foreach (AlertDisplayType md in sorted_alerts) {
					string lesson_key = md.lesson_key;
					if (!String.IsNullOrWhiteSpace (lesson_key) && !lesson_keys.Contains (lesson_key)) {
						lesson_keys.Add (md.lesson_key);
					}
				}
				foreach (string key in lesson_keys) {
					Activ8LessonFrame end_con = new Activ8LessonFrame ();
					end_con.LessonKey = key;
					// Each lesson frame is given "server_alert" as the route to return to.
					end_con.ReturnRoute = "server_alert";
					end_con.Margin = new Thickness (0);
					lesson_stack.Children.Add (end_con);
				}

				container.Children.Add (lesson_stack);
			}
		}

		/// <summary>
		/// Adds "Suggested Actions" with one button per alert that has route text. Unlike lessons,
		/// duplicate routes are not merged, and the whole section is skipped when no alert has
		/// route text.
		/// </summary>
		public void AddRoute(StackLayout container) {
			List<AlertDisplayType> sorted_alerts = GetSortedMetaData ();
			if (sorted_alerts.Count > 0) {
				List<AlertDisplayType> route_alerts = new List<AlertDisplayType> ();
				foreach (AlertDisplayType md in sorted_alerts) {
					if (!String.IsNullOrEmpty (md.route_text)) {
						route_alerts.Add (md);
					}
				}
				if (route_alerts.Count > 0) {
					StackLayout action_stack = new StackLayout {
						Margin = new Thickness (0, 0)
					};
					action_stack.Children.Add (new Label () { Text = String.Format ("Suggested Actions"), FontAttributes = FontAttributes.Bold, TextColor = Color.Black });
					foreach (AlertDisplayType md in route_alerts) {
						BlueButton end_con7 = new BlueButton ();
						end_con7.Text = String.IsNullOrEmpty (md.route_text) ? "Complete action" : md.route_text;
						// The foreach variable is a fresh copy on each pass, so each button pushes
						// the route_key of its own alert.
						end_con7.Clicked += (sender, e) =>
							CommonApp.CurrentCommonApp.MakePushDirect (md.route_key, Direction.RightToLeft);
						action_stack.Children.Add (end_con7);
					}
					container.Children.Add (action_stack);
				}
			}
		}

		/// <summary>
		/// First collects every key listed in any alert's suppress_alerts, then drops alerts whose
		/// own key is in that set. An alert that lists its own key hides itself.
		/// </summary>
		void AddAlerts (StackLayout container) {
			List<AlertDisplayType> sorted_alerts = GetSortedMetaData ();
			List<string> suppressed_alert_keys = new List<string> ();
			foreach (AlertDisplayType md in sorted_alerts) {
				if (md.suppress_alerts != null) {
					foreach (string alert in md.suppress_alerts) {
						if (!suppressed_alert_keys.Contains (alert)) {
							suppressed_alert_keys.Add (alert);
						}
					}
				}
			}
			List<AlertDisplayType> unsuppressed_sorted_alerts = new List<AlertDisplayType> ();
			foreach (AlertDisplayType md in sorted_alerts) {
				if (!suppressed_alert_keys.Contains (md.key)) {
					unsuppressed_sorted_alerts.Add (md);
				}
			}
			if (unsuppressed_sorted_alerts.Count > 0) {
				StackLayout alert_stack = new StackLayout {
					Margin = new Thickness (0, 0)
				};
				alert_stack.Children.Add (new Label () { Text = String.Format ("Alert Statuses"), FontAttributes = FontAttributes.Bold, TextColor = Color.Black });
				// Alerts are shown highest level first. Levels 1, 2 and 3 map to green, yellow and
				// red, and any other level gets mid grey for the frame border and the "!" badge.
				foreach (AlertDisplayType md in unsuppressed_sorted_alerts.OrderByDescending (x => x.alert_level)) {
					Color col = Color.White;
					switch (md.alert_level) {
					case 1:
						col = Colors.A8_CAREPLANGREEN_X;
						break;
					case 2:
						col = Colors.A8_CAREPLANYELLOW_X;
						break;
					case 3:
						col = Colors.A8_CAREPLANRED_X;
						break;
					default:
						col = Colors.A8_MIDGREY_X;
						break;
					}
					Activ8ClickableFrame end_con6 = new Activ8ClickableFrame () {
						HasShadow = false,
						Margin = new Thickness (0),
						Padding = new Thickness(2),
						BackgroundColor = col,
						BorderColor = col
					};
					StackLayout attr_stack = new StackLayout {
						Padding = new Thickness (0),
						BackgroundColor = Color.White,
						Orientation = StackOrientation.Horizontal
					};
					attr_stack.Children.Add (new Label () {
						Text = "!",
						FontSize = 20,
						FontAttributes = FontAttributes.Bold,
						BackgroundColor = col,
						VerticalTextAlignment = TextAlignment.Center,
						HorizontalTextAlignment = TextAlignment.Center,
						TextColor = Color.White,
						WidthRequest = 30
					});
					StackLayout desc_stack = new StackLayout {
						Margin = new Thickness (0),
						Padding = new Thickness (5)
					};
					// DateTime.TryParse writes DateTime.MinValue to the out variable when parsing
					// fails, so the Now initial value does not survive a bad string.
					System.DateTime since_date = System.DateTime.Now;
					System.DateTime.TryParse (md.since_date, out since_date);
					desc_stack.Children.Add (new Label () {
						Text = String.Format ("{0} ({1})", md.description, PrettyDate.InformalDate (since_date.AddDays (1).ToLocalTime())),
						FontSize = 14,
						VerticalTextAlignment = TextAlignment.Center,
						VerticalOptions = LayoutOptions.FillAndExpand,
						TextColor = Color.Black
					});
					attr_stack.Children.Add (desc_stack);
					end_con6.Content = attr_stack;
					alert_stack.Children.Add (end_con6);
				}
				container.Children.Add (alert_stack);
			}
		}

		/// <summary>
		/// Fills insights for the single tracker branch that matches, and picks info_stack, on a
		/// worker task. Each branch's return leaves only the lambda. After the await, the UI thread
		/// attaches insights, then the alerts section with info_stack last.
		/// </summary>
		async void BuildLayout(){
			// Assigned inside the worker lambda and read after the await. It stays null for
			// trackers with no insight text and for Other-Info and adherence.
			StackLayout info_stack = null;
			insights = new StackLayout ();

			await Task.Run (() => { 
				// Build Insights

				if (this.tracker.Tracker == "Peak-Flow" || this.tracker.Tracker == "Forced-Exhalation-Volume") {
					// For these two trackers, target values are the latest "Pef-target" or
					// "Fev1-target" item up to startDate.
					List<GraphableData> data = this.GetData ();
					NumericItem pb = new NumericItem ();
					if (this.tracker.Tracker == "Peak-Flow") {
						pb = this.model.GetLatestNumericItemForType ("Pef-target", this.startDate, -1);
					} else if (this.tracker.Tracker == "Forced-Exhalation-Volume") {
						pb = this.model.GetLatestNumericItemForType ("Fev1-target", this.startDate, -1);
					}
					if (data.Count > 0) {
						// max and min start at the first reading and change only inside the loop
						// below. Without a target they both stay at that reading, and every
						// traffic-light count stays 0.
						GraphableData max = data [0];
						GraphableData min = data [0];

						// Groups for quick analysis
						List<GraphableData> good = new List<GraphableData> ();
						List<GraphableData> medium = new List<GraphableData> ();
						List<GraphableData> bad = new List<GraphableData> ();

						if (pb != null) {
							for (int j = data.Count - 1; 0 <= j; j--) {
								GraphableData d = data [j];
								// A reading is classed by its percentage of the target. With a
								// target of 500: 420 gives 84% (high), 300 gives 60% (medium), and
								// 250 gives exactly 50%, which is low because the checks are
								// strict.
								double pct = d.values [0] / pb.Value * 100;
								if (d.values [0] > max.values [0]) {
									max = d;
								}
								if (d.values [0] < min.values [0]) {
									min = d;
								}
								if (pct > 80) {
									good.Add (d);
								} else if (pct > 50) {
									medium.Add (d);
								} else {
									bad.Add (d);

								}
							}
						}
						// Highest and lowest are shown only when there are at least two readings.
						if (data.Count > 1) {
							insights.Children.Add (HighestLowestDisplay (this.tracker, min, max));
						}
						// Display traffic light readings
						StackLayout trafficLightStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
						StackLayout hStackTop = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
						StackLayout hStackMid = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
						StackLayout hStackBot = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
						BoxView hiBox = new BoxView () {
							HeightRequest = 5,
							BackgroundColor = DataColors.RAG_GREEN.ToForms (),
							HorizontalOptions = LayoutOptions.FillAndExpand,
							Margin = new Thickness (0, 0, 0, 5)
						};
						Label hiLabel = new Label () {
							Text = "High\nReadings",
							FontSize = 14,
							HorizontalTextAlignment = TextAlignment.Center,
							TextColor = Color.Black
						};
						Label hiLabel2 = new Label () {
							Text = ">80% of target",
							FontSize = 12,
							HorizontalTextAlignment = TextAlignment.Center,
							TextColor = Theme.GetTheme().HintTextColor
						};
						Label hiValueLabel = new Label () {
							Text = good.Count.ToString(),
							FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center,
							TextColor = Color.Black
						};
						BoxView medBox = new BoxView () {
							HeightRequest = 5,
							BackgroundColor = DataColors.RAG_ORANGE.ToForms (),
							HorizontalOptions = LayoutOptions.FillAndExpand,
							Margin = new Thickness (0, 0, 0, 5)
						};
						Label medLabel = new Label () {
							Text = "Medium\nReadings",
							FontSize = 14,
							HorizontalTextAlignment = TextAlignment.Center,
							TextColor = Color.Black
						};
						Label medLabel2 = new Label () {
							Text = "50-80% of target",
							FontSize = 12,
							HorizontalTextAlignment = TextAlignment.Center,
							TextColor = Color.Black
						};
						Label medValueLabel = new Label () {
							Text = medium.Count.ToString(),
							FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center,
							TextColor = Color.Black
						};
						BoxView badBox = new BoxView () {
							HeightRequest = 5,
							BackgroundColor = DataColors.RAG_RED.ToForms (),
							HorizontalOptions = LayoutOptions.FillAndExpand,
							Margin = new Thickness (0, 0, 0, 5)
						};
						Label badLabel = new Label () {
							Text = "Low\nReadings",
							FontSize = 14,
							HorizontalTextAlignment = TextAlignment.Center,
							TextColor = Color.Black
						};
						Label badLabel2 = new Label () {
							Text = "<50% of target",
							FontSize = 12, 
							HorizontalTextAlignment = TextAlignment.Center,
							TextColor = Color.Black
						};
						Label badValueLabel = new Label () {
							Text = bad.Count.ToString(),
							FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center,
							TextColor = Color.Black
						};
						hStackTop.Children.Add (hiBox);
						hStackTop.Children.Add (hiLabel);
						hStackTop.Children.Add (hiLabel2);
						hStackTop.Children.Add (hiValueLabel);
						hStackMid.Children.Add (medBox);
						hStackMid.Children.Add (medLabel);
						hStackMid.Children.Add (medLabel2);
						hStackMid.Children.Add (medValueLabel);
						hStackBot.Children.Add (badBox);
						hStackBot.Children.Add (badLabel);
						hStackBot.Children.Add (badLabel2);
						hStackBot.Children.Add (badValueLabel);
						BoxView hLine = new BoxView () {
							WidthRequest = 1,
							BackgroundColor = Theme.GetTheme().DividingBarColor,
							VerticalOptions = LayoutOptions.FillAndExpand
						};
						BoxView hLine2 = new BoxView () {
							WidthRequest = 1,
							BackgroundColor = Theme.GetTheme().DividingBarColor,
							VerticalOptions = LayoutOptions.FillAndExpand
						};
						trafficLightStack.Children.Add (hStackTop);
						trafficLightStack.Children.Add (hLine);
						trafficLightStack.Children.Add (hStackMid);
						trafficLightStack.Children.Add (hLine2);
						trafficLightStack.Children.Add (hStackBot);
						insights.Children.Add (trafficLightStack);

						// High plus medium beating low gives good; otherwise low plus medium
						// beating high gives bad; otherwise neutral. For example, 1 high, 0 medium
						// and 1 low fails both tests and gives neutral.
						if (good.Count + medium.Count > bad.Count) {
							info_stack = GetAsthmaInfo ("asthma_info_good");
						} else if (bad.Count + medium.Count > good.Count) {
							info_stack = GetAsthmaInfo ("asthma_info_bad");
						} else {
							info_stack = GetAsthmaInfo ("asthma_info_neutral");
						}

					} else {
						// Also reached when a target exists but there are no readings.
						// GetBucketName throws for bucket sizes other than 24.
						Label errLabel = new Label () { Text = "No data to analyse for the last " + this.prefs.bucketVisibility + " " + this.GetBucketName (), Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black };
						insights.Children.Add (errLabel);
					}

					// Informational insights
					this.AddSpace (insights);

					return;
				}

				// If GP visit
				if (this.tracker.Tracker == "Resp-Contact") {
					List<ContactData> contacts = new List<ContactData> ();
					// Contact items are read directly rather than through GetData, because each
					// item's JSON must be split into staff and location.
					this.model.JsonDataForTracker (this.tracker.Tracker, this.endDate, this.startDate, (arg1, arg2, arg3) => { 
						JsonItem item = new JsonItem () {
							StartDate = arg1,
							Value = arg2,
							Guid = arg3
						};
						// JSON{ Request: [GPName/Practice], Response }
						string[] sp = JsonConvert.DeserializeObject<List<string>> (item.Value) [0].Split ('/');
						SelviTro.MedicalContact.MedStaff pg = SelviTro.MedicalContact.MedStaff.Find (sp [0].Trim ());
						SelviTro.MedicalContact.Location lg = SelviTro.MedicalContact.Location.Find (sp [1].Trim ());
						// Items whose staff or location is not found are dropped and do not count
						// towards the totals.
						if (pg != null && lg != null) {
							contacts.Add (new ContactData () {
								location = lg,
								staff = pg,
								graph = this.tracker.JsonToGraphValue (item),
								guid = item.Guid,
								timestamp = item.StartDate
							});
						}
					});

					// Group by GP and Practice
					Dictionary<double,int> day_contact_sum = new Dictionary<double,int> ();
					foreach (ContactData cd in contacts) {
						if (day_contact_sum.ContainsKey (cd.graph [0])) {
							day_contact_sum [cd.graph [0]]++;
						} else {
							day_contact_sum [cd.graph [0]] = 1;
						}
					}
					// Groups are shown largest first. Order among equal counts follows the
					// dictionary's enumeration.
					var sortedWeekDict = from entry in day_contact_sum orderby entry.Value descending select entry;

					int people_count = 0;
					foreach (var sortedLocation in sortedWeekDict) {
						StackLayout horiStack = new StackLayout () { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
						Label name_label = new Label () { Text = this.tracker.ToHumanString (sortedLocation.Key), FontSize = 14, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Start, TextColor = Color.Black };
						Label sel_label = new Label () { Text = sortedLocation.Value.ToString (), FontSize = 20, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.EndAndExpand, FontAttributes = FontAttributes.Bold, TextColor = Color.Black };
						BoxView sepLine = new BoxView () {
							HeightRequest = 1,
							BackgroundColor = Theme.GetTheme().DividingBarColor,
							HorizontalOptions = LayoutOptions.FillAndExpand
						};

						// people_count is still 0 only before the first row, so a separator goes
						// before every row except the first.
						if (people_count == 0) {
							// Do nothing
						} else {
							// Separator Line
							insights.Children.Add (sepLine);
						}
						// Display list of people's names and locations that user saw
						horiStack.Children.Add (name_label);
						horiStack.Children.Add (sel_label);
						insights.Children.Add (horiStack);

						// The total counts contacts, not rows. For example, groups of 2 and 1 give
						// 3.
						people_count = people_count + sortedLocation.Value;
					}

					// Zero contacts shows a message and no insight text. One contact is good, two
					// are neutral, and three or more are bad.
					if (people_count == 0) {
						// No medical contact
						Label eveLabel = new Label () { Text = "No medical contact recorded in the selected period.", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black };
						insights.Children.Add (eveLabel);
					} else if (people_count <= 1) {
						// Good
						info_stack = GetAsthmaInfo ("asthma_info_good");
					} else if (people_count <= 2) {
						// Neutral
						info_stack = GetAsthmaInfo ("asthma_info_neutral");
					} else {
						// Bad
						info_stack = GetAsthmaInfo ("asthma_info_bad");
					}

					// Informational insights
					this.AddSpace (insights);

					return;
				}

				// If reliever
				if (this.tracker.Tracker == "InhalerReliever") {
					List<GraphableData> data = this.GetData ();
					(Grid, string) display = this.RelieverDisplay (this.tracker, data);
					Grid disp = display.Item1;
					string val = display.Item2;
					if (data.Count > 0) {
						insights.Children.Add (disp);
					} else {
						Label errLabel = new Label () { Text = "No Reliever (Rescue) puffs were taken in the selected period.", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
						insights.Children.Add (errLabel);
					}

					info_stack = this.GetAsthmaInfo (val);

					return;
				}

				// If preventer
				if (this.tracker.Tracker == "InhalerPreventer") {
					List<GraphableData> data = this.GetData ();
					(Grid, string) display = this.PreventerDisplay (this.tracker, data);
					Grid disp = display.Item1;
					string val = display.Item2;
					if (data.Count > 0) {
						insights.Children.Add (disp);
					} else {
						Label errLabel = new Label () { Text = "No Preventer (Controller) puffs were taken in the selected period.", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
						insights.Children.Add (errLabel);
					}

					info_stack = this.GetAsthmaInfo (val);

					return;
				}

				// Asthma Over12 or Under12
				if (this.tracker.Tracker == "Asthma-Over12-Survey" || this.tracker.Tracker == "Asthma-Under12-Survey") {
					GraphableData worst_score = new GraphableData ();
					GraphableData best_score = new GraphableData ();
					// Sorted by score, highest first, so worst_score is the highest value and
					// best_score the lowest.
					List<GraphableData> scores = this.GetData ().OrderByDescending (x => x.values [0]).ToList ();
					if (scores.Count () > 0) {
						worst_score = scores.First ();
						best_score = scores.Last ();

						// The lowest score fills the "Lowest" column and the highest fills
						// "Highest", matching the min and max parameters.
						insights.Children.Add (this.HighestLowestDisplay (this.tracker, best_score, worst_score));

						// The lowest score is compared with the upper bounds of zones 1 and 2:
						// below zone 1's max is bad, below zone 2's max is neutral, and anything
						// else is good. The tracker needs at least three zones.
						if (best_score.values [0] < this.tracker.Zones [1].Max) {
							info_stack = this.GetAsthmaInfo ("asthma_info_bad");
						} else if (best_score.values [0] < this.tracker.Zones [2].Max) {
							info_stack = this.GetAsthmaInfo ("asthma_info_neutral");
						} else {
							info_stack = this.GetAsthmaInfo ("asthma_info_good");
						}
					} else {
						Label errLabel = new Label () { Text = "No survey was completed in the selected period.", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black };
						insights.Children.Add (errLabel);
					}

					return;
				}

				// Wheeze or cough
				if (this.tracker.Tracker == "Asthma-Wheeze" || this.tracker.Tracker == "Asthma-Cough") {
					// Get count and show single "latest" part of the insight, and assign ABC
					List<GraphableData> data = this.GetData ();
					// Counts recordings, not distinct days, and shows the total and the latest
					// date.
					if (data.Count () > 0) {
						insights.Children.Add (this.TotalLatestDisplay (this.tracker, data));
					} else {
						Label errLabel = new Label () { Text = "No recordings were made in the selected period", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black };
						insights.Children.Add (errLabel);
					}

					// With 30 visible days, 15 or more recordings are bad, 6 to 14 are neutral,
					// and 5 or fewer are good.
					if (data.Count () >= ((double)this.prefs.bucketVisibility * 0.5))
						info_stack = this.GetAsthmaInfo ("asthma_info_bad");
					else if (data.Count () >= ((double)this.prefs.bucketVisibility * 0.20))
						info_stack = this.GetAsthmaInfo ("asthma_info_neutral");
					else
						info_stack = this.GetAsthmaInfo ("asthma_info_good");

					return;
				}

				// Asthma attack general
				if (this.tracker.Tracker == "Asthma-Attack") {
					// Get count and show single "latest" part of the insight, and assign ABC
					List<GraphableData> data = this.GetData ();
					if (data.Count () > 0) {
						insights.Children.Add (this.TotalLatestDisplay (this.tracker, data));
					} else {
						Label errLabel = new Label () { Text = "No recordings were made in the selected period", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
						insights.Children.Add (errLabel);
					}

					// Any single recording in the window makes the insight bad; none makes it
					// good.
					if (data.Count () >= 1)
						info_stack = this.GetAsthmaInfo ("asthma_info_bad");
					else
						info_stack = this.GetAsthmaInfo ("asthma_info_good");

					return;
				}

				// Missed school or work
				if (this.tracker.Tracker == "Missed-School-Work") {
					// Get count and show single "latest" part of the insight, and assign ABC
					List<GraphableData> data = this.GetData ();
					if (data.Count () > 0) {
						insights.Children.Add (this.TotalLatestDisplay (this.tracker, data));
					} else {
						Label errLabel = new Label () { Text = "No recordings were made in the selected period", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
						insights.Children.Add (errLabel);
					}

					// Any missed school or work day recorded in the window gives the bad text;
					// none gives the good text.
					if (data.Count () >= 1)
						info_stack = this.GetAsthmaInfo ("asthma_info_bad");
					else
						info_stack = this.GetAsthmaInfo ("asthma_info_good");

					return;
				}

				// Cold-Flu-Virus
				if (this.tracker.Tracker == "Asthma-Cold-Flu-Virus") {
					// Get count and show single "latest" part of the insight, and assign ABC
					List<GraphableData> data = this.GetData ();
					if (data.Count () > 0) {
						insights.Children.Add (this.TotalLatestDisplay (this.tracker, data));
					} else {
						Label errLabel = new Label () { Text = "No recordings were made in the selected period", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
						insights.Children.Add (errLabel);
					}

					// One or more recorded colds, flu or viruses give the bad text; none gives the
					// good text.
					if (data.Count () >= 1)
						info_stack = this.GetAsthmaInfo ("asthma_info_bad");
					else
						info_stack = this.GetAsthmaInfo ("asthma_info_good");

					return;
				}

				// Exposed triggers
				if (this.tracker.Tracker == "Asthma-Exposed-Triggers") {
					// Each filter queries the data afresh through GetData, and each Count() call
					// walks its filter again. Values other than 1, 2 or 3 fall into no group.
					IEnumerable<GraphableData> highs = this.GetData ().Where (x => x.values [0] == 3);
					IEnumerable<GraphableData> meds = this.GetData ().Where (x => x.values [0] == 2);
					IEnumerable<GraphableData> lows = this.GetData ().Where (x => x.values [0] == 1);
					if (highs.Count () > 0 || meds.Count () > 0 || lows.Count () > 0) {
						insights.Children.Add (this.HighMediumLowDisplay (this.tracker, highs.Count (), meds.Count (), lows.Count ()));
					} else {
						Label errLabel = new Label () { Text = "No recordings were made in the selected period", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
						insights.Children.Add (errLabel);
					}

					// More high plus medium exposures than low ones is bad, and more low plus
					// medium than high is good. An all-zero window, or for example 1 high and 1
					// low, gives neutral.
					if (highs.Count () + meds.Count () > lows.Count ())
						info_stack = this.GetAsthmaInfo ("asthma_info_bad");
					else if (lows.Count () + meds.Count () > highs.Count ())
						info_stack = this.GetAsthmaInfo ("asthma_info_good");
					else
						info_stack = this.GetAsthmaInfo ("asthma_info_neutral");

					return;
				}

				// Other info
				if (this.tracker.Tracker == "Asthma-Other-Info") {
					List<string> other_string_data = new List<string>();
					// Each JSON value is read as a single string, and the strings are passed to
					// the word map generator.
					this.model.JsonDataForTracker(this.tracker.Tracker, this.endDate, this.startDate, (arg1, arg2, arg3) => {
						SelviTro.JsonItem item = new SelviTro.JsonItem(){StartDate = arg1, Value = arg2, Guid=arg3};
						other_string_data.Add(JsonConvert.DeserializeObject<string>(item.Value));
					});
					if (other_string_data.Count > 0) {
						// Generate word maps here
						WordMapGenerator other_gen = new WordMapGenerator();
						insights.Children.Add(other_gen.GetWordMap(other_string_data));
					} else {
						Label errLabel = new Label () { Text = "No additional info recorded in the selected period", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
						insights.Children.Add (errLabel);
					}

					return;
				}

				// Generic activity
				if (this.tracker.Tracker == "Asthma-Manual-Activity") {
					// Get count and show single "latest" part of the insight, and assign ABC
					IEnumerable<GraphableData> highs = this.GetData ().Where (x => x.values [0] == 3);
					IEnumerable<GraphableData> meds = this.GetData ().Where (x => x.values [0] == 2);
					IEnumerable<GraphableData> lows = this.GetData ().Where (x => x.values [0] == 1);
					if (highs.Count () > 0 || meds.Count () > 0 || lows.Count () > 0) {
						insights.Children.Add (this.HighMediumLowDisplay (this.tracker, highs.Count (), meds.Count (), lows.Count ()));
					} else {
						Label errLabel = new Label () { Text = "No recordings were made in the selected period", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
						insights.Children.Add (errLabel);
					}

					// Without a neutral case: more high plus medium than low is bad, and
					// everything else, including no data, is good.
					if (highs.Count () + meds.Count () > lows.Count ())
						info_stack = this.GetAsthmaInfo ("asthma_info_bad");
					else
						info_stack = this.GetAsthmaInfo ("asthma_info_good");

					return;
				}

				// Steps
				if (this.tracker.Tracker == "Steps") {
					// Get average by day for the entire visibility and group based on those, ABC
					int highs = 0;
					int meds = 0;
					int lows = 0;
					// Walks the window one day at a time forward from endDate, the earlier bound.
					// With 30 visible days that covers endDate through the day before startDate.
					for (int i = 0; i < this.prefs.bucketVisibility; i++) {
						DateTime start_day = this.endDate.AddDays (i);
						DateTime end_day = this.endDate.AddDays (i + 1);
						double daily_steps = this.model.SmartSummedNumericDataForTracker ("Steps", start_day, end_day, -1, null, null);
						// 10,000 or more steps is high and 6,000 to 9,999 is medium. Any positive
						// total below that is low, and days with no steps are not counted at all.
						if (daily_steps >= 10000) {
							highs++;
						} else if (daily_steps >= 6000) {
							meds++;
						} else if (daily_steps > 0) {
							lows++;
						}
					}
					if (highs > 0 || meds > 0 || lows > 0) {
						insights.Children.Add (this.HighMediumLowDisplay (this.tracker, highs, meds, lows));
					} else {
						Label errLabel = new Label () { Text = "No recordings were made in the selected period", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
						insights.Children.Add (errLabel);
					}

					// More high plus medium days than low days picks the bad text; otherwise the
					// good text is used.
					if (highs + meds > lows)
						info_stack = this.GetAsthmaInfo ("asthma_info_bad");
					else
						info_stack = this.GetAsthmaInfo ("asthma_info_good");

					return;
				}

				// If steroid or antibiotic
				if (this.tracker.Tracker == "Steroid" || this.tracker.Tracker == "Antibiotic") {
					// Get count for the entire visibility and assign ABC
					List<GraphableData> data = this.GetData ();
					if (data.Count > 0) {
						insights.Children.Add (this.TotalLatestDisplay (this.tracker, data));
					} else {
						Label errLabel = new Label () { Text = "No recordings were made in the selected period", Margin = new Thickness (10, 10, 10, 0), FontAttributes = FontAttributes.Bold, FontSize = 16, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black};
						insights.Children.Add (errLabel);
					}

					// Any recorded course in the window gives the bad text; none gives the good
					// text.
					if (data.Count >= 1)
						info_stack = this.GetAsthmaInfo ("asthma_info_bad");
					else
						info_stack = this.GetAsthmaInfo ("asthma_info_good");

					return;
				}

				// If adherence
				if (this.tracker.Tracker == "adherence") {
					// Only the static legend is shown, and no insight text is chosen.
					insights.Children.Add (this.AdherenceDisplay ());

					return;
				}
			});

			// Runs after the worker task, so insights and info_stack are final here. The alerts
			// header and sections come after the insights in baseElement.
			Xamarin.Forms.Device.BeginInvokeOnMainThread (() => { 	
				// Load built insights into UI
				this.baseElement.Children.Add (insights);

				StackLayout all_alert_stack = new StackLayout{
					Margin = new Thickness(0,5,0,0)
				};
				all_alert_stack.Children.Add (new Label () { Text = "Insights and Actions", FontSize = 16, FontAttributes = FontAttributes.Bold, TextColor = Color.Black });
				all_alert_stack.Children.Add (new Label () { Text = "Review these to understand what actions you can take to help improve condition control", FontSize = 14, TextColor = Color.Black });

				StackLayout final_all_alert_stack = new StackLayout {
					Margin = new Thickness(5, 5, 5, 10),
					Spacing = 15
				};
				all_alert_stack.Children.Add (final_all_alert_stack);
				// Alerts, lessons and actions each call GetSortedMetaData again. Their order here
				// sets their order on screen, with the insight text placed last.
				AddAlerts (final_all_alert_stack);

				// Add lessons
				AddLesson (final_all_alert_stack);

				// Add routes/actions
				AddRoute (final_all_alert_stack);

				if (info_stack != null) {
					final_all_alert_stack.Children.Add (info_stack);
				}

				this.baseElement.Children.Add (all_alert_stack);
			});
		}
			
		/// <summary>
		/// Picks the loader from the tracker's metadata in this order: a JSON converter wins, then
		/// continuous numeric data, then medication doses, then summed data. Any exception is
		/// logged and turned into an empty list.
		/// </summary>
		public List<GraphableData> GetData(){
			try {
				if (this.tracker.JsonToGraphValue != null) {
					return this.GetJsonData();
				} else if (this.tracker.IsContinuous) {
					return this.GetNumericData();
				} else if (this.tracker.IsMedication) {
					return this.GetMedicationData();
				} else {
					return this.GetSummedData();
				}
			} catch (Exception e) {
				CommonApp.CurrentCommonApp.Log ("Error in TrackerInsight.GetData(): ", e);
				return new List<GraphableData>();
			}
		}

		/// <summary>
		/// One GraphableData per stored JSON item in the window, with values from the tracker's
		/// converter and the item's guid kept.
		/// </summary>
		public List<GraphableData> GetJsonData(){
			List<GraphableData> data = new List<GraphableData>();
			this.model.JsonDataForTracker(this.tracker.Tracker, this.endDate, this.startDate, (arg1, arg2, arg3) => { 
				SelviTro.JsonItem item = new SelviTro.JsonItem(){StartDate = arg1, Value = arg2, Guid=arg3};
				data.Add( new GraphableData(){ timestamp = arg1,
					values = this.tracker.JsonToGraphValue(item),
					guid = arg3});
			});
			return data;
		}

		/// <summary>
		/// One single-value GraphableData per numeric reading in the window, with no guid.
		/// </summary>
		public List<GraphableData> GetNumericData(){
			List<GraphableData> data = new List<GraphableData>();
			this.model.NumericDataForTracker(this.tracker.Tracker, this.endDate, this.startDate, (date, val) =>
				data.Add(new GraphableData(){timestamp = date, values = new double[]{val}
				}));
			return data;
		}

		public List<GraphableData> GetSummedData(){
			return null;
		}

		/// <summary>
		/// Each prescription dose in the window becomes one entry of value 1, so counts equal
		/// doses. Without a prescription manager the list is empty.
		/// </summary>
		public List<GraphableData> GetMedicationData(){
			List<GraphableData> data = new List<GraphableData>();
			if (this.factory.pr_manager != null) {
				foreach(SelviTro.JsonItem pr in this.factory.pr_manager.PrescriptionDoseObjectsForTimeframe(this.tracker.MedicationType, this.endDate, this.startDate)){
					data.Add(new GraphableData(){ timestamp = pr.StartDate, values = new double[]{1}});
				}
			}
			return data;
		}

		/// <summary>
		/// Returns the earlier end of the window: for a bucket size of 24, startDate minus
		/// bucketCount days, so 30 buckets give startDate minus 30 days. Other sizes throw
		/// NotImplementedException.
		/// </summary>
		DateTime CalcEndDate(DateTime startDate, double bucketSize, double bucketCount){
			if (bucketSize == 24) {
				return startDate.AddDays (-1.0 * bucketCount);
			} else {
				throw new NotImplementedException ();
			}
		}
			
		/// <summary>
		/// Scrolls the graph so that startDate lies at the target x position. It relies on graph,
		/// which is set only when the metadata lookup succeeded.
		/// </summary>
		public void PanGraphToTarget(){
			this.graph.graph.Maker.panToX (this.graph.graph.Maker.DataSource.xForDate (startDate));
		}
	}
}
