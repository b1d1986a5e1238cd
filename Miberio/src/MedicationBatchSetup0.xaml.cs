/*
 * Shows a scrollable form for adding a batch to a prescription. The form takes a dose count, an
 * optional short note and an optional label photo from the camera or the gallery. Add writes the
 * batch to the data model under the prescription's guid. When a photo was picked, Add also writes
 * a second image record, linked to the batch by a new Guid. It then refreshes the prescription's
 * batches and, once the button's confirmation ends, opens the prescription details. Pr_Image is
 * shared: the picture handlers set it and the Add handler reads it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace Miberio
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class MedicationBatchSetup0 : ScrollView
	{
		public IMediaFile Pr_Image;

		public string Title {
			get{
				return Vernacular.Catalog.GetString ("Add Batch");
			}
		}

		private MedicationSummaryPage main_page;
		private PrescriptionObject pr_obj;

		public MedicationBatchSetup0 (MedicationSummaryPage _main_page, PrescriptionObject _pr_obj)
		{
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();
			main_page = _main_page;
			pr_obj = _pr_obj;
			_add.IsEnabled = !String.IsNullOrEmpty (_add.Text);
			if (Device.RuntimePlatform == Device.iOS)
			{
				_med_note.HeightRequest = 30.0;
				_med_doses.HeightRequest = 30.0;
			}

			// A stored value of -1 is skipped, so the dose field then starts empty.
			if (_pr_obj.usual_total_doses != -1) {
				_med_doses.Text = _pr_obj.usual_total_doses.ToString ();
			}

			// Setting Text inside this handler raises TextChanged again, and the second pass
			// leaves the now-clean value unchanged. For example, "1234" parses to 1234 and becomes
			// "999", "007" becomes "7", and "" stays empty.
			_med_doses.TextChanged += (sender, e) => {
				string txt = e.NewTextValue;
				int value;
				if(Int32.TryParse(txt, out value)) {
					if(value > 999){
						_med_doses.Text = "999";
					}else{
						_med_doses.Text =  value.ToString ();
					}
				}else{
					// Reached when parsing fails, e.g. "12a" becomes "12". Only digits are kept.
					// More than three remaining digits, such as an over-range number, caps the
					// text at "999".
					string digits = Regex.Replace(txt, "[^\\d]", "");
					if(digits.Length > 3){
						_med_doses.Text = "999";
					}else{
						_med_doses.Text = digits;
					}
				}
				// Add is enabled only while the field holds at least one digit.
				_add.IsEnabled = ! String.IsNullOrEmpty(_med_doses.Text);
			};
				
			_med_note.TextChanged += (sender, e) => {
				OnEntryTextChanged (sender, e);
			};
			_picture_btn.Clicked += (sender, e) => {
				DoImage ();
			};
			_add.Clicked += (sender, e) => {
				// Taps are ignored while the confirmation is showing, so one press writes one
				// batch.
				if(_add.IsConfirming)
					return;
				int total_doses;
				if(!Int32.TryParse(_med_doses.Text, out total_doses))
					return;
				// new Guid() is Guid.Empty; it is replaced only when a photo exists, and the check
				// below uses Empty to decide whether to store label_image.
				Guid id = new Guid();
				if(Pr_Image != null)
				    id = Guid.NewGuid ();
				DataModel dm = CommonApp.CurrentCommonApp.getDataModel();
				DateTime st = DateTime.Now;
				var _data = new System.Collections.Generic.Dictionary<string, object>{
					{"total_doses", total_doses}
				};
				if (id != Guid.Empty)
					_data ["label_image"] = id;
				if (!String.IsNullOrEmpty (_med_note.Text))
					_data ["batch_note"] = _med_note.Text;
				// The batch record gets its own fresh Guid and is tied to the prescription through
				// _pr_obj.guid.
				dm.SetData ("app",
					Guid.NewGuid (),
					st, 
					st, 
					null,
					new System.Collections.Generic.Dictionary<string, object> {
						{ "Prescription-Batch", _data }
					},
					true,
					_pr_obj.guid,
					-1,
					null,
					false);
				// The photo is stored as base64 under the same id that label_image holds, which
				// links the two records.
				if (Pr_Image != null)
					dm.SetData ("app",
						id,
						st, 
						st, 
						null,
						new System.Collections.Generic.Dictionary<string, object> {
							{ "Prescription-Batch-Image", Pr_Image.getBase64()}
						},
						true,
						null,
						-1,
						null,
						false);
				// Runs after both writes so the refreshed batches include the new one.
				main_page.pr_manager.UpdateBatches (pr_obj);
				_add.ShowConfirmation (GotoMedicationDetails ());
			};
			_picture_help.OnClickEvent += (sender, e) => {
				_picture_help_msg.IsVisible = ! _picture_help_msg.IsVisible;
			};
			_picture_help_msg.OnClickEvent += (sender, e) => {
				_picture_help_msg.IsVisible = ! _picture_help_msg.IsVisible;
			};
			_note_help.OnClickEvent += (sender, e) => {
				_note_help_msg.IsVisible = ! _note_help_msg.IsVisible;
			};
			_note_help_msg.OnClickEvent += (sender, e) => {
				_note_help_msg.IsVisible = ! _note_help_msg.IsVisible;
			};
		}

		/// <summary>
		/// The alert's answer is passed on as the camera flag, with Camera as the first button and
		/// Gallery as the second.
		/// </summary>
		async void DoImage(){
			DoImage2 (await CommonApp.CurrentCommonApp.DisplayAlert2 (
				Vernacular.Catalog.GetString("Choose Image","popup title, camera vs gallery"), 
				Vernacular.Catalog.GetString("Would you like to take a photo with your camera or use your gallery?", "Popup for image picker"),
				Vernacular.Catalog.GetString("Camera", "Image Picker source button"),
				Vernacular.Catalog.GetString("Gallery", "Image Picker source button")));
		}

		Task handler_;
		/// <summary>
		/// Faults in the picker task are only logged; handler_ holds the task until it completes.
		/// </summary>
		void DoImage2(bool camera){
			handler_ = DoImageHandler (camera);
			handler_.ContinueWith((Task t) => {
				handler_ = null;
				if (t.IsFaulted) {
					CommonApp.CurrentCommonApp.Log ("Ignored task faulted with {0}", t.Exception.Message);
				}
			});
		}

		Task<IMediaFile> handler2_;
		async Task DoImageHandler(bool camera){
			// Clearing Pr_Image first means a cancelled or empty pick resets the preview and
			// leaves Add without a photo.
			Pr_Image = null;
			handler2_ = null;
			if (camera) {
				handler2_ = CommonApp.CurrentCommonApp.getCameraImage ();
			} else {
				handler2_ = CommonApp.CurrentCommonApp.getGalleryImage ();
			}
			try{
				if (handler2_ != null) {
					Pr_Image = await handler2_;
				}
				if (Pr_Image != null) {
					CommonApp.CurrentCommonApp.Log ("Have prescription media file");
					_img.Source = Pr_Image.getImage ();
					_picture_btn.Text = Vernacular.Catalog.GetString ("Re-take picture");
					_img.IsVisible = true;
					_picture_hint_lbl.IsVisible = false;
					_picture_help.IsVisible = false;
				} else {
					CommonApp.CurrentCommonApp.Log ("No prescription media file");
					_img.Source = null;
					_img.IsVisible = false;
					_picture_hint_lbl.IsVisible = true;
					_picture_help.IsVisible = true;
					_picture_btn.Text = Vernacular.Catalog.GetString ("Take Picture");
				}
			}finally{
				handler2_ = null;
			}
		}

		void OnEntryTextChanged(object sender, TextChangedEventArgs e) {
			Activ8Entry entry = (Activ8Entry) sender;
			// Notes over 25 characters are put back to their previous text. The handler is
			// detached during the reset so that the reset does not trigger it again.
			if (entry.Text.Length > 25) {
				entry.TextChanged -= OnEntryTextChanged;
				entry.Text = e.OldTextValue;
				entry.TextChanged += OnEntryTextChanged;
			}
		}
			
		/// <summary>
		/// Returns the navigation as an action, so it runs only when the confirmation invokes it,
		/// and then on the main thread.
		/// </summary>
		Action GotoMedicationDetails(){
			return () => {
				Device.BeginInvokeOnMainThread(() => {
					main_page.MedicationSummaryDetailNew(pr_obj);
				});
			};
		}
	}
}
