/*
 * Builds a view where the user picks an open batch of an active preventer or reliever prescription
 * to pair with a device slot. The constructor fills the picker and a parallel list in the same
 * order, so a picker index maps straight to a batch. Selection changes enable or disable Next.
 * Pressing Next replaces this view with a pairing view for the chosen batch's guid and the
 * toggle's setting. With no open batches, the picker is hidden and a panel that opens the
 * medication page is shown.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Vernacular;
using SelviTro;

namespace Miberio
{
	public partial class PuffClickerChooseBatch : StackLayout
	{
		/// <summary>
		/// Kept in step with _batch_picker.Items: entry i is the batch shown at picker index i,
		/// which the Next handler relies on.
		/// </summary>
		List<PrescriptionBatchObject> filtered_batches;

		public PuffClickerChooseBatch (PrescriptionManager pr_manager, int slot, Action done_action)
		{
			// Assigned before InitializeComponent, so the dictionary is already in place when the
			// XAML content is built.
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent ();

			filtered_batches = new List<PrescriptionBatchObject>();

			var prs = pr_manager.Prescriptions;
            var at_least_one_batch = false;
            foreach (var pr in prs)
            {
                if (!pr.completed)
                {
                    if (pr.type == MedicationTypes.PREVENTER || pr.type == MedicationTypes.RELIEVER)
                    {
                        var batches = pr_manager.Batches(pr);
                        if (batches.Count > 0)
                        {
                            foreach (var batch in batches)
                            {
                                if (!batch.completed)
                                {
                                    filtered_batches.Add(batch);
                                    // A blank or whitespace-only note falls back to the start date
                                    // in local time, short "g" date/time format; either label is
                                    // prefixed by the prescription type in parentheses.
                                    if (string.IsNullOrWhiteSpace(batch.batch_note))
                                    {
                                        _batch_picker.Items.Add(string.Format("({0}) {1}", pr.type, batch.start_date.ToLocalTime().ToString("g")));
                                    }
                                    else
                                    {
                                        _batch_picker.Items.Add(string.Format("({0}) {1}", pr.type, batch.batch_note));
                                    }
                                    at_least_one_batch = true;
                                }
                            }
                        }
                    }
                }
            }
            // Stays false when every prescription is completed, of another type, or has only
            // completed batches.
            if (!at_least_one_batch)
            {
                _batch_picker.IsVisible = false;
                _no_batches_outer.IsVisible = true;
            }

			_batch_picker.SelectedIndexChanged += (object sender, EventArgs e) => 
			{
				UpdateStateOfNextButton ();
			};

            _no_batches_outer.OnClickEvent += (object sender, EventArgs e) =>
            {
                var page = new MedicationPage(null, null);
                CommonApp.CurrentCommonApp.PushDirect(page, Direction.RightToLeft);
            };

            _next.Clicked += (object sender, EventArgs e) =>
            {
                // Uses the picker's selected index to look up the parallel batch list.
                View view = new PuffclickerPairingView(slot, filtered_batches[_batch_picker.SelectedIndex].guid, _enable_steps.IsToggled, CommonApp.CurrentCommonApp.PopDirect);
                CommonApp.CurrentCommonApp.ReplaceDirect(view, Direction.RightToLeft);
            };

		}

		void UpdateStateOfNextButton()
		{
			// A SelectedIndex of -1 means nothing is chosen, so Next is disabled.
			if (_batch_picker.SelectedIndex != -1) {
				_next.IsEnabled = true;
			} else {
				_next.IsEnabled = false;
			}
		}

		public string Title { get { return Catalog.GetString ("Add a PUFFClicker"); } }
	}
}
