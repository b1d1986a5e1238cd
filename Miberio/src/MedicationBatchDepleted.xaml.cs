/*
 * Shows a depleted medication batch. The constructor fills labels from a prescription and one of
 * its batches, picks an image, shows remaining doses with a low-stock marker and wires up the
 * close-batch, close-prescription, add-batch and continue buttons. A confirmed close writes a
 * completion record to the data model through Close_batch, and closing the prescription also
 * writes a record for the prescription itself. The button then gets an action from GotoMedication
 * or GotoNewBatch, which pushes the next page on the main thread. pr_obj and pr_batch_obj are set
 * once in the constructor and read later by the handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelviTro;

using Xamarin.Forms;

namespace Miberio
{
	public partial class MedicationBatchDepleted : ScrollView
	{
		/// <summary>
		/// Fetched in the constructor and fetched again by Close_batch before each write.
		/// </summary>
		DataModel data_model;

		PrescriptionObject pr_obj;

		PrescriptionBatchObject pr_batch_obj;

		public string Title
		{
			get {
				return Vernacular.Catalog.GetString ("Empty batch");
			}
		}

		public MedicationBatchDepleted(PrescriptionObject _pr_obj, PrescriptionBatchObject _pr_batch_obj)
		{
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent();

			data_model = CommonApp.CurrentCommonApp.getDataModel();

			pr_obj = _pr_obj;

			pr_batch_obj = _pr_batch_obj;

			_name_lbl.Text = _pr_obj.name;

			_strength_lbl.Text = _pr_obj.strength;

			_type_lbl.Text = _pr_obj.type;

			_batch_note.Text = _pr_batch_obj.batch_note;

			if (string.IsNullOrEmpty (_batch_note.Text))
			{
				// With no batch note, row 0 of the grid is collapsed to zero height so it takes no
				// space.
				_batch_grid.RowDefinitions [0].Height = (GridLength)0;
			}

			// See if we can get a real label image

			if (_batch_image.Source == null) 
			{
				// Looks up the batch's label image by its guid. When the lookup finds nothing, a
				// default icon is chosen from the medication type instead.
				ImageItem im = data_model.GetImageByGuid (_pr_batch_obj.label_image);

				if (im != null) 
				{
					// The continuation may run off the UI thread. A faulted task or a null result
					// leaves the image source unset.
					data_model.GetImageFromGuid (im).ContinueWith ((arg) => 
						{
							if (!arg.IsFaulted)
							{
								if (arg.Result != null) {
									// Setting the source touches the UI, so it is posted to the
									// main thread. The stream factory makes a new MemoryStream
									// each time it is called.
									Device.BeginInvokeOnMainThread (() => {
										_batch_image.Source = ImageSource.FromStream (() => {
											return new System.IO.MemoryStream (arg.Result);
										});
									});
								}
							}
						});

				} 
				else
				{
					// Do we have a default icon for this prescription

					if (_pr_obj.type == MedicationTypes.PREVENTER)
					{
						// The else-if below skips preventers, so this icon is the one that stays.
						_batch_image.Source = GetDefaultPreventerIcon(_pr_obj);
					}

					// do the standard

					if (_pr_obj.type == MedicationTypes.RELIEVER)
					{
						_batch_image.Source = "reliever";
					}
					else if (_pr_obj.type != MedicationTypes.PREVENTER && _pr_obj.type != MedicationTypes.RELIEVER)
					{
						_batch_image.Source = "generic_medication";
					}
				}
			}

			// Check permissions... show the close options at the end of the page..

			if (CommonApp.CurrentCommonApp.HasEditMedicationPermission ()) 
			{
				// The close options are shown only to users with permission to edit medication.
				_close_outer.IsVisible = true;
			}
			else
			{
				_close_outer.IsVisible = false;
			}
			
			_close_batch_btn.Clicked += DoCloseBatchConfirm;

			_close_prescription_btn.Clicked += DoClosePrescriptionConfirm;

			// The IsConfirming check here is repeated inside DoRepeatBatchConfirm.
			_add_batch_btn.Clicked += (sender,e) => 
			{
				if (_add_batch_btn.IsConfirming)
					return;

				DoRepeatBatchConfirm(sender,e);
			};

			_continue.Clicked += (sender,e) =>
			{
				CommonApp.CurrentCommonApp.TopLevel("medication");
			};

			// If it is neither a preventer nor a reliever, shorten the last help text sentence

			if (pr_obj.type != MedicationTypes.PREVENTER && pr_obj.type != MedicationTypes.RELIEVER)
			{
				_doses_help_msg_last_sentence.Text = "You should also consider any doses that you have forgotten to track";
			}

			// Display doses remaining

			var d = pr_batch_obj.total_doses - pr_batch_obj.taken_doses.Count;
			// Taken doses can exceed the total. For example, total 60 and taken 62 gives -2, which
			// is clamped to 0 and shown as "0/60".
			if (d < 0)
				d = 0;
			
			var lbl   = new Label() { Text = string.Format("{0}/{1}", d , pr_batch_obj.total_doses.ToString()), TextColor = Theme.GetTheme().PageTextColor, 
				HorizontalOptions = LayoutOptions.End, HorizontalTextAlignment = TextAlignment.Center, 
				VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };
			
			var dosage_lbl = new Label() { Text = "Doses", FontSize=14, TextColor = Theme.GetTheme().PageTextColor, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center 	} ;
			
			_doses_remaining_stack.Children.Add (lbl);
			_doses_remaining_stack.Children.Add (dosage_lbl);

			// Show a low stock notification

			if (d <= (pr_obj.notify))
			{
				// Low stock means the remaining count is at or below the prescription's notify
				// value. For example, notify 10 and 8 left turns the count red and adds the
				// low_med icon.
				lbl.TextColor = Colors.A8_CAREPLANRED_X;
				var notificationImage = new Image () { Source = "low_med", HorizontalOptions = LayoutOptions.End };
				notificationImage.HeightRequest = 20;
				_doses_remaining_stack.Children.Add (notificationImage);
			}

			var helpBt = new Activ8ClickableHelpButton () { HorizontalOptions = LayoutOptions.EndAndExpand };
			// Both the help button and the message toggle visibility, so tapping the open message
			// hides it again.
			helpBt.OnClickEvent += (object sender, EventArgs e) => {
				
				_doses_help_msg.IsVisible = !_doses_help_msg.IsVisible;
			};

			_doses_help_msg.OnClickEvent += (object sender, EventArgs e) => {
				
				_doses_help_msg.IsVisible = !_doses_help_msg.IsVisible;
			};

			// Adding last places the help button after the count, the "Doses" label and any
			// low-stock icon.
			_doses_remaining_stack.Children.Add (helpBt);
		}

		void Close_batch(PrescriptionBatchObject _batch)
		{
			// Close the batch

			data_model = CommonApp.CurrentCommonApp.getDataModel();
			DateTime now = DateTime.Now;

			// Writes a "Prescription-Batch-Complete" record against the batch's guid, with a fresh
			// record guid and the current time passed twice.
			data_model.SetData ("app", Guid.NewGuid (), now, now, null, new Dictionary<string, object>
				{
					{ "Prescription-Batch-Complete", new Dictionary<string, object>() }
				}, true, _batch.guid);
		}

		async void DoClosePrescriptionConfirm(object sender, EventArgs args)
		{
			// While the button is showing its confirmation, further clicks are ignored so no
			// second dialog opens.
			if (_close_prescription_btn.IsConfirming)
				return;

			// Close the prescription - all batches will close too

			var non_empty = false;
			// Stops at the first batch with doses left, which is enough to add the warning.
			for (var i= 0; i < pr_obj.batches.Count; i++)
			{
				if ((pr_obj.batches [i].total_doses - pr_obj.batches [i].taken_doses.Count) > 0) {
					non_empty = true;
					break;
				}
			}

			var non_empty_message = "";
			if (non_empty) {
				non_empty_message += "\r\nThis prescription contains non-empty batches. Closing the prescription will result in closing those batches.\r\n\r\n";
			}

			non_empty_message += "Are you sure you want to remove it?";

			bool answer = await Application.Current.MainPage.DisplayAlert 
				("Close this prescription?", non_empty_message, "Close prescription", "Cancel");
			if (answer) {

				// Every batch gets a completion record, empty or not, before the prescription's
				// own record is written.
				foreach (var batch in pr_obj.batches) {
					Close_batch (batch);
				}

				// Close the actual prescription

				DateTime now = DateTime.Now;

				CommonApp.CurrentCommonApp.getDataModel().SetData ("app", Guid.NewGuid (), now, now, null, new Dictionary<string, object>
				{
					{ "Prescription-Complete", new Dictionary<string, object>() }
				}, true, pr_obj.guid);

				// The button receives the navigation action to run with its confirmation.
				_close_prescription_btn.ShowConfirmation (GotoMedication());
			}
		}

		async void DoCloseBatchConfirm(object sender, EventArgs args)
		{
			if (_close_batch_btn.IsConfirming)
				return;
			
			var non_empty_message = "\r\n";
			// The warning line is added only when total minus taken is above zero.
			if ((pr_batch_obj.total_doses - pr_batch_obj.taken_doses.Count) > 0) {
				non_empty_message += "This batch is not empty\r\n\r\n";
			}

			non_empty_message += "Are you sure you want to close it?";
			
			bool answer = await Application.Current.MainPage.DisplayAlert ("Close this batch?", non_empty_message, "Close batch", "Cancel");
			if (answer) {

				Close_batch (pr_batch_obj);

				_close_batch_btn.ShowConfirmation (GotoMedication());
			}
		}

		async void DoRepeatBatchConfirm(object sender, EventArgs args)
		{
			if (_add_batch_btn.IsConfirming)
				return;
			
			var non_empty_message = "\r\n";
			if ((pr_batch_obj.total_doses - pr_batch_obj.taken_doses.Count) > 0) {
				non_empty_message += "This batch is not empty\r\n\r\n";
			}

			non_empty_message += "Are you sure you want to close this batch?";
			
			bool answer = await 
			Application.Current.MainPage.DisplayAlert ("Close this batch?", non_empty_message, "Close batch", "Cancel");
			
			if (answer) {
				
				Close_batch (pr_batch_obj);

				// Go on to set up a new batch for this prescription...

				_add_batch_btn.ShowConfirmation (GotoNewBatch());
			}
		}


		ImageSource GetDefaultPreventerIcon (PrescriptionObject pr_obj)
		{
			// Names are compared after lowercasing, so any capitalisation of these two names gets
			// the coloured icon, and every other preventer gets the plain one.
			if ( pr_obj.name .ToLower () == "seretide" )
			{
				return ("preventer_purple") ;
			}

			if ( pr_obj.name .ToLower () == "flixotide" )
			{
				return ("preventer_orange") ;
			}

			return ("preventer") ;
		}

		private Action GotoMedication()
		{
			return (() =>
				{
					Device.BeginInvokeOnMainThread ( () => 
						{
							// A new summary page is built each time, wrapping a MedicationPage
							// made with three null arguments.
							var medpage = new MedicationSummaryPage (new MedicationPage (null, null, null)) ;
							CommonApp.CurrentCommonApp.PushDirect (medpage, Direction.RightToLeft);
						}) ;
				}) ;
		}

		Action GotoNewBatch ()
		{
			return (() =>
				{
					Device.BeginInvokeOnMainThread ( () => 
						{
							var medpage = new MedicationSummaryPage (new MedicationPage (null, null, null)) ;
							// The batch setup page gets the new summary page and the same
							// prescription, so the new batch is set up for this prescription.
							CommonApp.CurrentCommonApp.PushDirect (new MedicationBatchSetup0 (medpage, pr_obj), Direction.RightToLeft);
						}) ;
				}) ;
		}


	}
}
