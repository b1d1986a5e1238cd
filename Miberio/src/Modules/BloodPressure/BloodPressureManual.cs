/*
 * A manual blood pressure entry screen. Three editors for systolic, diastolic and pulse pass their
 * values through the delegate methods into fields. Save writes the non-zero values as one record
 * at the chosen date and time, then hands the tracker names to the caller's callback.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SelviTro;

namespace Miberio.Modules.BloodPressure
{
  public partial class BloodPressureManual : ScrollView, IEditorDelegate
  {
    /// <summary>
    /// Zero means "not entered": save skips any field still at zero, so a reading of exactly 0 is
    /// never stored.
    /// </summary>
    double sys_value_ = 0, dia_value_ = 0, hr_value_ = 0;

    public BloodPressureManual(Action<IList<string>, string> done_action, Action choose_again)
    {
      InitializeComponent();

      _time.Time = DateTime.Now.TimeOfDay;
      // Registering this view as delegate routes each editor's reads and writes through GetValue
      // and SetValue below.
      _sys.SetDelegate(this, false);
      _dia.SetDelegate(this, false);
      _hr.SetDelegate(this, false);

      _buy.Clicked += (sender, e) =>
      {
        var bp2 = WebFactory.MakeExternalWebPage("http://www.shop.example/buy-bp2/", null);
        CommonApp.CurrentCommonApp.PushDirect(bp2, Direction.RightToLeft);
      };

      _save.Clicked += (sender, e) =>
      {
        var data = new Dictionary<string,object>();
        if (sys_value_ != 0)
          data.Add(MetaData.SYS.Tracker, sys_value_);
        if (dia_value_ != 0)
          data.Add(MetaData.DIA.Tracker, dia_value_);
        if (hr_value_ != 0)
          data.Add(MetaData.PULSE.Tracker, hr_value_);
        // Adds the picked time of day to the picked date, e.g. 3 May plus 14:30 gives 3 May 14:30.
        var dt = _date.Date.Add(_time.Time);
        // The same timestamp serves as start and end, so the record is a single point reading.
        CommonApp.CurrentCommonApp.getDataModel().SetData(SourceName.Application, Guid.NewGuid(), dt, dt, null, data, true, null, -1, null);
        done_action(new List<string>(){"Systolic-Blood-Pressure", "Diastolic-Blood-Pressure", "Pulse"}, SourceName.Application);
      };
    }

		#region IEditorDelegate implementation

		/// <summary>
		/// Editors are matched by reference, and an unregistered editor gets its default back.
		/// </summary>
		public double? GetValue(GenericEditor context, double? def)
		{
      if (context == _sys)
        return sys_value_;
      if (context == _dia)
        return dia_value_;
      if (context == _hr)
        return hr_value_;

      return def;
		}

		public double SetValue(GenericEditor context, double value)
		{
			if (context == _sys)
				sys_value_ = value;
			if (context == _dia)
				dia_value_ = value;
			if (context == _hr)
				hr_value_ = value;

			return value;
		}

		public void Shutdown()
		{
		}

		#endregion
  }
}
