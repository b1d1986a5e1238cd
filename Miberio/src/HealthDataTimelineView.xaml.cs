/*
 * This view manages two separate one-of-many groups of toggle buttons, one for the time period
 * (week, month, year, quarter) and one for the display (graph or by day), plus a date picker. The
 * picker's format follows the chosen period. Each click first updates the buttons and format here
 * and is then forwarded unchanged to the parent. When the picker loses focus, its date goes to the
 * parent. UpdateDate lets the parent push a period and a date back in. The view starts with week
 * and graph selected.
 */
using System;
using Xamarin.Forms;
using Miberio.Model.Enums;
using Miberio.Controls;


namespace Miberio
{
	public partial class HealthDataTimelineView : StackLayout
	{
        HealthDataView _parent;

        Activ8ToggleButton _myWeekButton;
        Activ8ToggleButton _myMonthButton;
        Activ8ToggleButton _myYearButton;
        Activ8ToggleButton _myQtrButton;
        Activ8ToggleButton _myGraphButton;
        Activ8ToggleButton _myByDayButton;

        public HealthDataTimelineView (HealthDataView parent)
		{
            InitializeComponent();
            this._parent = parent;

            _myWeekButton = _weekButton;
            _myWeekButton.ClickAction = OnClickAction;
            // Week starts on, matching the initial "D" picker format set below.
            _myWeekButton.State = true;

            _myMonthButton = _monthButton;
            _myMonthButton.ClickAction = OnClickAction;
            _myMonthButton.State = false;

            _myYearButton = _yearButton;
            _myYearButton.ClickAction = OnClickAction;
            _myYearButton.State = false;

            _myQtrButton = _qtrButton;
            _myQtrButton.ClickAction = OnClickAction;
            _myQtrButton.State = false;

            _myGraphButton = _graphButton;
            _myGraphButton.ClickAction = OnClickAction;
            // Graph starts on as the default in the second group, independent of the time group.
            _myGraphButton.State = true;

            _myByDayButton = _byDayButton;
            _myByDayButton.ClickAction = OnClickAction;
            _myByDayButton.State = false;

            // "D" is the .NET long date pattern, used for the week period.
            _datepicker.Format = "D";
            // The date is reported whenever the picker loses focus, so the parent receives it even
            // if the user closed the picker without changing anything.
            _datepicker.Unfocused += (sender, e) =>
            {
                _parent.OnDateSelected(_datepicker.Date);
            };


        }

        public void OnClickAction(string action, string[] args)
        {
            switch (action)
            {
                // Each time case switches off only its own group, so the graph or by-day choice
                // survives a period change. Quarter uses the same month-and-year format as Month.
                case "SelectWeek": AllTimeButtonsOff(); _myWeekButton.State = true;  _datepicker.Format = "D"; break;
                case "SelectMonth": AllTimeButtonsOff(); _myMonthButton.State = true; _datepicker.Format = "MMM yyyy"; break;
                case "SelectYear": AllTimeButtonsOff(); _myYearButton.State = true; _datepicker.Format = "yyyy"; break;
                case "SelectQtr": AllTimeButtonsOff(); _myQtrButton.State = true; _datepicker.Format = "MMM yyyy"; break;
                // Graph and by-day clear only their own pair and leave the period and picker
                // format as they are.
                case "SelectGraph": AllGraphButtonsOff(); _myGraphButton.State = true; break;
                case "SelectByDay": AllGraphButtonsOff(); _myByDayButton.State = true; break;

            }

            // The parent is called for every action, including ones that match no case above.
            _parent.OnClickAction(action, args);
        }

        /// <summary>
        /// UpdateDate changes only the picker, not the button states. A period that matches no case
        /// keeps the current format.
        /// </summary>
        public void UpdateDate(DateTime d, HealthTimePeriod p)
        {
            switch (p)
            {
                case  HealthTimePeriod.Week: 
                    _datepicker.Format = "D"; 
                    break;

                case HealthTimePeriod.Month:
                    _datepicker.Format = "MMM yyyy"; 
                    break;

                case HealthTimePeriod.Year:
                    _datepicker.Format = "yyyy";
                    break;

                case HealthTimePeriod.Qtr:
                     _datepicker.Format = "MMM yyyy";
                    break;
            }

            // Taking Date removes the time of day, so 14:30 on a given day becomes midnight of
            // that day before the picker is set.
            var x = d.Date;
            _datepicker.Date = x;
        }

        void AllTimeButtonsOff()
        {
            _myWeekButton.State = false;
            _myMonthButton.State = false;
            _myYearButton.State = false;
            _myQtrButton.State = false;
        }

        void AllGraphButtonsOff()
        {
            _myByDayButton.State = false;
            _myGraphButton.State = false;
        }


    }
}
