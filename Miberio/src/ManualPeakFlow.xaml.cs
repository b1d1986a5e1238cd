/*
 * Collects three manual peak-flow readings typed by the user and keeps only the highest valid one.
 * Each press of the next button checks the entry against the "Peak-Flow" metadata limits, counts
 * down the remaining tests and updates the prompts. When the count reaches zero, Finish saves the
 * best value through the data model and calls the done callback.
 */
using System;
using System.Collections.Generic;
using Vernacular;
using Vernacular.Xaml;
using Xamarin.Forms;
using Catalog = Vernacular.Catalog;

namespace Miberio {
	public partial class ManualPeakFlow : ScrollView {

		/// <summary>
		/// Counts down from 3: at 1 the button becomes "Finish", and at 0 Finish runs.
		/// </summary>
		int _number_of_tests = 3;

		/// <summary>
		/// Highest accepted reading so far; it stays 0 until a reading above 0 is accepted.
		/// </summary>
		double best_pef = 0;  
		Action<IList<string>, string> done_action_;
		Action change_device_;

		MetaData pef_md;

		ManualPeakFlowBarView bv;

		public ManualPeakFlow (Action<IList<string>, string> done_action, Action change_device) { 
			change_device_ = change_device;
                        Resources = Theme.GetResourceDictionary();
			InitializeComponent ();
			_next_test.Clicked += (sender, e) => { NextTest(); };
			_abandon_test.Clicked += (sender, e) => { CommonApp.CurrentCommonApp.Pop(); };
			done_action_ = done_action;
			// Supplies the AbsMinimum and AbsMaximum bounds that ValidPeakFlowInput checks.
			pef_md = CommonApp.CurrentCommonApp.getDataModel().FindMetadata("Peak-Flow");
			bv = new ManualPeakFlowBarView();
			_peakflow_grid.Children.Add(bv, 0, 0);
			SizeChanged += new EventHandler(ManualPeakFlow_SizeChanged);
		}

		void ManualPeakFlow_SizeChanged (object sender, System.EventArgs e)
		{
		    bv.InvalidateWidget();
		}

		void NextTest() {
			// Invalid input leaves the count and the best value unchanged, so the user can retype;
			// readings 400, 450 and 420 end with best_pef at 450.
			if (ValidPeakFlowInput()) {
				_number_of_tests--;
				if (Convert.ToDouble(_peakflow_entry.Text) > best_pef)
					best_pef = Convert.ToDouble(_peakflow_entry.Text);

				if (_number_of_tests > 0) {
					_peakflow_entry.Text = "";
					if (_number_of_tests == 1) {
						_tests_to_go.Text = "Final test";
						_next_test.Text = "Finish";
						_tests_to_go_x.Text = "Enter the result in to the box below. Then press the Finish button.";
					}
					else {
						_tests_to_go.Text = _number_of_tests.ToString () + " tests to go";
					}
				}
				else {
					Finish ();
				}
			}
		}

		bool ValidPeakFlowInput() {

			_error_label.IsVisible = false;

			double v;
			// Hides any earlier error first; the range checks below are exclusive, so a value
			// equal to AbsMinimum or AbsMaximum is rejected.
			if (!double.TryParse(_peakflow_entry.Text, out v)) {
				_error_label.Text = "Error: Peak Flow must be a valid number";
				_error_label.IsVisible = true;
				return(false);
			}

			if (Convert.ToDouble(_peakflow_entry.Text) <= pef_md.AbsMinimum) {
				_error_label.Text = Catalog.Format("Error: Peak Flow must be more than {0}",pef_md.AbsMinimum);
				_error_label.IsVisible = true;
				return(false);
			}

			if (Convert.ToDouble(_peakflow_entry.Text) >= pef_md.AbsMaximum) {
				_error_label.Text = Catalog.Format("Error: Peak Flow must be less than {0}",pef_md.AbsMaximum);
				_error_label.IsVisible = true;
				return(false);
			}
			return(true);
		}

		void Finish() {

			DateTime now = DateTime.Now;

		
			// Saves only best_pef under the "Peak-Flow" key, with the same timestamp as both
			// times.
			CommonApp.CurrentCommonApp.getDataModel().SetData(
			    "app",
			    Guid.NewGuid(),
			    now,
			    now,
			    null,
			    new Dictionary<string, object> {{"Peak-Flow",best_pef}},
			    true,null);


			// Tells the caller which key and source were just written.
			done_action_(new List<string>{"Peak-Flow"},"app"); 
		}

		/// <summary>
		/// Returns the change-device callback as given; this class never calls it.
		/// </summary>
		public Action EditAction {
			get { return(change_device_); }
		}

	}
}
