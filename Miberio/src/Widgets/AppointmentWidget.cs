/*
 * Builds a dashboard widget listing today's appointments and the next few upcoming ones, read from
 * the "Appt" tracker of the app's data model. The constructor subscribes the widget to data-update
 * messages and starts an Updater with UpdateInner. UpdateInner runs two date-window queries, turns
 * the JSON records into AppointmentData, and returns a closure that rebuilds the whole visual tree
 * from those lists. DataUpdated and DateChanged re-run the updater. Tapping any appointment card
 * pushes the full appointment page. CloseDown removes the subscription the constructor made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelviTro;
using Vernacular;
using Xamarin.Forms;

using Newtonsoft.Json;

namespace Miberio.Widgets
{
	/// <summary>
	/// Widget shown on the dashboard. Its entire content is replaced on every refresh, and it holds
	/// no state between refreshes except the updater.
	/// </summary>
	[WidgetDef]
	class AppointmentWidget: StackLayout, IWidget, IDataSubscriber
	{
		/// <summary>
		/// Static metadata for the widget: category, localizable title and description, a boolean
		/// flag, and a dashboard whitelist holding one tag.
		/// </summary>
		public static string Category = WidgetCategory.MANAGE;
		public static string Title = Catalog.MarkString("Appointment");
		public static string Description = Catalog.MarkString("Show next appointment");
		public static bool RespiratoryWidget = true;
		public static List<string> DashboardWhiteList = new List<string>() { WidgetTag.Not_A8 };
		/// <summary>
		/// Created once in the constructor and reused by every refresh path (constructor,
		/// DateChanged, DataUpdated).
		/// </summary>
		Updater updater_;
		/// <summary>
		/// The subscription is registered before the first Run, so an update published during
		/// start-up still triggers a refresh. The factory argument is not used.
		/// </summary>
		public AppointmentWidget(WidgetServices factory) {
			updater_ = new Updater("Appointment Widget", 20, UpdateInner);
			MessageCenterUtils.DataUpdated(this);
			updater_.Run();
		}

		/// <summary>
		/// Shared tap handler for every card, including the "No Appointments" placeholders, so
		/// every card opens the same page.
		/// </summary>
		void AppointmentWidget_OnClickEvent(object sender, EventArgs e)
		{
			// Handed to the pushed page so it can pop itself off the navigation stack again.
			Action clear_back_stack = () => {
				CommonApp.CurrentCommonApp.PopDirect();
			};
			CommonApp.CurrentCommonApp.PushDirect(new Pages.AppointmentView(clear_back_stack), Direction.RightToLeft);
		}
		/// <summary>
		/// Counterpart to the MessageCenterUtils.DataUpdated call in the constructor. Without it,
		/// the message center would keep calling DataUpdated after the widget is gone.
		/// </summary>
		public void CloseDown()
		{
			MessageCenterUtils.Unsubscribe(this);
		}
		/// <summary>
		/// Fixed span of 4, whatever content is shown.
		/// </summary>
		public int GetSpan()
		{
			return 4;
		}
		/// <summary>
		/// Re-runs the query, because the today and future windows are computed from DateTime.Today
		/// and DateTime.Now at call time. A refresh after midnight moves tomorrow's appointments
		/// into the today list.
		/// </summary>
		public void DateChanged()
		{
			updater_.Run();
		}
		public Color DefaultBGColor()
		{
			return Theme.GetTheme().DashboardWidgetBGColor;
		}

		/// <summary>
		/// Only the names set matters here. The sources and the date range are ignored.
		/// </summary>
		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// A null names set is treated as "anything may have changed" and always refreshes.
			// Otherwise a refresh happens only if the change touched "Appt" or "Appt-Cancel"; a
			// set holding only other tracker names is ignored.
			if (names == null || names.Contains("Appt") || names.Contains("Appt-Cancel")) {
				updater_.Run();
			}
		}

		/// <summary>
		/// Exposes OnAppearing as a delegate for the caller to invoke when the widget appears.
		/// </summary>
		public Action AppearAction
		{
			get { return OnAppearing; }
		}

		public void OnAppearing()
		{
			UpdateInner();
		}
		/// <summary>
		/// The querying and deserializing happen when this method is called, and the lists are
		/// captured by the returned closure. The closure is the part that clears and rebuilds
		/// Children, so all view changes wait until that action is invoked.
		/// </summary>
		Action UpdateInner()
		{
			List<JsonItem> future_appt_list = new List<JsonItem>();
			List<JsonItem> today_appt_list = new List<JsonItem>();

			// Future window: from midnight tomorrow to DateTime.MaxValue. Every future appointment
			// is fetched here, but at most three are rendered later.
			CommonApp.CurrentCommonApp.getDataModel().JsonDataForTrackerWithDeleted("Appt", DateTime.Today.AddDays(1), DateTime.MaxValue, (start_date, value, guid, replacedbyguid) => {
				future_appt_list.Add(new JsonItem { Guid = guid, StartDate = start_date, Value = value, ReplacedByGuid = replacedbyguid });
			});

			// Today window: from one hour before now to midnight tomorrow. At 14:30 it covers
			// 13:30 to 00:00, so appointments that started up to an hour ago still appear. Because
			// the upper bound equals the future window's lower bound, the two queries meet at
			// midnight.
			CommonApp.CurrentCommonApp.getDataModel().JsonDataForTrackerWithDeleted("Appt", DateTime.Now.AddMinutes(-60), DateTime.Today.AddDays(1), (start_date, value, guid, replacedbyguid) => {
				today_appt_list.Add(new JsonItem { Guid = guid, StartDate = start_date, Value = value, ReplacedByGuid = replacedbyguid });
			});
			List<AppointmentData> future_appts = new List<AppointmentData>();
			List<AppointmentData> today_appts = new List<AppointmentData>();
			// The guid comes from the record, not from the JSON, so it is copied onto each
			// deserialized object. The copy happens before the filter, so skipped records are also
			// deserialized.
			foreach (JsonItem item in future_appt_list)
			{
				var appointmentData = JsonConvert.DeserializeObject<AppointmentData>(item.Value);
				appointmentData.guid = item.Guid;
				// A record with a non-empty ReplacedByGuid is left out. Only records with no
				// replacement reach the display list.
				if (string.IsNullOrEmpty(item.ReplacedByGuid))
				{
					future_appts.Add(appointmentData);
				}
			}

            // Same conversion and filtering as the future loop, applied to the today window.
            foreach (JsonItem item in today_appt_list)
            {
                var appointmentData = JsonConvert.DeserializeObject<AppointmentData>(item.Value);
                appointmentData.guid = item.Guid;
                if (string.IsNullOrEmpty(item.ReplacedByGuid))
                {
                    today_appts.Add(appointmentData);
                }
            }
			// Everything below runs only when the returned action is invoked. It reads the
			// captured lists, not fresh data.
			return () => {
				// Clearing first makes each run a full rebuild. Without it, every refresh would
				// append another copy of the headers and cards.
				Children.Clear();
				BackgroundColor = Theme.GetTheme().DashboardBGColor;
				VerticalOptions = LayoutOptions.FillAndExpand;
                // The container itself is kept out of the accessibility tree. The headers and each
                // card are added individually with their own labels.
                AccessibilityEffect.SetInAccessibleTree(this, false);
				StackLayout mainLayout = new StackLayout {
					BackgroundColor = Theme.GetTheme().DashboardBGColor,
					Padding = new Thickness(5, 0, 5, 5),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				Frame header = new Frame {
					BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
					VerticalOptions = LayoutOptions.Start,
					Padding = new Thickness(2),
					CornerRadius = 6,
					Margin = new Thickness(0, 5, 0, 0),
                    HasShadow = false,
					BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor,
					Content = new Label {
						Text = "Today's Appointments",
						HorizontalTextAlignment = TextAlignment.Center,
						VerticalTextAlignment = TextAlignment.Center,
						TextColor = Theme.GetTheme().PageTextColor
					}
				};
				Children.Add(header);
                // string.Format with no arguments just returns the literal. This sets the same
                // text the header label shows.
                AccessibilityEffect.SetAccessibilityLabel(header, string.Format("Today's Appointments"));
                AccessibilityEffect.SetInAccessibleTree(header, true);

                // An empty today list gets a single tappable "No Appointments" card, so the page
                // can still be opened from this section.
                if (today_appts.Count() == 0){

                    Frame todayAppointmentFrame = new Frame{
					    BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
					    VerticalOptions = LayoutOptions.FillAndExpand,
                        HasShadow = false,
					    Padding = new Thickness(2, 0),
					    CornerRadius = 6,
					    BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor
					};
                    // The clickable inner frame fills the outer bordered frame, so a tap anywhere
                    // inside the card reaches the handler.
                    Activ8ClickableFrame todayAppointmentButtonFrame = new Activ8ClickableFrame
					{       HasShadow = false,
						CornerRadius = 6,
						BorderColor = Color.Transparent,
						BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Padding = 5,
					};
					StackLayout wrapperStackLayout = new StackLayout
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Orientation = StackOrientation.Vertical,
						Margin = 0,
						Padding = 0,
					};
					Label todayAppointmentMessage = new Label
					{
						Text = "No Appointments",
						TextColor = Color.Black,
						HorizontalOptions = LayoutOptions.Center,
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalOptions = LayoutOptions.FillAndExpand,
						VerticalTextAlignment = TextAlignment.Center,
						FontSize = 20,
					};

					wrapperStackLayout.Children.Add(todayAppointmentMessage);
					todayAppointmentButtonFrame.Content = wrapperStackLayout;
					// Wiring the same handler here lets the placeholder open the appointment page
					// even when nothing is scheduled today.
					todayAppointmentButtonFrame.OnClickEvent += AppointmentWidget_OnClickEvent;
					todayAppointmentFrame.Content = todayAppointmentButtonFrame;
					mainLayout.Children.Add(todayAppointmentFrame);

                    AccessibilityEffect.SetAccessibilityLabel(todayAppointmentFrame, string.Format("No appointments for today"));
                    AccessibilityEffect.SetInAccessibleTree(todayAppointmentFrame, true);

				}else{
                    // One card per today appointment, in query order, with no cap on the count.
                    for (int i = 0; i < today_appts.Count(); i++)
                    {
                        Frame todayAppointmentFrame = new Frame
                        {
                            BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HasShadow = false,
                            Padding = new Thickness(3, 8),
                            CornerRadius = 6,
                            BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor
                        };
                        Activ8ClickableFrame todayAppointmentButtonFrame = new Activ8ClickableFrame
                        {
                            HasShadow = false,
                            CornerRadius = 6,
							BorderColor = Color.Transparent,
							BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
							VerticalOptions = LayoutOptions.FillAndExpand,
							HorizontalOptions = LayoutOptions.FillAndExpand,
							Padding = 10,
						};

                        StackLayout wrapperStackLayout = new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Vertical,
                            Margin = 0,
                            Padding = 0,
						};
						//Appointment
						Grid grid = new Grid
						{
							RowDefinitions =
							{
								new RowDefinition(),
								new RowDefinition(),
								new RowDefinition(),
								new RowDefinition()
							},
							ColumnDefinitions =
							{
								new ColumnDefinition { Width = new GridLength(50) },
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
							},
							RowSpacing = 2,
							Padding = 0,
							Margin = new Thickness(0, 0, 0, 10)
						};
						//Icons
						grid.Children.Add(
							new Image
							{
								Source = "alert_icon_off",
								VerticalOptions = LayoutOptions.Center,
								HorizontalOptions = LayoutOptions.Start,
								WidthRequest = 30,
								HeightRequest = 30,
								Margin = 0
							}
						);
						// Four-row grid: the icon column is fixed at 50 units and the text column
						// takes the rest. The first image was added without coordinates, which
						// places it at column 0, row 0. Rows hold description, date, leader and
						// platform.
						grid.Children.Add(
							new Image
							{
								Source = "appt_time_icon",
								VerticalOptions = LayoutOptions.Center,
								HorizontalOptions = LayoutOptions.Start,
								WidthRequest = 30,
								HeightRequest = 30,
								Margin = 0
							},
							0, 1
						);
						grid.Children.Add(
							new Image
							{
								Source = "appt_leader_icon",
								VerticalOptions = LayoutOptions.Center,
								HorizontalOptions = LayoutOptions.Start,
								WidthRequest = 30,
								HeightRequest = 30,
								Margin = 0
							},
							0, 2
						);
						grid.Children.Add(
							new Image
							{
								Source = "appt_service_icon",
								VerticalOptions = LayoutOptions.Center,
								HorizontalOptions = LayoutOptions.Start,
								WidthRequest = 25,
								HeightRequest = 25,
								Margin = 0
							},
							0, 3
						);
						//Text
						grid.Children.Add(
							new Label
							{
								Text = today_appts[i].description,
								TextColor = Color.Black,
								FontSize = 18,
		                        FontAttributes = FontAttributes.Bold,
								VerticalOptions = LayoutOptions.Center,
								LineBreakMode = LineBreakMode.TailTruncation,
								Margin = 0
							},
							1, 0
						);
						// Shows the localized date string of current_date, the same text the "more
						// than an hour away" status pill uses.
						grid.Children.Add(
							new Label
							{
                                Text = string.Format(today_appts[i].current_date.ToLocaleDateString(true, WeekDayFormat.NONE, MonthFormat.LONG)),
								TextColor = Color.Black,
								FontSize = 16,
								VerticalOptions = LayoutOptions.Center,
								LineBreakMode = LineBreakMode.TailTruncation,
								Margin = 0
							},
							1, 1
						);
                        grid.Children.Add(
                            new Label
                            {
                                Text = today_appts[i].leader,
                                TextColor = Color.Black,
                                FontSize = 16,
                                VerticalOptions = LayoutOptions.Center,
                                LineBreakMode = LineBreakMode.TailTruncation,
                                Margin = 0
                            },
                            1, 2
                        );
                        // Unknown or null platform codes become an empty string via
                        // pretty_platform, leaving this row blank.
                        grid.Children.Add(
                            new Label
                            {
                                Text = string.Format(pretty_platform(today_appts[i].transport_args.platform)),
						        TextColor = Color.Black,
						        FontSize = 16,
						        VerticalOptions = LayoutOptions.Center,
						        LineBreakMode = LineBreakMode.TailTruncation,
						        Margin = 0
					        },
					        1, 3
                        );

                       // Status pill under the grid. Its background starts neutral and is
                       // recoloured below based on the time difference.
                       var stackLabel = new Frame{ 
                            HasShadow = false,
                            HorizontalOptions = LayoutOptions.FillAndExpand, 
                            VerticalOptions = LayoutOptions.Start,
                            Padding = 5,
                            BackgroundColor = Theme.GetTheme().NeutralButtonBGColor,
                            CornerRadius = 6
                        };
                        var stack = new StackLayout{
                            Orientation = StackOrientation.Horizontal, 
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        };
        
                        var icon = new Image { Source = "bb2_alarms_white" ,  HeightRequest = 20, HorizontalOptions = LayoutOptions.Center };
                        var label = new Label { 
                                TextColor = Color.White, 
                                HorizontalOptions = LayoutOptions.Center, 
                                HorizontalTextAlignment = TextAlignment.Start, 
                                FontSize = 17,
                                LineBreakMode = LineBreakMode.NoWrap
                        };
                         
                        // All branches compare current_date, converted to local time, with the
                        // clock at render time, not at query time.
                        var time = today_appts[i].current_date.ToLocalTime();
                        var now = DateTime.Now;
                        string accesibility_label = null;
                        bool is_highlighted = false;
                        // More than an hour away: the pill shows the date text, and a spoken
                        // "Today at hh:mm tt" label replaces it for accessibility. Example: at
                        // 14:30, an appointment at 16:00 gives 1.5 hours and lands here.
                        if(time.Subtract(now).TotalHours > 1){
                            label.Text = string.Format(today_appts[i].current_date.ToLocaleDateString(true, WeekDayFormat.NONE, MonthFormat.LONG));
                            stackLabel.BackgroundColor = Theme.GetTheme().NeutralButtonBGColor;
                            accesibility_label=String.Format("Today at {0}",time.ToString("hh:mm tt"));
                        }
                        else if(time.Subtract(now).TotalHours >0){
                            
                            // Between 0 and 1 hour ahead. Example: at 14:30:00, a 14:30:30 start
                            // is 0.5 minutes away and gives "Starting Now"; a 15:00 start gives
                            // "Starting in 30 minutes".
                            if(time.Subtract(now).TotalMinutes < 1){
                                label.Text =Catalog.GetString("Starting Now");
                                is_highlighted = true;
                            }else{
                                // The cast truncates toward zero, so 29.9 minutes reads as 29. Abs
                                // is a no-op here because the difference is positive.
                                int time_diff = Math.Abs((int)time.Subtract(now).TotalMinutes);
                                label.Text = string.Format(Catalog.GetPluralString("Starting in {0} minute", "Starting in {0} minutes", time_diff), time_diff);
                                is_highlighted = true;
                            }
                        }else if(time.Subtract(now).TotalHours > -1){
                            // Covers up to one hour after the start. An exact zero difference
                            // falls through to this branch and reads "Started Now". Example: at
                            // 14:30, a 14:00 start gives -30 minutes and the text "Started 30
                            // minutes ago".
                            if(time.Subtract(now).TotalMinutes > -1){
                                label.Text =Catalog.GetString("Started Now");
                                is_highlighted = true;
                            }else{
                                // Truncation then Abs turns -30.7 minutes into 30.
                                int time_diff = Math.Abs((int)time.Subtract(now).TotalMinutes);
                                label.Text = string.Format(Catalog.GetPluralString("Started {0} minute ago"," Started {0} minutes ago", time_diff), time_diff);
                                is_highlighted = true;
                            }
                        }else{
                            // More than an hour past. Pink is applied to both the pill and the
                            // card. is_highlighted stays false, so the colouring below does not
                            // overwrite it.
                            label.Text = Catalog.GetString("Ended");
                            stackLabel.BackgroundColor = Theme.GetTheme().PinkButtonBGColor;
                            todayAppointmentFrame.BackgroundColor = Theme.GetTheme().PinkButtonBGColor;
                        }
                        stack.Children.Add(icon);
                        stack.Children.Add(label);
                        stackLabel.Content = stack;
						wrapperStackLayout.Children.Add(grid);
						wrapperStackLayout.Children.Add(stackLabel);
                        // Applied after the branch so every within-an-hour case, before or after
                        // the start, ends up blue.
                        if(is_highlighted){
                            stackLabel.BackgroundColor = Theme.GetTheme().BlueButtonBGColor;
                            todayAppointmentFrame.BackgroundColor = Theme.GetTheme().BlueButtonBGColor;
                        }
						todayAppointmentButtonFrame.Content = wrapperStackLayout;
                        // Each card subscribes to the shared handler. The closure rebuilds new
                        // frames each run, so handlers are attached to fresh objects, not stacked
                        // on old ones.
                        todayAppointmentButtonFrame.OnClickEvent += AppointmentWidget_OnClickEvent;
                        todayAppointmentFrame.Content = todayAppointmentButtonFrame;
						mainLayout.Children.Add(todayAppointmentFrame);
                        // Uses the explicit spoken label when the branch set one, which happens
                        // only for the more-than-an-hour case. Otherwise it reads the visible pill
                        // text after the description.
                        AccessibilityEffect.SetAccessibilityLabel(todayAppointmentFrame, string.Format("{0}. {1}", today_appts[i].description, accesibility_label ?? label.Text));
                        AccessibilityEffect.SetInAccessibleTree(todayAppointmentFrame, true);
					}
				}

				Children.Add(mainLayout);

				// Upcoming section. It is added to the widget only after its header, so it renders
				// below the today block and the second header.
				StackLayout futureAppts = new StackLayout
				{
					BackgroundColor = Theme.GetTheme().DashboardBGColor,
					Padding = new Thickness(5, 0, 5, 5),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand
				};


				Frame header1 = new Frame {
					BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
					VerticalOptions = LayoutOptions.Start,
					Padding = new Thickness(2),
					CornerRadius = 6,
                    HasShadow = false,
					BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor,
					Content = new Label {
						Text = "Upcoming Appointments",
						HorizontalTextAlignment = TextAlignment.Center,
						VerticalTextAlignment = TextAlignment.Center,
						TextColor = Theme.GetTheme().PageTextColor
					}
				};
				Children.Add(header1);
                AccessibilityEffect.SetAccessibilityLabel(header1, "Upcoming Appointments");
                AccessibilityEffect.SetInAccessibleTree(header1, true);



                // With no future appointments, a tappable "No Appointments" placeholder is shown,
                // mirroring the today section.
                if (future_appts.Count() == 0){
					Frame futureAppointmentFrame = new Frame
					{
						BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
						VerticalOptions = LayoutOptions.FillAndExpand,
                        HasShadow = false,
						Padding = new Thickness(3, 0),
						CornerRadius = 6,
						BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor
					};
					Activ8ClickableFrame futureAppointmentButtonFrame = new Activ8ClickableFrame
					{
						HasShadow = false,
						CornerRadius = 6,
						BorderColor = Color.Transparent,
						BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Padding = 5
					};
					StackLayout wrapperStackLayout = new StackLayout
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Orientation = StackOrientation.Vertical,
						Margin = 0,
						Padding = 0
					};
					Label futureAppointmentMessage = new Label
					{
						Text = "No Appointments",
						TextColor = Color.Black,
						HorizontalOptions = LayoutOptions.Center,
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalOptions = LayoutOptions.FillAndExpand,
						VerticalTextAlignment = TextAlignment.Center,
						FontSize = 20,
					};

					wrapperStackLayout.Children.Add(futureAppointmentMessage);
					futureAppointmentButtonFrame.Content = wrapperStackLayout;
					futureAppointmentButtonFrame.OnClickEvent += AppointmentWidget_OnClickEvent;
					futureAppointmentFrame.Content = futureAppointmentButtonFrame;
					futureAppts.Children.Add(futureAppointmentFrame);

                    AccessibilityEffect.SetAccessibilityLabel(futureAppointmentFrame, string.Format("No upcoming appointments"));
                    AccessibilityEffect.SetInAccessibleTree(futureAppointmentFrame, true);
				}else{
					// Future cards use a two-row grid (description and date only), without the
					// status pill.
					for (int i = 0; i < future_appts.Count(); i++)
					{
						Frame futureAppointmentFrame = new Frame
						{
							BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
							VerticalOptions = LayoutOptions.FillAndExpand,
                            HasShadow = false,
							Padding = new Thickness(3, 0),
							CornerRadius = 6,
							BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor
						};
						Activ8ClickableFrame futureAppointmentButtonFrame = new Activ8ClickableFrame
						{
							HasShadow = false,
							CornerRadius = 6,
							BorderColor = Color.Transparent,
							BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
							VerticalOptions = LayoutOptions.FillAndExpand,
							HorizontalOptions = LayoutOptions.FillAndExpand,
                            Padding = 5
						};
						StackLayout wrapperStackLayout = new StackLayout
						{
							HorizontalOptions = LayoutOptions.FillAndExpand,
							VerticalOptions = LayoutOptions.FillAndExpand,
							Orientation = StackOrientation.Vertical,
                            Margin = 0,
                            Padding = 0
						};
                        //Appointment
                        Grid grid = new Grid
                        {
                            RowDefinitions =
                            {
                                new RowDefinition(),
                                new RowDefinition()
                            },
                            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(50) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                            },
                            RowSpacing = 2,
                            Padding = 0,
                            Margin = 0
                        };
                        //Icons
                        grid.Children.Add(
                            new Image
                            {
                                Source = "alert_icon_off",
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.Start,
                                WidthRequest = 30,
                                HeightRequest = 30,
                                Margin = 0
                            }
                        );
                        grid.Children.Add(
                            new Image
                            {
                                Source = "appt_time_icon",
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.Start,
                                WidthRequest = 30,
                                HeightRequest = 30,
                                Margin = 0
                            },
                            0, 1
                        );
                        //Text
                        grid.Children.Add(
                            new Label
                            {
                                Text = future_appts[i].description,
                                TextColor = Color.Black,
                                FontSize = 18,
                                FontAttributes = FontAttributes.Bold,
                                VerticalOptions = LayoutOptions.Center,
                                LineBreakMode = LineBreakMode.TailTruncation,
                                Margin = 0
                            },
                            1, 0
                        );
                        // Row 1 shows the localized date string. The spoken label below formats
                        // the date and time separately.
                        grid.Children.Add(
                            new Label
                            {
                                Text = string.Format(future_appts[i].current_date.ToLocaleDateString(true, WeekDayFormat.NONE, MonthFormat.LONG)),
                                TextColor = Color.Black,
                                FontSize = 16,
                                VerticalOptions = LayoutOptions.Center,
                                LineBreakMode = LineBreakMode.TailTruncation,
                                Margin = 0
                            },
                            1, 1
                        );
                        wrapperStackLayout.Children.Add(grid);

						futureAppointmentButtonFrame.Content = wrapperStackLayout;
						futureAppointmentButtonFrame.OnClickEvent += AppointmentWidget_OnClickEvent;
						futureAppointmentFrame.Content = futureAppointmentButtonFrame;
						futureAppts.Children.Add(futureAppointmentFrame);
                        // The spoken text combines the description, a date produced with the first
                        // argument false instead of true, and the hour and minute in hh:mm tt
                        // format.
                        AccessibilityEffect.SetAccessibilityLabel(futureAppointmentFrame, string.Format("{0}. On {1} at {2}", future_appts[i].description, future_appts[i].current_date.ToLocaleDateString(false, WeekDayFormat.NONE, MonthFormat.LONG), future_appts[i].current_date.ToString("hh:mm tt")));
                        AccessibilityEffect.SetInAccessibleTree(futureAppointmentFrame, true);
					

						// The check runs after the card is added, so the loop stops after i = 2.
						// At most three upcoming appointments are shown; a list of five renders
						// items 0, 1 and 2.
						if (i >= 2){
							break;
						}
					}

				}

				// Added last, so the final order of children is: today header, today cards,
				// upcoming header, upcoming cards.
				Children.Add(futureAppts);
			};
		}
		/// <summary>
		/// Maps a transport platform code to its display name. Matching is exact and
		/// case-sensitive, so "zoom" is not matched.
		/// </summary>
		static string pretty_platform(string platform) {
			switch (platform) {
			case "ZOOM":
				return "Zoom";
			case "ATTEND":
				return "Attend Anywhere";
			case "STARLEAF":
				return "StarLeaf";
			case "GOOGLE":
				return "Google Meet";
			// Any unmatched code, including null, yields an empty string, which leaves the
			// platform row blank instead of showing the raw code.
			default:
				return "";
			}
		}
	}
}
