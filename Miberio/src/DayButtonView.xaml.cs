/*
 * Shows one day as a tappable header. The constructor wires the "_day" clickable layout to
 * OnClickAction, which raises DayButtonTouched carrying the Day last assigned to the Day property.
 * Title writes straight through to the "_dayLabel" label, so it needs InitializeComponent to have
 * run first.
 */
using System;
using Miberio.Controls;
using Miberio.Helpers;
using Miberio.Model.Entities;
using Miberio.ViewModels;
using Day = Miberio.ViewModels.Day;
using Autofac;
using Xamarin.Forms;


namespace Miberio
{
	public class DayButtonTouchedArgs : EventArgs
	{
		private Day _dayValue;
		public DayButtonTouchedArgs(Day day)
		{
			_dayValue = day;
		}
		public Day DaySelected { get { return _dayValue; }}
	}

	public partial class DayButtonView : StackLayout
	{
		private string _title = string.Empty;

		private Day _dayValue;

		public event EventHandler<DayButtonTouchedArgs> DayButtonTouched;

		private bool _collapsed;

		public DayButtonView()
		{
			InitializeComponent();
			Controls.Activ8ClickableStackLayout header = this.FindByName<Controls.Activ8ClickableStackLayout>("_day");
			header.ClickAction = OnClickAction;
		}

		public void OnClickAction(string action, string[] args)
		{
			if (DayButtonTouched != null)
			{
				// Sends the current Day property, which stays null until a caller assigns it.
				DayButtonTouched(this, new DayButtonTouchedArgs(Day));
			}
		}

		public string Title
		{
			get { return _title; }
			set
			{

				var label = this.FindByName<Activ8Label>("_dayLabel");
				label.Text = value;
				_title = value;
			}
		}

		public Day Day { get { return _dayValue;} set {_dayValue = value; }}
	}
}
