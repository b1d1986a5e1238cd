/*
 * Bridges a generic editor to one tracker's numeric data. GetValue reads the latest stored value
 * from the current app's data model, falling back to the caller's default. SetValue clamps the
 * entry into the tracker's range, warns the user when it had to, stores the result and returns
 * what was stored.
 */
using System;

using Xamarin.Forms;

using SelviTro;

namespace Miberio{
	internal class BuddyBand2CheckStateDelegate : IEditorDelegate
	{
		private MetaData tracker_;

		public BuddyBand2CheckStateDelegate(MetaData tracker)
		{
			tracker_ = tracker;
		}

		public double? GetValue(GenericEditor context, double? def)
		{
            return CommonApp.CurrentCommonApp.getDataModel().GetLatestNumericValueForTypeNoDefaults(tracker_.Tracker, def);
		}
		public double SetValue(GenericEditor context, double value)
		{
            // The minimum is tested first, so an entry below it never reaches the maximum test,
            // and a null AbsMaximum means there is no upper bound. Example: with a maximum of 10,
            // an entry of 12 shows the alert, then stores and returns 10.
            if (value < tracker_.AbsMinimum)
            {
                value = (double)tracker_.AbsMinimum; // Ensure no min-crossing
                CommonApp.CurrentCommonApp.AsyncReport(CommonApp.CurrentCommonApp.DisplayAlert1(Vernacular.Catalog.GetString("Input out of Range"), Vernacular.Catalog.GetString("You cannot enter values outside of the given tracker range. The value has been updated to reflect the minimum valid entry"), Vernacular.Catalog.GetString("OK")));
            }
            else if(tracker_.AbsMaximum != null && value > tracker_.AbsMaximum)
            {
                value = (double)tracker_.AbsMaximum; // Ensure no max-crossing
                CommonApp.CurrentCommonApp.AsyncReport(CommonApp.CurrentCommonApp.DisplayAlert1(Vernacular.Catalog.GetString("Input out of Range"), Vernacular.Catalog.GetString("You cannot enter values outside of the given tracker range. The value has been updated to reflect the maximum valid entry"), Vernacular.Catalog.GetString("OK")));
            }
            CommonApp.CurrentCommonApp.getDataModel().AddNumericData(SourceName.Application, tracker_.Tracker, value, DateTime.UtcNow);
			return value;
		}
		public void Shutdown()
		{
		}
	}
}
