/*
 * Shows the latest blood-pressure reading and the two readings before it for a selected date, and
 * redraws whenever the data model reports a new "bp" sample. The date picker's range starts at the
 * oldest stored sample and it opens on the latest one. Each redraw first resets every field to a
 * placeholder, so a missing reading never leaves stale values on screen. The view stays subscribed
 * until Unsubscribe is called, so whoever owns it must call that when it is discarded.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Vernacular;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Miberio
{
    public partial class BloodPressureSummary : StackLayout, IDataSubscriber
    {
        public BloodPressureSummary()
        {
            InitializeComponent();
            // The picker must not go back before the first recorded sample, so its lower bound
            // comes from the oldest "bp" timestamp.
            _date.MinimumDate = TimeExtensions.FromMillisecondsSinceEpoch(CommonApp.CurrentCommonApp.getDataModel().GetOldestSample("bp"));
            _date.Date = TimeExtensions.FromMillisecondsSinceEpoch (CommonApp.CurrentCommonApp.getDataModel ().GetLatestSample ("bp"));
            SetText(_date.Date);

            // The subscription is made last, so a sample arriving mid-constructor cannot redraw
            // before the picker is set up.
            CommonApp.CurrentCommonApp.getDataModel().AddSubscriber(new string[]{"bp"}, this);
        }

        public void SampleReceived(string tracker, DataModel.Datum Datum)
        {
            // The new sample is not read directly; redrawing for the picker's date picks it up
            // from the model if it falls on that day.
            SetText(_date.Date);
        }

        public void Unsubscribe()
        {
            CommonApp.CurrentCommonApp.getDataModel().RemoveSubscriber(this);
        }

        void Handle_activity_logged(object sender, System.EventArgs e)
        {
            // While the picker moves to the newest sample, the subscription is dropped and then
            // restored.
            Unsubscribe();
            _date.Date = TimeExtensions.FromMillisecondsSinceEpoch (CommonApp.CurrentCommonApp.getDataModel ().GetLatestSample ("bp"));
            CommonApp.CurrentCommonApp.getDataModel().AddSubscriber(new string[]{"bp"}, this);
        }

        void SetText(DateTime? date)
        {
            Log.Info(String.Format ("Summary set text to {0}", date));
            _prev.IsEnabled = false;
            _next.IsEnabled = false;
            // Placeholders stay for any row that the index checks below cannot fill.
            _sys_v.Text = _dia_v.Text = _hr_v.Text = _sys1_v.Text = _dia1_v.Text = _sys2_v.Text = _dia2_v.Text = _sys3_v.Text = _dia3_v.Text = "-";
            _bp1_d.Text = _bp2_d.Text = _bp3_d.Text = "-/-/-";

            if (date != null && CommonApp.CurrentCommonApp.getDataModel().HasData("bp", (DateTime)date))
            {
                int startindex = CommonApp.CurrentCommonApp.getDataModel().FindLastIndex("bp", (DateTime)date);

                // Next is enabled only when at least one sample comes after the found index.
                if (startindex < CommonApp.CurrentCommonApp.getDataModel().CountData("bp") - 1)
                    _next.IsEnabled = true;
                // Previous depends only on data for the calendar day before, not on whether
                // earlier samples exist at all.
                if(CommonApp.CurrentCommonApp.getDataModel().HasData ("bp", ((DateTime)date).AddDays (-1)))
                    _prev.IsEnabled = true;

                // Each stored value is JSON with integer systolic, diastolic and heartrate fields;
                // the top row and row 1 show the same sample.
                if (0 <= startindex)
                {
                    var sys1 = CommonApp.CurrentCommonApp.getDataModel().GetData("bp", startindex);
                    JObject jvalue1 = JObject.Parse(sys1.value);
                    _sys_v.Text = ((int)jvalue1["systolic"]).ToString();
                    _dia_v.Text = ((int)jvalue1["diastolic"]).ToString();
                    _hr_v.Text = ((int)jvalue1["heartrate"]).ToString();

                    _sys1_v.Text = ((int)jvalue1["systolic"]).ToString();
                    _dia1_v.Text = ((int)jvalue1["diastolic"]).ToString();
                    _bp1_d.Text = ((DateTime)sys1.timestamp).ToString("M/d/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                }
                // Rows 2 and 3 step back one and two samples from the start index; with a start
                // index of 1, rows 1 and 2 are filled and row 3 keeps "-/-/-".
                if (1 <= startindex)
                {
                    var sys2 = CommonApp.CurrentCommonApp.getDataModel().GetData("bp", startindex - 1);
                    JObject jvalue2 = JObject.Parse(sys2.value);
                    _sys2_v.Text = ((int)jvalue2["systolic"]).ToString();
                    _dia2_v.Text = ((int)jvalue2["diastolic"]).ToString();

                    _bp2_d.Text = ((DateTime)sys2.timestamp).ToString("M/d/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                }
                if (2 <= startindex)
                {
                    var sys3 = CommonApp.CurrentCommonApp.getDataModel().GetData("bp", startindex - 2);
                    JObject jvalue3 = JObject.Parse(sys3.value);
                    _sys3_v.Text = ((int)jvalue3["systolic"]).ToString();
                    _dia3_v.Text = ((int)jvalue3["diastolic"]).ToString();

                    _bp3_d.Text = ((DateTime)sys3.timestamp).ToString("M/d/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                }
            }
        }
    }

}
