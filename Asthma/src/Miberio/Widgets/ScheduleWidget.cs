/*
 * Builds a dashboard widget titled "Today's Tasks" that lists the actions scheduled for the
 * dashboard's target date and shows whether each has been done. UpdateInner reads the latest
 * Care-Plan schedule and each Syllabus-Schedule item, keeps the entries whose recurrence rule
 * falls on the target day, and sorts each into completed or incomplete by asking IsTaskCompleted
 * about data recorded that day. It returns a delegate that rebuilds the children as one of three
 * things: an empty-state card, a congratulation card, or one tappable card per incomplete task
 * that opens the matching measurement or record page. The Updater created in the constructor
 * drives UpdateInner, and a rerun is requested on construction, on DateChanged and when
 * DataUpdated sees a relevant data name. The height field is reset by UpdateInner, grown by the
 * delegate, and reported by OnMeasure after InvalidateWidget forces a layout.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Vernacular;
using Miberio;
using SelviTro;
using Newtonsoft.Json;
using NGraphics;
using Asthma;
using TextAlignment = Xamarin.Forms.TextAlignment;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
    /// <summary>
    /// The widget registers for data-update messages in its constructor, so CloseDown has to be
    /// called when it is removed or the subscription stays in place. Its size is not taken from its
    /// children: OnMeasure returns the height value that each rebuild accumulates.
    /// </summary>
    [WidgetDef]
    public class ScheduleWidget : StackLayout, IWidget, IDataSubscriber
    {
        /// <summary>
        /// Category, Title and Description are static, so they can be read without an instance;
        /// Title and Description are passed through Catalog.MarkString.
        /// </summary>
        public static string Category = WidgetCategory.QUICK_MEASURE;
        public static string Title = Catalog.MarkString("Scheduled Actions", null);
        public static string Description = Catalog.MarkString("Displays all your scheduled actions", null);

        /// <summary>
        /// Supplies TargetDate, the day whose tasks are listed; it is set once in the constructor
        /// and read on every update.
        /// </summary>
        protected WidgetServices Factory { get; private set; }
        /// <summary>
        /// Re-fetched from the current app at the start of each UpdateInner, and then read by
        /// IsTaskCompleted during that same pass.
        /// </summary>
        private DataModel dataModel;

        /// <summary>
        /// Height of the widget with only the title frame. It is also the amount added for the
        /// tap-to-schedule row when the user has edit permission.
        /// </summary>
        const int BASE_HEIGHT = 25;
        /// <summary>
        /// Shared by UpdateInner and the delegate it returns: UpdateInner resets it to BASE_HEIGHT
        /// and the delegate adds to it. OnMeasure reads it, so the delegate has to run after its
        /// own UpdateInner for the size to match the content.
        /// </summary>
        int height;
        /// <summary>
        /// Built with UpdateInner as its work function; each Run call asks it for a fresh update.
        /// </summary>
        Updater updater_;


        /// <summary>
        /// One task that applies to the target date. Despite its name, date holds the full
        /// recurrence string (the care-plan repeat or syllabus schedule), and the delegate parses
        /// the day and time from it. type holds the data type used to choose label, icon and tap
        /// action.
        /// </summary>
        private class GenericScheduleObject
        {
            public string date;
            public string type;

            /// <summary>
            /// For syllabus tasks, extra_text_1 holds the syllabus name shown in the label and
            /// extra_text_2 holds the syllabus id used for the lesson URL. Both default to the
            /// empty string for care-plan tasks.
            /// </summary>
            public string extra_text_1;
            public string extra_text_2;

            public GenericScheduleObject(string date_, string type_, string extra_text_1_ ="", string extra_text_2_ =""){
                date = date_;
                type = type_;
                extra_text_1 = extra_text_1_;
                extra_text_2 = extra_text_2_;
            }
        }
        /// <summary>
        /// Subscribes to data updates before the first Run, so a change that arrives during the
        /// first update still triggers another refresh.
        /// </summary>
        public ScheduleWidget(WidgetServices factory) 
        {
            Factory = factory;
            // UpdateInner is passed as the method the Updater calls to do the work; its returned
            // Action is what rebuilds the UI.
            updater_ = new Updater("Scheduled Actions Widget", 20, UpdateInner);
            MessageCenterUtils.DataUpdated(this);   
            updater_.Run();
        }

        /// <summary>
        /// Called with the names of changed data types. A null set is treated as "anything may have
        /// changed" and always refreshes. Otherwise a refresh happens only if some name is one of
        /// the types this widget schedules, or a type it checks for completion (Care-Plan-Reviewed,
        /// Syllabus-Lesson-Completed), or a schedule source (Care-Plan, Syllabus-Schedule). The
        /// sources and date range are ignored.
        /// </summary>
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            if(names==null || names.Contains("Care-Plan") ||names.Contains("Care-Plan-Reviewed") || names.Contains("Asthma-Quick-Survey") || names.Contains("Asthma-Over12-Survey") || names.Contains("Asthma-Under12-Survey") || names.Contains("Steps") || names.Contains("Distance") || names.Contains("Duration") || names.Contains("Systolic-Blood-Pressure") || names.Contains("Diastolic-Blood-Pressure") || names.Contains("Pulse") || names.Contains("Oxygen") || names.Contains("Bone") || names.Contains("Fat") || names.Contains("Weight") || names.Contains("Height") || names.Contains("Water") || names.Contains("Visc") || names.Contains("Muscle") || names.Contains("Pain-Score") || names.Contains("Appetite") || names.Contains("Breathing") || names.Contains("Cough") || names.Contains("Energy") || names.Contains("Wellness") || names.Contains("Blood-Glucose-mmol/L") || names.Contains("Blood-Ketone") || names.Contains("Peak-Flow") || names.Contains("Forced-Exhalation-Volume") || names.Contains("Temperature") || names.Contains("Room Temperature") || names.Contains("Syllabus-Schedule") || names.Contains("Syllabus-Lesson-Completed")) {
                updater_.Run();
            }
        }

        ~ScheduleWidget () 
        {
        }

        /// <summary>
        /// Pairs with the MessageCenterUtils.DataUpdated(this) call in the constructor; after this,
        /// DataUpdated is no longer delivered to this instance.
        /// </summary>
        public void CloseDown() 
        {
            MessageCenterUtils.Unsubscribe(this);
        }

        /// <summary>
        /// Fixed span of 4 for every instance, regardless of content.
        /// </summary>
        public int GetSpan() 
        {
            return 4;
        }

        /// <summary>
        /// The listed day comes from Factory.TargetDate, so a date change needs a full recompute of
        /// which schedules apply.
        /// </summary>
        public void DateChanged() 
        {
            updater_.Run();
        }

        /// <summary>
        /// Does the data work and returns the UI work as a delegate. The two halves share the local
        /// lists by closure and the height field. Three lists are kept: every schedule that applies
        /// to the target day, and that same set split into incomplete and completed. Each applying
        /// entry goes into the full list and into exactly one of the other two, so the delegate can
        /// tell "all done" by comparing counts.
        /// </summary>
        private Action UpdateInner() 
        {
            height = BASE_HEIGHT;
            dataModel = CommonApp.CurrentCommonApp.getDataModel();

            // The completion window is the whole target day, from midnight up to the next
            // midnight.
            DateTime start_date = Factory.TargetDate.Date;
            DateTime end_date = start_date.AddDays(1);

            // Schedules are read as of tomorrow relative to the real clock, not relative to the
            // target date. A plan saved at any time today is therefore picked up, even though
            // matching and completion use start_date.
            DateTime display_start_date = DateTime.Today.AddDays(1);

            DateTime target_date = start_date;
            DateTime weekstart = target_date;
            // The weekday of the target date; a weekly or monthly rule only applies if its
            // two-letter day code names this weekday.
            DayOfWeek whichday = weekstart.DayOfWeek;

            // The target date is compared with what DateHelper returns for its own year, month and
            // weekday. The two flags decide whether a monthly "first" or "last" rule applies
            // today.
            var first_day_of_month = DateHelper.FirstDayOfWeekInMonth(weekstart.Year, weekstart.Month, weekstart.DayOfWeek); 
            var last_day_of_month = DateHelper.LastDayOfWeekInMonth(weekstart.Year, weekstart.Month, weekstart.DayOfWeek);
            bool is_last_day_of_month = (weekstart.Date == last_day_of_month.Date) ? true:false;
            bool is_first_day_of_month = (weekstart.Date == first_day_of_month.Date) ? true:false;

            var list_of_schedules = new List<GenericScheduleObject>();
            var list_of_incomplete_schedules = new List<GenericScheduleObject>();
            var list_of_completed_schedules = new List<GenericScheduleObject>();


            // Only the most recent Care-Plan item is used; older plans are ignored. With no plan,
            // nothing is added from this source.
            JsonItem cps = dataModel.GetLatestJsonItemForType("Care-Plan", display_start_date);
            if(cps!=null){
                CarePlanPage.CarePlanObject plan = JsonConvert.DeserializeObject<CarePlanPage.CarePlanObject>(cps.Value);
                if (plan.schedule!=null){
                    // Each plan entry is matched against the target day by its repeat rule. An
                    // entry whose rule is none of DAILY, WEEKLY or MONTHLY gets type "" and is
                    // skipped.
                    foreach (CarePlanPage.CarePlanScheduleObject cp in plan.schedule){
                        // The type is found in the full repeat string; the day codes are read from
                        // the part after "RRULE:FREQ=".
                        string r_type = GetRRuleType(cp.repeat);
                        string r_raw = GetRRuleRawStr(cp.repeat);

                        // Daily entries apply on every day. Completion is checked for the entry's
                        // data type within the target day.
                        if(r_type =="DAILY"){
                            list_of_schedules.Add(new GenericScheduleObject(cp.repeat, cp.data_type));
                            if(!IsTaskCompleted(start_date, end_date, cp.data_type)){
                                list_of_incomplete_schedules.Add(new GenericScheduleObject(cp.repeat, cp.data_type));
                            }else{
                                list_of_completed_schedules.Add(new GenericScheduleObject(cp.repeat, cp.data_type));
                            }
                        }

                        if(r_type =="WEEKLY"){
                            // Takes the two characters after the first "=" in the rule. For
                            // example "WEEKLY;BYDAY=TU" yields "TU", which then matches only when
                            // the target date is a Tuesday.
                            String firstb = r_raw.Substring( r_raw.IndexOf("=") + 1,2);
                            if(IsRRuleWeekdayMatch(whichday,firstb)){
                                list_of_schedules.Add(new GenericScheduleObject(cp.repeat, cp.data_type));
                                if(!IsTaskCompleted(start_date, end_date, cp.data_type)){
                                    list_of_incomplete_schedules.Add(new GenericScheduleObject(cp.repeat, cp.data_type));
                                }else{
                                    list_of_completed_schedules.Add(new GenericScheduleObject(cp.repeat, cp.data_type));
                                }
                            }
                        }

                        if(r_type =="MONTHLY"){
                            string secondb;
                            string which_part;
                            // Any "-" in the rule text makes this a "last weekday of the month"
                            // rule, and otherwise a "first" one. No other position in the month is
                            // represented.
                            if(r_raw.IndexOf("-")!=-1){
                                which_part = "last"; 
                                secondb = which_part;
                            }else{
                                which_part = "first";  
                                secondb = which_part;
                            }
                            secondb = which_part;                
                            // Skips two characters after the first "=" and takes the next two as
                            // the day code. For example "MONTHLY;BYDAY=-1TU" yields "TU".
                            string thirdb = r_raw.Substring( r_raw.IndexOf("=") + 3,2);

                            if(IsRRuleWeekdayMatch(whichday,thirdb)){
                                // Both the weekday and the first/last position must agree. A
                                // last-Tuesday rule applies only when the target date is a Tuesday
                                // and equals the date DateHelper gives as the month's last
                                // Tuesday.
                                if(which_part=="last"&& is_last_day_of_month || which_part=="first"&& is_first_day_of_month){
                                    list_of_schedules.Add(new GenericScheduleObject(cp.repeat, cp.data_type));
                                    if(!IsTaskCompleted(start_date, end_date, cp.data_type)){
                                        list_of_incomplete_schedules.Add(new GenericScheduleObject(cp.repeat, cp.data_type));
                                    }else{
                                        list_of_completed_schedules.Add(new GenericScheduleObject(cp.repeat, cp.data_type));
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // Every syllabus schedule returned as of tomorrow is considered, not only the latest.
            // Each becomes its own task, keyed by syllabus id.
            var syllab = dataModel.GetAllJsonItemsForType("Syllabus-Schedule", display_start_date);
            if(syllab!=null){
                foreach(JsonItem i in syllab){
                    var sy = JsonConvert.DeserializeObject<SyllabusScheduleObject>(i.Value);
                    // An item whose JSON deserializes to null is skipped.
                    if(sy!=null){
                        string r_type = GetRRuleType(sy.schedule);
                        string r_raw = GetRRuleRawStr(sy.schedule);
                        if(r_type =="DAILY"){
                            // Syllabus tasks all use the type "Syllabus-Lesson-Completed". The
                            // syllabus name and id ride along in the extra fields, and the id is
                            // passed to IsTaskCompleted so only lessons of this syllabus count.
                            list_of_schedules.Add(new GenericScheduleObject(sy.schedule, "Syllabus-Lesson-Completed", sy.syllabus_name, sy.syllabus_id));
                            if(!IsTaskCompleted(start_date, end_date, "Syllabus-Lesson-Completed", sy.syllabus_id)){
                                list_of_incomplete_schedules.Add(new GenericScheduleObject(sy.schedule, "Syllabus-Lesson-Completed", sy.syllabus_name, sy.syllabus_id));
                            }else{
                                list_of_completed_schedules.Add(new GenericScheduleObject(sy.schedule, "Syllabus-Lesson-Completed", sy.syllabus_name, sy.syllabus_id));
                            }
                        }

                        if(r_type =="WEEKLY"){
                            String firstb = r_raw.Substring( r_raw.IndexOf("=") + 1,2);
                            if(IsRRuleWeekdayMatch(whichday,firstb)){
                                list_of_schedules.Add(new GenericScheduleObject(sy.schedule, "Syllabus-Lesson-Completed", sy.syllabus_name, sy.syllabus_id));
                                if(!IsTaskCompleted(start_date, end_date, "Syllabus-Lesson-Completed", sy.syllabus_id)){
                                    list_of_incomplete_schedules.Add(new GenericScheduleObject(sy.schedule, "Syllabus-Lesson-Completed", sy.syllabus_name, sy.syllabus_id));
                                }else{
                                    list_of_completed_schedules.Add(new GenericScheduleObject(sy.schedule, "Syllabus-Lesson-Completed", sy.syllabus_name, sy.syllabus_id));
                                }
                            }
                        }

                        // Same first/last and day-code parsing as the care-plan monthly case
                        // above, applied to the syllabus schedule string.
                        if(r_type =="MONTHLY"){
                            string secondb;
                            string which_part;
                            if(r_raw.IndexOf("-")!=-1){
                                which_part = "last"; 
                                secondb = which_part;
                            }else{
                                which_part = "first";  
                                secondb = which_part;
                            }
                            secondb = which_part;                
                            string thirdb = r_raw.Substring( r_raw.IndexOf("=") + 3,2);

                            if(IsRRuleWeekdayMatch(whichday,thirdb)){
                                if(which_part=="last"&& is_last_day_of_month || which_part=="first"&& is_first_day_of_month){
                                    list_of_schedules.Add(new GenericScheduleObject(sy.schedule, "Syllabus-Lesson-Completed", sy.syllabus_name, sy.syllabus_id));
                                    if(!IsTaskCompleted(start_date, end_date, "Syllabus-Lesson-Completed", sy.syllabus_id)){
                                        list_of_incomplete_schedules.Add(new GenericScheduleObject(sy.schedule, "Syllabus-Lesson-Completed", sy.syllabus_name, sy.syllabus_id));
                                    }else{
                                        list_of_completed_schedules.Add(new GenericScheduleObject(sy.schedule, "Syllabus-Lesson-Completed", sy.syllabus_name, sy.syllabus_id));
                                    }
                                }
                            }
                        }
                    }
                } 
            }


            // Everything below touches Children and layout properties, so it is kept apart from
            // the data work above and handed back for the caller to run.
            return delegate {
                // The whole content is rebuilt on each update; clearing first keeps successive
                // runs from stacking cards.
                Children.Clear();

                BackgroundColor = Theme.GetTheme().DashboardBGColor;
                VerticalOptions = LayoutOptions.FillAndExpand;
                StackLayout container = new StackLayout() {
                    BackgroundColor = Theme.GetTheme().DashboardBGColor,
                    Padding = new Thickness(5,0,5,5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // The title frame is added in all three layouts, which is why height starts from
                // BASE_HEIGHT.
                var titleContainer = new Frame()
                {
                    HasShadow = false,
                    BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor,
                    BackgroundColor = Theme.GetTheme().PageLabelBGColor,
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(2),
                    CornerRadius = 6f,
                    Content = new Label() { 
                        Text = "Today's Tasks",
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        TextColor = Theme.GetTheme().PageTextColor
                    }
                };
                Children.Add(titleContainer);

                // Empty state: no schedule applies to the target day. The height becomes 25 + 70 +
                // 25 = 120 with edit permission, or 25 + 70 + 20 = 115 without it.
                if(list_of_schedules.Count == 0) {
                    height += 70;

                    container.BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor;
                    var stacky = new Activ8ClickableStackLayout {
                        BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Vertical
                    };
                    stacky.Children.Add(new Activ8ChildLabel() {
                        Text="No scheduled actions",
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Theme.GetTheme().DashboardWidgetTrackerNameColor.ToForms(),
                        FontSize=18,
                    });

                    var tapToScheduleStack = new StackLayout() { 
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.End,
                        Margin = new Thickness(0,0,5,5)
                    };

                    var ts_down =  new Image() {
                        Source ="tap",
                        HeightRequest=24,
                        Opacity=0.6,
                    };
                    var ssa = new Activ8ChildLabel() {
                        Text="schedule an action",
                        TextColor=Theme.GetTheme().HintTextColor,
                        HorizontalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment =  TextAlignment.Start,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontSize=12
                    };
                    // Only users with edit-medication permission get the tap icon and a tap action
                    // that opens the care-plan scheduling page. Other users see a hint text and
                    // the card does nothing on tap.
                    if (CommonApp.CurrentCommonApp.HasEditMedicationPermission()) {
                        tapToScheduleStack.Children.Add(ssa);
                        tapToScheduleStack.Children.Add(ts_down);
                        stacky.Children.Add(tapToScheduleStack);
                        stacky.OnClickEvent += (sender,e) => {
                            CommonApp.CurrentCommonApp.PushDirect(new CarePlanSchedule( new CarePlanPage() ), Direction.Left);
                        };
                        height += BASE_HEIGHT;
                    } else {
                        ssa.Text="ask your carer to set it up";
                        tapToScheduleStack.Children.Add(ssa);
                        stacky.Children.Add(tapToScheduleStack);
                        height += 20;
                    }

                    var inner_outline = new Frame()
                    {
                        HasShadow = false,
                        BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor,
                        BackgroundColor = Theme.GetTheme().PageLabelBGColor,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(2),
                        Margin = new Thickness(4,0),
                        CornerRadius = 6f,
                        Content = stacky
                    };
                    Children.Add(inner_outline);
                    InvalidateWidget();
                    // Returns early so the per-task list and the container below are not built.
                    return;
                }

                // Reached only when at least one schedule applies. Equal counts mean none landed
                // in the incomplete list, so a congratulation card is shown instead of task cards.
                // The height is 25 + 105 = 130 whether or not the user has permission.
                if(list_of_schedules.Count == list_of_completed_schedules.Count){
                    height += 105;

                    container.BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor;
                    var stacky2 = new Activ8ClickableStackLayout {
                        BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Vertical
                    };
                    var cng = new Activ8ChildLabel() {
                        Text="Well done, you have completed all your scheduled actions",
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Theme.GetTheme().DashboardWidgetTrackerNameColor.ToForms(),
                        FontSize=16,
                        Margin = new Thickness(5)
                    };

                    var tapToScheduleStack2 = new StackLayout() { 
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.End,
                        Margin = new Thickness(0,10,5,5)
                    };
                    var ts_down2 =  new Image() {
                            Source ="tap",
                            HeightRequest=24,
                            Opacity=0.6,
                        };
                    var ssa2 = new Activ8ChildLabel() {
                        Text="schedule more actions",
                        TextColor=Theme.GetTheme().HintTextColor,
                        HorizontalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment =  TextAlignment.Start,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontSize=12
                    };
                    // With permission the label, icon and a tap action to the scheduling page are
                    // added. Without it only the reworded hint label is added and no tap action is
                    // attached.
                    if (CommonApp.CurrentCommonApp.HasEditMedicationPermission()) {
                        tapToScheduleStack2.Children.Add(ssa2);
                        tapToScheduleStack2.Children.Add(ts_down2);
                        stacky2.OnClickEvent += (sender,e) => {
                            CommonApp.CurrentCommonApp.PushDirect(new CarePlanSchedule( new CarePlanPage() ), Direction.Left);
                        }; 
                    }else{
                        ssa2.Text="ask your carer to schedule more actions";
                        tapToScheduleStack2.Children.Add(ssa2);
                    }
                    stacky2.Children.Add(cng);
                    stacky2.Children.Add(tapToScheduleStack2);

                    var inner_outline2 = new Frame()
                    {
                        HasShadow = false,
                        BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor,
                        BackgroundColor = Theme.GetTheme().PageLabelBGColor,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(2),
                        CornerRadius = 6f,
                        Content = stacky2
                    };
                    Children.Add(inner_outline2);
                    InvalidateWidget();
                    return;
                }
                // One card per incomplete task; completed tasks are not shown in this layout. The
                // order follows the order of insertion: care-plan entries first, then syllabus
                // schedules.
                foreach(var item in list_of_incomplete_schedules){
                    // Re-derives the rule text from the stored recurrence string to build the
                    // human-readable day label.
                    string ct = GetRRuleRawStr(item.date);

                    string sched_day ="";
                    string sched_time = "";

                    if(GetRRuleType(ct)=="WEEKLY"){
                        // Same two-character day code as in the matching step. For example
                        // "WEEKLY;BYDAY=FR" gives "Every Friday". An unknown code leaves sched_day
                        // empty.
                        string fb = ct.Substring( ct.IndexOf("=") + 1,2);
                        switch(fb){
                            case "MO": sched_day = "Every Monday"; break;
                            case "TU": sched_day = "Every Tuesday"; break;
                            case "WE": sched_day = "Every Wednesday"; break;
                            case "TH": sched_day = "Every Thursday"; break;
                            case "FR": sched_day = "Every Friday"; break;
                            case "SA": sched_day = "Every Saturday"; break;
                            case "SU": sched_day = "Every Sunday"; break;
                        }
                    }

                    if(GetRRuleType(ct)=="DAILY"){
                        sched_day = "Daily";
                    }

                    if(GetRRuleType(ct)=="MONTHLY"){
                        string secondb;
                        string which_part;
                        // Mirrors the monthly parsing above, but with capitalised words for
                        // display. For example "MONTHLY;BYDAY=-1SU" gives "Last Sun of the month".
                        if(ct.IndexOf("-")!=-1){
                            which_part = "Last"; 
                            secondb = which_part;
                        }else{
                            which_part = "First";  
                            secondb = which_part;
                        }
                        secondb = which_part;                
                        string thirdb = ct.Substring( ct.IndexOf("=") + 3,2);

                        switch(thirdb){
                            case "MO": sched_day = which_part + " Mon of the month"; break;
                            case "TU": sched_day = which_part + " Tue of the month"; break;
                            case "WE": sched_day = which_part + " Wed of the month"; break;
                            case "TH": sched_day = which_part + " Thu of the month"; break;
                            case "FR": sched_day = which_part + " Fri of the month"; break;
                            case "SA": sched_day = which_part + " Sat of the month"; break;
                            case "SU": sched_day = which_part + " Sun of the month"; break;
                        }
                    }

                    // The time is taken as four characters starting at index 36 of the full
                    // recurrence string, and only when that string is longer than 40 characters.
                    // Nice_time reads them as two hour digits followed by two minute digits.
                    // Shorter strings leave the time empty.
                    if(item.date.Length>40){
                        sched_time = item.date.Substring(36, 4);
                    }

                    string displayname = "";
                    string icon_source = "";
                    EventHandler handler = null;
                    // Maps the data type to the card's label, icon and tap action. A shared
                    // measurement page is used for related types, such as the blood-pressure pair
                    // or the six body-analyser readings.
                    switch (item.type) {
                        // Height sets no handler, so handler stays null for this card.
                        case "Height":
                            displayname = "Measure your Height";
                            icon_source = "menu_manual";
                            break;
                        case "Steps":
                            displayname = "Sync your BuddyBand2";
                            icon_source = "device_icon_bb2";
                            // Tapping opens BuddyBand2 pairing when no band status is available,
                            // and the band settings otherwise. If the app has no band object, the
                            // tap does nothing.
                            handler = (object sender, EventArgs e) => {
                                var bb2 = CommonApp.CurrentCommonApp.getBuddyBand2();
                                if(bb2 != null) {
                                    BuddyBand2Status batt = bb2.GetStatus();
                                    if (bb2 != null) {
                                        if (batt == null) {
                                            CommonApp.CurrentCommonApp.PushDirectIfNot<BuddyBand2PairingView>(() => {
                                                return new BuddyBand2PairingView(CommonApp.CurrentCommonApp.PopDirect);
                                            });
                                        } else {
                                            CommonApp.CurrentCommonApp.PushDirectIfNot<BuddyBand2SettingsView>(() => {
                                                return new BuddyBand2SettingsView(CommonApp.CurrentCommonApp.PopDirect);
                                            });
                                        }
                                    }
                                }
                            };

                            break;
                        case "Systolic-Blood-Pressure":
                        case "Diastolic-Blood-Pressure":
                            displayname = "Measure your Blood Pressure";
                            icon_source = "device_icon_bloodpressure2_blue";
                            handler = (object sender, EventArgs e) => {
                                // The page is created on each tap and its completion callback is
                                // MeasureComplete. The factory given to PushDirectIfNot just
                                // returns that page.
                                var page = BloodPressurePage.Measure((trackers, source) => MeasureComplete(trackers, source));
                                CommonApp.CurrentCommonApp.PushDirectIfNot<BloodPressurePage>(() =>
                                                                                             {
                                    return page;
                                });
                            };
                            break;
                        case "Pulse":
                            displayname = "Measure your Pulse";
                            icon_source = "device_icon_pulseox2";
                            handler = (object sender, EventArgs e) => {
                                var page = PulseOxPage.Measure((trackers, source) => MeasureComplete(trackers, source));
                                CommonApp.CurrentCommonApp.PushDirectIfNot<PulseOxPage>(() =>
                                                                                        {
                                    return page;
                                });
                            };
                            break;
                        case "Oxygen":
                            displayname = "Measure your Blood Oxygen";
                            icon_source = "device_icon_pulseox2";
                            handler = (object sender, EventArgs e) => {
                                var page = PulseOxPage.Measure((trackers, source) => MeasureComplete(trackers, source));
                                CommonApp.CurrentCommonApp.PushDirectIfNot<PulseOxPage>(() =>
                                                                                        {
                                    return page;
                                });
                            };
                            break;
                        case "Bone":
                        case "Fat":
                        case "Weight":
                        case "Water":
                        case "Visc":
                        case "Muscle":
                            displayname = "Take a Body Analyser Reading";
                            icon_source = "device_icon_body_analyser";
                            handler = (object sender, EventArgs e) => {
                                var page = CompositionPage.Measure((trackers, source) => MeasureComplete(trackers, source));
                                CommonApp.CurrentCommonApp.PushDirectIfNot<CompositionPage>(() =>
                                                                                            {
                                    return page;
                                });
                            };
                            break;
                        case "Pain-Score":
                            displayname = "Record Pain Score";
                            icon_source = "menu_manual";
                            handler = (object sender, EventArgs e) => {
                                // All six wellness-style scores open the same WellnessPage with a
                                // left slide; the score that was scheduled is shown only in the
                                // card label.
                                CommonApp.CurrentCommonApp.PushDirect(new WellnessPage(), Direction.Left);
                            };
                            break;
                        case "Appetite":
                            displayname = "Record Appetite Score";
                            icon_source = "menu_manual";
                            handler = (object sender, EventArgs e) => {
                                CommonApp.CurrentCommonApp.PushDirect(new WellnessPage(), Direction.Left);
                            };
                            break;
                        case "Breathing":
                            displayname = "Record Breathing Score";
                            icon_source = "menu_manual";
                            handler = (object sender, EventArgs e) => {
                                CommonApp.CurrentCommonApp.PushDirect(new WellnessPage(), Direction.Left);
                            };
                            break;
                        case "Cough":
                            displayname = " Record Cough Score";
                            icon_source = "menu_manual";
                            handler = (object sender, EventArgs e) => {
                                CommonApp.CurrentCommonApp.PushDirect(new WellnessPage(), Direction.Left);
                            };
                            break;
                        case "Energy":
                            displayname = "Record Energy level";
                            icon_source = "menu_manual";
                            handler = (object sender, EventArgs e) => {
                                CommonApp.CurrentCommonApp.PushDirect(new WellnessPage(), Direction.Left);
                            };
                            break;
                        case "Wellness":
                            displayname = "Record Wellness Score";
                            icon_source = "menu_manual";
                            handler = (object sender, EventArgs e) => {
                                CommonApp.CurrentCommonApp.PushDirect(new WellnessPage(), Direction.Left);
                            };
                            break;
                        case "Blood-Glucose-mmol/L":
                            displayname = "Record your Blood Glucose";
                            icon_source = "menu_manual";
                            handler = (object sender, EventArgs e) => {
                                CommonApp.CurrentCommonApp.PushDirect(new GlucosePage(), Direction.Left);
                            };
                            break;
                        case "Blood-Ketone":
                            displayname = "Record your Blood Ketone";
                            icon_source = "menu_manual";
                            handler = (object sender, EventArgs e) => {
                                CommonApp.CurrentCommonApp.PushDirect(new GlucosePage(), Direction.Left);
                            };
                            break;
                        case "Peak-Flow":
                            displayname = "Measure your Peak Flow";
                            icon_source = "device_icon_peakflow";
                            handler = (object sender, EventArgs e) => {
                                var page = PeakFlowPage.Measure((trackers, source) => MeasureComplete(trackers, source));
                                CommonApp.CurrentCommonApp.PushDirectIfNot<PeakFlowPage>(() =>
                                {
                                    return page;
                                });
                            };
                            break;
                        case "Forced-Exhalation-Volume":
                            displayname = "Measure your FEV₁";
                            icon_source = "device_icon_peakflow";
                            handler = (object sender, EventArgs e) => {
                                var page = PeakFlowPage.Measure((trackers, source) => MeasureComplete(trackers, source));
                                CommonApp.CurrentCommonApp.PushDirectIfNot<PeakFlowPage>(() =>
                                {
                                    return page;
                                });
                            };
                            break;
                        case "Temperature":
                            displayname = "Measure Body Temperature";
                            icon_source = "device_icon_thermometer";
                            handler = (object sender, EventArgs e) => {
                                var page = TemperaturePage.Measure((trackers, source) => MeasureComplete(trackers, source));
                                CommonApp.CurrentCommonApp.PushDirectIfNot<TemperaturePage>(() =>
                                {
                                    return page;
                                });
                            };
                            break;
                        case "Room Temperature":
                            displayname = "Measure Room Temperature";
                            icon_source = "device_icon_thermometer";
                            handler = (object sender, EventArgs e) => {
                                var page = TemperaturePage.Measure((trackers, source) => MeasureComplete(trackers, source));
                                CommonApp.CurrentCommonApp.PushDirectIfNot<TemperaturePage>(() =>
                                {
                                    return page;
                                });
                            };
                            break;
                        // The task's completion is checked against Care-Plan-Reviewed, not
                        // Care-Plan. Saving a new plan alone does not mark this task done.
                        case "Care-Plan":
                            displayname = "Review your Care Plan";
                            icon_source = "menu_careplan";
                            handler = (object sender, EventArgs e) => {
                                var page = new CarePlanPage();
                                CommonApp.CurrentCommonApp.PushDirectIfNot<CarePlanPage>(() =>
                                {
                                    return page;
                                });
                            };
                            break;
                        case "Asthma-Quick-Survey":
                            displayname = "Complete Daily Asthma Diary";
                            icon_source = "scale_9_tick";
                            handler = (object sender, EventArgs e) => {
                                var page = new QuickSurvey2Page();
                                CommonApp.CurrentCommonApp.PushDirectIfNot<QuickSurvey2Page>(() =>
                                {
                                    return page;
                                });
                            };
                            break;
                        case "Asthma-Over12-Survey":
                            displayname = "Take Asthma Control Survey";
                            icon_source = "scale_9_tick";
                            handler = (object sender, EventArgs e) => {
                                var page = new Plus12SurveyPage();
                                CommonApp.CurrentCommonApp.PushDirectIfNot<Plus12SurveyPage>(() =>
                                {
                                    return page;
                                });
                            };
                            break;
                        case "Asthma-Under12-Survey":
                            displayname = "Take Asthma Control Survey";
                            icon_source = "scale_9_tick";
                            handler = (object sender, EventArgs e) => {
                                var page = new U12SurveyPage();
                                CommonApp.CurrentCommonApp.PushDirectIfNot<U12SurveyPage>(() =>
                                {
                                    return page;
                                });
                            };

                            break;
                        case "Syllabus-Lesson-Completed":
                            // The syllabus name fills the label and the syllabus id fills the
                            // lesson URL path. For example, id 7 gives "edu/#/lessons/7".
                            displayname = string.Format ("{0} Lesson" , item.extra_text_1);
                            icon_source = "menu_learn";

                            // Declared inside this case, so each card's handler captures its own
                            // URL rather than the last one in the loop.
                            string url = string.Format("edu/#/lessons/{0}", item.extra_text_2);

                            handler = (object sender, EventArgs e) => {
                                var page = WebFactory.MakeWebPage(url , Catalog.GetString("Learn"),"asthma/learn/");

                                CommonApp.CurrentCommonApp.PushDirect (page, Direction.Left);                               
                            };
                         
                            break;
                        // Any type not listed above is shown by its raw type name with a generic
                        // icon, and the tap handler does nothing.
                        default:
                            displayname = item.type;
                            icon_source = "scale_9_tick";
                            handler = (object sender, EventArgs e) => {
                                
                            };
                            break;
                    }

                    // Each card has a top part (icon and task name) and a bottom part (alarm icon
                    // and schedule text), and the whole card is clickable.
                    var std_display = new Activ8ClickableStackLayout {
                        BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
                        Padding = new Thickness(5),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                    var display_top = new StackLayout() { Orientation = StackOrientation.Vertical };
                    var ic1=new Image() { Source = icon_source, HeightRequest = 30, HorizontalOptions = LayoutOptions.Center };

  
                    var text2 = new Activ8ChildLabel() {
                        Text = displayname,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Theme.GetTheme().DashboardWidgetTrackerNameColor.ToForms(),
                        FontSize=18
                    };
                    display_top.Children.Add(ic1);
                    display_top.Children.Add(text2);
                    std_display.Children.Add(display_top);



                    var display_context = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions=LayoutOptions.CenterAndExpand };
                    var ic2=new Image() { Source = "bb2_alarms", HeightRequest = 20, HorizontalOptions = LayoutOptions.Center };
                    // Combines the day label and the formatted time. For example "Every Monday"
                    // with "0830" gives "Every Monday at 8:30 AM". When no time was found,
                    // Nice_time returns "" and the label ends in "at ".
                    var timelabel = string.Format ("{0} at {1}" , sched_day , Nice_time(sched_time));
                    var text1 = new Activ8ChildLabel() {
                        Text = timelabel,
                        TextColor = Theme.GetTheme().DashboardWidgetTrackerNameColor.ToForms(),
                        HorizontalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment =  TextAlignment.Start,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontSize=14,
                        LineBreakMode = LineBreakMode.NoWrap
                    };
                    display_context.Children.Add(ic2);
                    display_context.Children.Add(text1);


                    // The handler chosen in the switch is attached here, once per card.
                    std_display.OnClickEvent += handler;

                    std_display.Children.Add(display_context);

 
                    var outer_outline = new Frame()
                    {
                        HasShadow = false,
                        BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor,
                        BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
                        VerticalOptions = LayoutOptions.Start,
                        Padding = new Thickness(2),
                        CornerRadius = 6f,
                        Content = std_display
                    };
                    container.Children.Add(outer_outline);
                    // Each task card adds a fixed 76. Three incomplete tasks give 25 + 3 × 76 =
                    // 253.
                    height += 76;
                }
                // The container holding the task cards is attached only in this layout; the two
                // earlier layouts return before reaching this line.
                Children.Add(container);
                InvalidateWidget();
            };
        }


        /// <summary>
        /// Returns everything after the first "RRULE:FREQ=", so the frequency word comes first. For
        /// example "...RRULE:FREQ=WEEKLY;BYDAY=MO" gives "WEEKLY;BYDAY=MO". Returns "" when the
        /// marker is absent, and then GetRRuleType on that result also gives "".
        /// </summary>
        private string GetRRuleRawStr(string r) {
            string target_string = "RRULE:FREQ=";
            int rrule_start = r.IndexOf(target_string);
            if (rrule_start != -1){
                return r.Substring(rrule_start + target_string.Length);
            }else{
                return "";
            }
        } 

        /// <summary>
        /// Plain substring search anywhere in the given text, checked in the order WEEKLY, DAILY,
        /// MONTHLY. Returns "" when none is found, and callers then skip the entry.
        /// </summary>
        private string GetRRuleType(string r) {
            if (r.IndexOf("WEEKLY")!=-1){
                return "WEEKLY";
            }
            if (r.IndexOf("DAILY")!=-1){
                return "DAILY";
            }
            if (r.IndexOf("MONTHLY")!=-1){
                return "MONTHLY";
            }
            return "";

        }

        /// <summary>
        /// Pairs a .NET DayOfWeek with its two-letter rule code. Any other code, including an empty
        /// or lower-case one, gives false.
        /// </summary>
        private bool IsRRuleWeekdayMatch(DayOfWeek d, string r) {
            if (d == DayOfWeek.Monday && r=="MO") {
                return true;
            }
            if (d == DayOfWeek.Tuesday && r=="TU") {
                return true;
            }
            if (d == DayOfWeek.Wednesday && r=="WE") {
                return true;
            }
            if (d == DayOfWeek.Thursday && r=="TH") {
                return true;
            }
            if (d == DayOfWeek.Friday && r=="FR") {
                return true;
            }
            if (d == DayOfWeek.Saturday && r=="SA") {
                return true;
            }
            if (d == DayOfWeek.Sunday && r=="SU") {
                return true;
            }
            return false;

        }





        /// <summary>
        /// Decides completion from data recorded within the window; for numeric and survey types it
        /// compares calendar dates against t_start. extra is used only for syllabus lessons, where
        /// it must equal the syllabus id as a string. Types not listed, such as Height, fall to the
        /// default and are never counted as completed.
        /// </summary>
        private bool IsTaskCompleted(DateTime t_start, DateTime t_end, String dt, String extra="") {

            switch (dt) {
                case "Steps":
                case "Distance":
                case "Duration":
                    // Activity types count as done when their summed value over the window is
                    // above zero. A day with 0 steps stays incomplete.
                    if(dataModel.SmartSummedNumericDataForTracker(dt, t_start, t_end)>0){
                        return true;
                    }
                    return false;
                case "Systolic-Blood-Pressure":
                case "Diastolic-Blood-Pressure":
                case "Pulse":
                case "Oxygen":
                case "Bone":
                case "Fat":
                case "Weight":
                case "Water":
                case "Visc":
                case "Muscle":
                case "Pain-Score":
                case "Appetite":
                case "Breathing":
                case "Cough":
                case "Energy":
                case "Wellness":
                case "Blood-Glucose-mmol/L":
                case "Blood-Ketone":
                case "Peak-Flow":
                case "Forced-Exhalation-Volume":
                case "Temperature":
                case "Room Temperature":
                    // Only the latest item returned for t_end is checked. The task counts as done
                    // when that item's start falls on the same calendar date as t_start; a reading
                    // from the previous day does not count.
                    var lnum = dataModel.GetLatestNumericItemForType(dt, t_end);
                    if(lnum!=null){
                        if(t_start.Date == lnum.StartDate.Date)
                            return true;
                    }
                    return false;
                case "Asthma-Over12-Survey":
                case "Asthma-Under12-Survey":
                    var survey = dataModel.GetLatestJsonItemForType(dt, t_end);
                    if(survey!=null){
                        if(t_start.Date == survey.StartDate.Date)
                            return true;
                    }
                    return false;
                case "Asthma-Quick-Survey":
                    var quick = dataModel.GetLatestJsonItemForType("Asthma-Quick-Survey", t_end);
                    if(quick!=null){
                        if(t_start.Date == quick.StartDate.Date)
                            return true;
                    }
                    return false;
                case "Care-Plan":
                    // A care-plan task is done when a Care-Plan-Reviewed item starts on the target
                    // day.
                    var rplan = dataModel.GetLatestJsonItemForType("Care-Plan-Reviewed", t_end);
                    if(rplan!=null){
                        if(t_start.Date == rplan.StartDate.Date)
                            return true;
                    }
                    return false;
                case "Syllabus-Lesson-Completed":
                    var ss = new List<object>();
                    // The callback receives each item's start date, JSON value and guid within the
                    // window. Only lessons whose deserialized syllabus_id, turned into a string,
                    // equals extra are collected.
                    dataModel.JsonDataForTracker("Syllabus-Lesson-Completed", t_start, t_end, (d, v, g) => {
                        var sc = JsonConvert.DeserializeObject<SyllabusCompletedObject>(v);
                        if(sc.syllabus_id.ToString()==extra){
                            ss.Add(new JsonItem{StartDate=d, Value=v, Guid=g});
                        }
                    });
                    // The collected items are re-checked by calendar date, so only a lesson
                    // completed on the target date itself counts.
                    foreach (JsonItem r in ss) {
                        if(r.StartDate.Date == t_start.Date){
                            return true;
                        }
                    }
                    return false;
                default:
                    return false;
            }
        }





        /// <summary>
        /// Completion callback for the measurement pages opened from task cards. It ignores the
        /// trackers and source and pops one page to return to the dashboard.
        /// </summary>
        private void MeasureComplete(IList<string> trackers, string source) {
            CommonApp.CurrentCommonApp.Pop();
        }

        /// <summary>
        /// Forces a new layout pass so OnMeasure is asked again and picks up the height set by the
        /// latest rebuild.
        /// </summary>
        public void InvalidateWidget() 
        {
            ForceLayout();
        }

        /// <summary>
        /// Ignores both constraints and reports a fixed width of 60 with the accumulated height.
        /// </summary>
        protected override SizeRequest OnMeasure (double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(60, height));
        }
        /// <summary>
        /// Turns four HHMM characters into display text. For example "0830" gives "8:30 AM", "1215"
        /// gives "12:15 noon", and "1845" gives "6:45 PM". Empty or null input gives "".
        /// </summary>
        private string Nice_time(string time) {
            if(string.IsNullOrEmpty(time)) {
                return "";
            }
            int hour = int.Parse(time.Substring(0, 2));
            string minute = time.Substring (2, 2);
            string amPM = "AM";
            // Hour 12 is labelled "noon" whatever the minutes; hours above 12 are reduced by 12
            // and labelled PM.
            if(hour==12) {
                amPM = "noon";
            }
            if(hour>12) {
                amPM = "PM";
                hour -= 12;
            }
            return hour + ":" + minute + " " + amPM;
        }

    }
}
