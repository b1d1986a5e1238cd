/*
 * Shows the user's video appointments in a pull-to-refresh page, with one list of upcoming ones,
 * one of cancelled ones, and an optional deep-linked appointment pinned above them. The
 * constructor wires the help toggle and a refresh command that syncs and then rebuilds both lists
 * through UpdateAppointments; setting IsRefreshing to true is what starts the first load.
 * UpdateAppointments reads "Appt" records and their "Appt-Cancel" follow-ups from the data model
 * and turns each one into a Notification card, whose detail grid comes from DrawDetails. A card's
 * Cancel button calls Cancel, which swaps the list for a reason form and returns a task that
 * completes when the user keeps or confirms; the card then stores the reason. The appt_ field
 * links the pinned appointment to the list so it is not drawn twice.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular;
using Vernacular.Xaml;
using SelviTro;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace Miberio.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentView : RefreshView
    {
        /// <summary>
        /// done runs after the user joins from the pinned or an upcoming card. notification, when
        /// given, is the JSON text of one AppointmentData to pin at the top.
        /// </summary>
        public AppointmentView(Action done, string notification = null)
        {
            // Assigned before InitializeComponent so the XAML's resource lookups can find the
            // theme entries while it loads.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();
            done_ = done;
            // Help
            _appointment_help.OnClickEvent += _appointment_help_onClickEvent;
            // Both the help link and the help box use the same toggle, so tapping the open box
            // closes it again.
            _appointment_help_box.OnClickEvent += _appointment_help_onClickEvent;
            // Refresh
            _refresh.Command = new Command(async () => 
            {
                try
                {
                    // The sync finishes before the redraw, so UpdateAppointments reads the freshly
                    // synced records.
                    await CommonApp.CurrentCommonApp.getSynchroniser().SpecialPass(true);
                    UpdateAppointments();
                }
                finally
                {
                    // In finally so the spinner stops even if the sync throws.
                    _refresh.IsRefreshing = false;
                }
            });

            // Notifications are deeplink requests from a push notification received by the app.
            if (!string.IsNullOrEmpty(notification))
            {
                _notification.IsVisible = true;
                // Kept in appt_ so UpdateAppointments can leave this appointment out of the lists
                // below the pinned card.
                appt_ = JsonConvert.DeserializeObject<AppointmentData>(notification);
                _notification.Children.Add(new Notification(appt_, Cancel, done_));
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(1000);
                    // On RefreshView, setting IsRefreshing to true runs _refresh.Command, so this
                    // starts the first sync and list build one second after the pinned card is
                    // added.
                    _refresh.IsRefreshing = true;
                });
            } else
            {
                _notification.IsVisible = false;
                appt_ = null;
                Device.BeginInvokeOnMainThread(() => 
                {
                    // Queued to the main thread, so the first refresh runs after the constructor
                    // has returned.
                    _refresh.IsRefreshing = true;
                });
            }
        }

        /// <summary>
        /// Rebuilds both lists from scratch on each refresh. Active appointments go to _future.
        /// Replaced ones go to _cancelled_appt with a label chosen from their cancel reason.
        /// </summary>
        void UpdateAppointments()
        {
            _future.Children.Clear();
            _cancelled_appt.Children.Clear();
            // Both placeholders start visible, and each branch that adds a card hides its own
            // placeholder.
            _no_cancelled_appt.IsVisible = true;
            _no_upcoming_appt.IsVisible = true;
            var appt_list = new List<JsonItem>();
            // Reads appointments starting from one hour ago with no upper bound. Deleted records
            // are included, so replaced appointments come back with a ReplacedByGuid.
            CommonApp.CurrentCommonApp.getDataModel().JsonDataForTrackerWithDeleted(
                "Appt",
                DateTime.Now.AddMinutes(-60),
                DateTime.MaxValue,
                (start_date, value, guid, replacedbyguid) =>
                {
                    // Skips the record whose guid matches the pinned appointment, so it does not
                    // show twice.
                    if (appt_ != null && appt_.guid == guid) return; //don't display anything if this is a notification.
                    appt_list.Add(new JsonItem { Guid = guid, StartDate = start_date, Value = value, ReplacedByGuid = replacedbyguid });
                }, 
                -1);
            var now = DateTime.Now;
            var processed_cancels = new List<string>();
            var current_appts = new List<JsonItem>();
            var new_appts = new List<JsonItem>();
            foreach (var item in appt_list)
            {
                // An empty ReplacedByGuid marks a still-current appointment. Any other value
                // points at the record that replaced it.
                if (string.IsNullOrEmpty(item.ReplacedByGuid)) 
                {
                    current_appts.Add(item);
                } else
                {
                    new_appts.Add(item);
                }
            }

            // Draw all upcoming appts
            foreach (var item in current_appts)
            {
                // event_guid takes the record's guid. The card's Cancel button links its new
                // cancel record to this value.
                var appt = JsonConvert.DeserializeObject<AppointmentData>(item.Value);
                appt.event_guid = item.Guid;

                _no_upcoming_appt.IsVisible = false;
                _future.Children.Add(new Notification(appt, Cancel, done_));
            }
            
            // Draw all cancelled appts
            new_appts.Reverse();
            // processed_cancels keeps only the first card per appointment guid. Because of the
            // Reverse above, that is the last matching record in the order the data model returned
            // them.
            foreach (var item in new_appts) 
            {
                // Parse original appt
                var appt = JsonConvert.DeserializeObject<AppointmentData>(item.Value);
                // Parse payload containing cancellation reason and parse
                var cancel_data = new CancelledAppointmentData();
                // The reason value is raw JSON text. That is why the comparisons below include the
                // quote characters.
                CommonApp.CurrentCommonApp.getDataModel().JsonDataForTrackerByGuid(
                    "Appt-Cancel",
                    Guid.Parse(item.ReplacedByGuid),
                    (startDate, value, guid) =>
                    {
                        cancel_data.reason = value;
                        cancel_data.guid = appt.guid;
                    },
                    -1
                );

                if (cancel_data.reason == "\"appt_cancel_complete\"")
                {
                    // A completed cancellation is never drawn.
                    continue; // If appt is deleted, skip and move on
                } else if (cancel_data.reason == "\"appt_cancel_edited\"")
                {
                    // Each cancelled branch uses the same rule: the record must start in the
                    // future and no card for this appointment guid may exist yet. For example, a
                    // record starting in ten minutes is drawn once, and a second record for the
                    // same guid is skipped.
                    if (now < item.StartDate && !processed_cancels.Contains(cancel_data.guid)) //Only draw appts before this
                    {
                        processed_cancels.Add(cancel_data.guid);

                        _no_cancelled_appt.IsVisible = false;
                        appt.event_guid = item.Guid;
                        // Cancelled cards pass UpdateAppointments as their done callback instead
                        // of done_.
                        _cancelled_appt.Children.Add(new Notification(appt, Cancel, UpdateAppointments, cancel_data, cancel_reason("edited")));
                    }
                }
                else if (cancel_data.reason == "\"appt_cancel_master_cancel\"") 
                {
                    if (now < item.StartDate && !processed_cancels.Contains(cancel_data.guid))
                    {
                        processed_cancels.Add(cancel_data.guid);

                        _no_cancelled_appt.IsVisible = false;
                        appt.event_guid = item.Guid;
                        // A series-wide cancellation gets the "leader_master" label.
                        _cancelled_appt.Children.Add(new Notification(appt, Cancel, UpdateAppointments, cancel_data, cancel_reason("leader_master")));
                    }
                }
                else if (cancel_data.reason == null)
                {
                    // A null reason is shown as a cancellation by the leader.
                    if (now < item.StartDate && !processed_cancels.Contains(cancel_data.guid))
                    {
                        processed_cancels.Add(cancel_data.guid);
                        _no_cancelled_appt.IsVisible = false;
                        appt.event_guid = item.Guid;
                        _cancelled_appt.Children.Add(new Notification(appt, Cancel, UpdateAppointments, cancel_data, cancel_reason("leader")));

                    }
                }
                else
                {

                    // Any other text lands here. That includes a reason typed in Cancel and stored
                    // by a card, so it is labelled as cancelled by the user.
                    if (now < item.StartDate && !processed_cancels.Contains(cancel_data.guid))
                    {
                        processed_cancels.Add(cancel_data.guid);

                        _no_cancelled_appt.IsVisible = false;
                        appt.event_guid = item.Guid;
                        _cancelled_appt.Children.Add(new Notification(appt, Cancel, UpdateAppointments, cancel_data, cancel_reason("user")));
                    }
                }
            }
        }

        /// <summary>
        /// Builds a four-row grid with icons in a 50-unit column and text in the rest: description,
        /// date, leader and platform.
        /// </summary>
        static Grid DrawDetails(AppointmentData appt)
        {
            var root = new Grid();
            // Only the first row is auto-sized, so a word-wrapped description can make it taller.
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition());
            root.RowDefinitions.Add(new RowDefinition());
            root.RowDefinitions.Add(new RowDefinition());
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            
            root.RowSpacing = 2;
            root.Padding = 0;

            // Disabled icons are drawn at 25 units and enabled ones at 30. Only the service icon
            // uses the smaller size.
            static Image icon(string name, bool icon_enabled = true) => new Image { 
                Source = name, 
                VerticalOptions = LayoutOptions.Center, 
                HorizontalOptions = LayoutOptions.Start, 
                WidthRequest = icon_enabled ? 30 : 25,
                HeightRequest = icon_enabled ? 30 : 25,
                Margin = 0,
            };

            //Alert Icon
            root.Children.Add(icon("alert_icon_off"));
            //Clock Icon
            root.Children.Add(icon("appt_time_icon"), 0, 1);
            //Leader Icon
            root.Children.Add(icon("appt_leader_icon"), 0, 2);
            //Appt Service Icon
            root.Children.Add(icon("appt_service_icon", false), 0, 3);

            root.Children.Add(new Label
            {
                Text = string.Format("{0}", appt.description.Vernacular()),
                TextColor = Color.Black,
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = 0
            }, 1, 0);
            
            root.Children.Add(new Label
            {
                Text = string.Format(appt.current_date.ToLocaleDateString(true, SelviTro.WeekDayFormat.NONE, SelviTro.MonthFormat.LONG).Vernacular()),
                TextColor = Color.Black,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = 0
            }, 1, 1);

            root.Children.Add(new Label
            {
                Text = string.Format("{0}", appt.leader.Vernacular()),
                TextColor = Color.Black,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = 0
            }, 1, 2);
            
            // Platforms that pretty_platform does not know show an empty label.
            root.Children.Add(new Label
            {
                Text = string.Format(pretty_platform(appt.transport_args.platform).Vernacular()),
                TextColor = Color.Black,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = 0
            }, 1, 3);

            return root;
        }

        /// <summary>
        /// Shows the cancel form for appt and returns a task. The task completes with null if the
        /// user keeps the appointment, or with the typed reason if they confirm.
        /// </summary>
        Task<string> Cancel(AppointmentData appt) 
        {
            var tcs = new TaskCompletionSource<string>();
            // Declared before they are assigned so finished can unsubscribe them by reference.
            EventHandler keep_action = null;
            EventHandler cancel_action = null;
            _appt_layout.IsVisible = false;

            //Clears out contents of StackLayout prior to new entry being added to prevent layering.
            _appt_details.Children.Clear();
            // Cleared first, so repeated calls never stack old detail grids.
            _appt_details.Children.Add(DrawDetails(appt));
            _cancel_reason.Text = "";

            // Runs once per form use. It detaches both button handlers, so a later click cannot
            // complete the same task a second time.
            Action<string> finished = (s) => 
            {
                _cancel_keep.Clicked -= keep_action;
                _cancel_cancel.Clicked -= cancel_action;
                _cancel_layout.IsVisible = false;
                _appt_layout.IsVisible = true;
                // The sync and redraw are queued before SetResult and run later on the main
                // thread, separate from the card awaiting the task.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await CommonApp.CurrentCommonApp.getSynchroniser().SpecialPass(true);
                    UpdateAppointments();
                });
                tcs.SetResult(s);
            };
            keep_action = (s, e) => finished(null);
            // Confirm passes the current text, which the enabling rule below keeps non-blank.
            cancel_action = (s, e) => finished(_cancel_reason.Text);

            _cancel_keep.Clicked += keep_action;
            _cancel_cancel.Clicked += cancel_action;
            _cancel_layout.IsVisible = true;
            // Confirm stays disabled until the reason holds some non-whitespace text.
            _cancel_cancel.IsEnabled = false;

            _cancel_reason.TextChanged += (s, e) =>
            {
                _cancel_cancel.IsEnabled = !string.IsNullOrWhiteSpace(_cancel_reason.Text);
            };

            return tcs.Task;
        }

        /// <summary>
        /// One appointment card: a divider, the detail grid, a cancelled label, and a row of
        /// time-dependent buttons for active appointments.
        /// </summary>
        class Notification : StackLayout
        {
            /// <summary>
            /// A non-null cancel_data marks a cancelled card. Such a card shows cancelled_party and
            /// gets no buttons.
            /// </summary>
            public Notification(AppointmentData appt, Func<AppointmentData, Task<string>> cancel, Action done = null, CancelledAppointmentData cancel_data=null, string cancelled_party = "")
            {
                Padding = 0;

                var bar = new Activ8DividingBar();

                // end_time is the appointment time in local time, and every window below is
                // measured from it.
                var end_time = appt.current_date.ToLocalTime();

                // Starts hidden on active cards. The Cancel handler shows it after a successful
                // cancellation.
                var cancelled_lbl = new Label
                {
                    Text = cancelled_party.Vernacular(),
                    IsVisible = cancel_data != null
                };

                var layout = new StackLayout();
                // Button row split 1:2 between copy and join. Single controls span both columns.
                var root = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width =  new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width =  new GridLength(2, GridUnitType.Star) },
                    }
                };

                layout.Children.Add(bar);
                layout.Children.Add(DrawDetails(appt));
                layout.Children.Add(cancelled_lbl);

                var now = DateTime.Now;
                //Time restrictions are placed on when you are allowed to join/cancel an appointment.

                if (cancel_data == null)
                {
                    //Join button; only available up to 60 mins after current_date and 15 minutes before.
                    if (now > end_time.AddMinutes(-15) && now < end_time.AddMinutes(60))
                    {
                        // Join and copy appear while now lies strictly between 15 minutes before
                        // and 60 minutes after the appointment. For 10:00, that runs from 9:45 to
                        // 11:00.
                        var join_button = new BlueButton()
                        {
                            Text = "Join".Vernacular(),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        };
                        join_button.Clicked += (s, e) => 
                        {
                            try
                            {
                                // The catch covers a FormatException thrown while starting the
                                // launch. On that path done is not invoked.
                                CommonApp.CurrentCommonApp.AsyncReport(Launcher.OpenAsync(appt.transport_args.link));
                                done?.Invoke();
                            }
                            catch (FormatException)
                            {
                                Device.BeginInvokeOnMainThread(async () => 
                                {
                                    await CommonApp.CurrentCommonApp.DisplayAlert1("Error!", "There is an issue opening the url link. Try the 'copy url' button and manually paste it into your browser.", "OK");
                                });
                            }
                        };
                        var copy_button = new NeutralActionButton
                        {
                            Text = "Copy to 📋".Vernacular(),
                        };
                        copy_button.Clicked += async (s, e) =>
                        {
                            await Clipboard.SetTextAsync(appt.transport_args.link);
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await CommonApp.CurrentCommonApp.DisplayAlert1("Copied!", "The URL has been copied to your clipboard", "OK");
                            });
                        };
                        // Padding is zeroed on all platforms except iOS.
                        if (Device.RuntimePlatform != Device.iOS)
                        {
                            join_button.Padding = 0;
                            copy_button.Padding = 0;
                        }
                        root.Children.Add(copy_button, 0, 0);
                        root.Children.Add(join_button, 1, 0);
                    }

                    // From 30 to 15 minutes before the start, a notice replaces the buttons: for
                    // 10:00, between 9:30 and 9:45. Because the bounds are strict, the exact
                    // instant 9:45 shows neither the notice nor join.
                    if (now > end_time.AddMinutes(-30) && now < end_time.AddMinutes(-15))
                    {
                        var join_text_label = new Label
                        {
                            Text = ("Starting soon! You can join the appointment 15 minutes before it starts.").Vernacular(),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            FontSize = 18,
                            HorizontalTextAlignment = TextAlignment.Center
                        };
                        Grid.SetColumnSpan(join_text_label, 2);
                        root.Children.Add(join_text_label);
                    }

                    //Cancel button; only available up to 30 mins before start_date.
                    if (now < end_time.AddMinutes(-30))
                    {
                        // Cancel is offered only while now is earlier than 30 minutes before the
                        // start, for 10:00 before 9:30.
                        var cancel_button = new PinkButton()
                        {
                            Text = "Cancel".Vernacular(),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        };
                        cancel_button.Clicked += async (s, e) =>
                        {
                            // Waits until the user keeps or confirms in the form. A null or empty
                            // result means nothing is written.
                            var cancel_reason = await cancel(appt);
                            if (!string.IsNullOrEmpty(cancel_reason))
                            {
                                var now = DateTime.Now;
                                // Stores the reason as a new record under the "Appt-Cancel" key
                                // that UpdateAppointments reads, linked to this appointment's
                                // event_guid.
                                CommonApp.CurrentCommonApp.getDataModel().SetData("app", Guid.NewGuid(), now, now, appt.event_guid, new Dictionary<string, object>{
                                    ["Appt-Cancel"] = cancel_reason
                                },true);
                                cancelled_lbl.IsVisible = true;
                                // Removed so the same card cannot start a second cancellation.
                                root.Children.Remove(cancel_button);
                            }
                        };
                        if (Device.RuntimePlatform != Device.iOS)
                        {
                            cancel_button.Padding = 0;
                        }
                        Grid.SetColumnSpan(cancel_button, 2);
                        root.Children.Add(cancel_button);
                    }
                }

                layout.Children.Add(root);
                Children.Add(layout);
            }
        }

        /// <summary>
        /// Maps a cancel category to its display text. An unknown key gives an empty string.
        /// </summary>
        static string cancel_reason(string reason)
        {
            switch (reason)
            {
                case "user":
                    return "Cancelled by you.";
                case "leader":
                    return "Cancelled by the leader";
                case "leader_master":
                    return "Appointment series cancelled by leader";
                case "edited":
                    return "Leader edited or rescheduled.";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Flips help box visibility on each tap.
        /// </summary>
        void _appointment_help_onClickEvent(object sender, EventArgs e)
        {
            _appointment_help_box.IsVisible = !_appointment_help_box.IsVisible;
        }

        private void _link_OnClickEvent(object sender, EventArgs e)
        {
            // Reads appt_, which is set only when the page was built with a notification.
            CommonApp.CurrentCommonApp.AsyncReport(Launcher.OpenAsync(appt_.transport_args.link));
            done_();
        }

        /// <summary>
        /// Maps a platform code to a display name. Unknown codes give an empty string.
        /// </summary>
        static string pretty_platform(string platform)
        {
            switch (platform)
            {
                case "ZOOM":
                    return "Zoom";
                case "ATTEND":
                    return "Attend Anywhere";
                case "STARLEAF":
                    return "StarLeaf";
                case "GOOGLE":
                    return "Google Meet";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Holds the pinned, deep-linked appointment, or null when there is none.
        /// </summary>
        AppointmentData appt_;
        /// <summary>
        /// Runs after a join. It is also handed to the pinned and upcoming cards.
        /// </summary>
        Action done_;
    }
}
