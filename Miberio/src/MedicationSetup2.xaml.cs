/*
 * Second step of a medication setup flow: it collects a medication's name, strength and total dose
 * count. Three medication types get a name picker with fixed strength and dose lists, and every
 * other type gets free-text entries. The constructor fills the name picker for the type, restores
 * earlier answers from the owning MedicationSetup page, then wires handlers so that each edit
 * recomputes whether Next is enabled. The answers live in fields of the owning page.
 * SaveInputsState writes them before Back or Next navigates, RestoreInputsState reads them on
 * construction, and -1 there means no picker choice or no dose count.
 */
using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using Vernacular;

namespace Miberio
{
	public partial class MedicationSetup2 : ScrollView
	{
		/// <summary>
		/// Copied once from the owning page during construction; every type branch in this class
		/// compares against this copy.
		/// </summary>
		private string med_type;

		/// <summary>
		/// Owning page that holds the saved answers and the Page1SetupNew/Page3SetupNew navigation
		/// methods.
		/// </summary>
		private MedicationSetup main_page;

		public string Title {
			get {
				return Catalog.GetString ("Medication Name and Strength");
			}
		}

		public MedicationSetup2 (MedicationSetup _main_page)
		{
			// Assigned before InitializeComponent so the theme dictionary is already in place
			// while the XAML loads.
			this.Resources = Theme.GetResourceDictionary ();
			main_page = _main_page;
			med_type = _main_page._selected_med_type;

			InitializeComponent ();
			if (Device.RuntimePlatform == "iOS")
			{
				_med_name.HeightRequest = 30;
				_med_doses.HeightRequest = 30;
				_med_strength.HeightRequest = 30;
			}

			// Preventer, reliever and LTRA get a name picker whose last item is "Other". The
			// remaining types hide all pickers and show only entries. Each branch calls
			// RestoreInputsState after the items are added, because restoring selects an index
			// into them.
			if (med_type == MedicationTypes.PREVENTER) {
				_med_name.Placeholder = "Example: 'Clenil Modulite'";
				_med_name_picker.Items.Add ("Clenil Modulite");
				_med_name_picker.Items.Add ("Flixotide");
				_med_name_picker.Items.Add ("Seretide");
				_med_name_picker.Items.Add ("Other");
				RestoreInputsState ();
			} else if (med_type == MedicationTypes.RELIEVER) {
				_med_name.Placeholder = "Example: 'Salbutamol'";
				_med_name_picker.Items.Add ("Salbutamol");
				_med_name_picker.Items.Add ("Other");
				// The salbutamol help button and its message are made visible only for relievers.
				_salbutamol_help.IsVisible = true;
				_salbutamol_help_msg.IsVisible = true;
				RestoreInputsState ();
			} else if (med_type == MedicationTypes.STEROID) {
				_med_name.Placeholder = "Example: 'Prednisolone'";
				ShowPickers (false);
				_med_name_picker.IsVisible = false;
				_med_name.IsVisible = true;
				RestoreInputsState ();
			} else if (med_type == MedicationTypes.LTRA) {
				_med_name.Placeholder = "Example: 'Montelukast'";
				_med_name_picker.Items.Add ("Montelukast");
				_med_name_picker.Items.Add ("Other");
				RestoreInputsState ();
			} else if (med_type == MedicationTypes.ANTIBIOTIC) {
				_med_name.Placeholder = "Example: 'Amoxicillin'";
				ShowPickers (false);
				_med_name_picker.IsVisible = false;
				_med_name.IsVisible = true;
				RestoreInputsState ();
			} else if (med_type == MedicationTypes.BRONCHODILATOR) {
				_med_name.Placeholder = "Example: 'Formoterol'";
				ShowPickers (false);
				_med_name_picker.IsVisible = false;
				_med_name.IsVisible = true;
				RestoreInputsState ();
			} else if (med_type == MedicationTypes.DECONGESTANT) {
				_med_name.Placeholder = "Example: 'Sudafed'";
				ShowPickers (false);
				_med_name_picker.IsVisible = false;
				_med_name.IsVisible = true;
				RestoreInputsState ();
			} else if (med_type == MedicationTypes.ANTIHISTAMINE) {
				_med_name.Placeholder = "Example: 'Loratadine'";
				ShowPickers (false);
				_med_name_picker.IsVisible = false;
				_med_name.IsVisible = true;
				RestoreInputsState ();
			} else {
				_med_name.Placeholder = "Example: 'Paracetamol'";
				ShowPickers (false);
				_med_name_picker.IsVisible = false;
				_med_name.IsVisible = true;
				RestoreInputsState ();
			}

			// With no name chosen (a first visit, or a type whose name picker stays empty),
			// strength and dose pickers stay disabled until a name is picked.
			if (_med_name_picker.SelectedIndex == -1) {
				EnablePickers (false);
			}

			// Attached after RestoreInputsState has run, so restoring a selection does not fire
			// this; RestoreInputsState calls Populate_strength_doses_pickers itself.
			_med_name_picker.SelectedIndexChanged += (object sender, EventArgs e) => {
				Populate_strength_doses_pickers ();
			};

			_med_strength_picker.SelectedIndexChanged += (object sender, EventArgs e) => {
				if(_med_strength_picker.SelectedItem != null)
				{
					// The last strength item is "Other" and reveals the free-text strength entry;
					// any other choice hides it but keeps its text.
					if (_med_strength_picker.SelectedIndex == _med_strength_picker.Items.Count-1)
					{
						_med_strength.IsVisible = true;
					}
					else
					{
						_med_strength.IsVisible = false;
					}
				}
				_next.IsEnabled = InputsValid ();
			};

			_med_doses_picker.SelectedIndexChanged += (object sender, EventArgs e) => {
				if(_med_doses_picker.SelectedItem != null)
				{
					// Same rule for doses: the last item "Other" shows the doses entry.
					if(_med_doses_picker.SelectedIndex == _med_doses_picker.Items.Count-1)
					{
						_med_doses.IsVisible = true;
					}
					else
					{
						_med_doses.IsVisible = false;
					}
				}
				_next.IsEnabled = InputsValid ();
			};

			_med_name.TextChanged += (object sender, TextChangedEventArgs e) => {
				_next.IsEnabled = InputsValid ();
			};

			_med_strength.TextChanged += (object sender, TextChangedEventArgs e) => {
				_next.IsEnabled = InputsValid ();
			};

			_med_doses.TextChanged += (object sender, TextChangedEventArgs e) => {
				// Keeps the doses entry to at most three digits. Setting Text raises this event
				// again, and the second pass leaves the cleaned text unchanged, so it settles.
				string text = e.NewTextValue;

				int value;

				if(Int32.TryParse(text, out value))
				{
					// A parsable value is capped and normalised, e.g. "1234" becomes "999" and
					// "007" becomes "7".
					if(value > 999)
					{
						_med_doses.Text = "999";
					}
					else
					{
						_med_doses.Text = value.ToString();
					}
				}

				else
				{
					// Text that does not parse loses every non-digit, e.g. "12a" becomes "12", and
					// "99999999999" (too large for Int32) keeps more than three digits and becomes
					// "999". Empty text stays empty.
					string processed_text = System.Text.RegularExpressions.Regex.Replace (text, "[^\\d]", "");
					if (processed_text.Length > 3) {
						_med_doses.Text = "999";
					} else {
						_med_doses.Text = processed_text;
					}
				}

				_next.IsEnabled = InputsValid ();
			};

			// Tapping the help button or the message itself toggles the message.
			_salbutamol_help.OnClickEvent += (object sender, EventArgs e) => {
				_salbutamol_help_msg.IsVisible = !_salbutamol_help_msg.IsVisible;
			};

			_salbutamol_help_msg.OnClickEvent += (object sender, EventArgs e) => {
				_salbutamol_help_msg.IsVisible = !_salbutamol_help_msg.IsVisible;
			};

			_doses_help.OnClickEvent += (object sender, EventArgs e) => {
				_doses_help_msg.IsVisible = !_doses_help_msg.IsVisible;
			};

			_doses_help_msg.OnClickEvent += (object sender, EventArgs e) => {
				_doses_help_msg.IsVisible = !_doses_help_msg.IsVisible;
			};

			_next.Clicked += (object sender, EventArgs e) => {

				// Focus is dropped, then saving and navigation wait 500 ms. The continuation runs
				// off the UI thread, so BeginInvokeOnMainThread moves the control access back onto
				// it.
				this.Unfocus ();

				Task.Delay (500).ContinueWith (t =>
				{
					Device.BeginInvokeOnMainThread (()=>{
						SaveInputsState ();
						_main_page.Page3SetupNew ();
					});
				});

			};

			_back.Clicked += (object sender, EventArgs e) => {
				// Back saves straight away, with no delay.
				SaveInputsState ();
				_main_page.Page1SetupNew ();
			};

			// Second TextChanged handler on the name and strength entries; the validity handlers
			// attached above also run on each change.
			_med_name.TextChanged += OnEntryTextChanged;
			_med_strength.TextChanged += OnEntryTextChanged;
		}

		private void EnablePickers(bool enable)
		{
			_med_strength_picker.IsEnabled = enable;
			_med_doses_picker.IsEnabled = enable;
		}

		/// <summary>
		/// Caps entry text at 25 characters by putting back the previous value, e.g. pasting 30
		/// characters leaves the old text. The handler is detached during the revert so the reset
		/// does not re-enter it.
		/// </summary>
		private void OnEntryTextChanged(object sender, TextChangedEventArgs e) {
			Activ8Entry entry = (Activ8Entry) sender;

			if (entry.Text.Length > 25) {
				entry.TextChanged -= OnEntryTextChanged;
				entry.Text = e.OldTextValue;
				entry.TextChanged += OnEntryTextChanged;
			}
		}

		/// <summary>
		/// Toggles strength and dose pickers against their free-text entries, always as a pair.
		/// </summary>
		private void ShowPickers(bool show)
		{
			_med_strength_picker.IsVisible = show;
			_med_doses_picker.IsVisible = show;
			_med_strength.IsVisible = !show;
			_med_doses.IsVisible = !show;
		}

		/// <summary>
		/// For picker types a name must be chosen. A named drug needs strength and dose selections,
		/// and a selected "Other" needs its entry filled. A name of "Other" needs all three entries
		/// filled, and so does any non-picker type. E.g. Flixotide, 125mcg and doses "Other" with
		/// an empty entry gives false.
		/// </summary>
		private bool InputsValid()
		{
			if(med_type == MedicationTypes.PREVENTER || med_type == MedicationTypes.RELIEVER || med_type == MedicationTypes.LTRA)
			{
				if (_med_name_picker.SelectedItem == null)
				{
					return false;
				}

				if (_med_name_picker.SelectedIndex != _med_name_picker.Items.Count-1)
				{
					if (_med_strength_picker.SelectedItem == null)
					{
						return false;
					}
					if (_med_strength_picker.SelectedIndex == _med_strength_picker.Items.Count-1 && String.IsNullOrEmpty(_med_strength.Text))
					{
						return false;
					}
					if (_med_doses_picker.SelectedItem == null)
					{
						return false;
					}
					if (_med_doses_picker.SelectedIndex == _med_doses_picker.Items.Count-1 && String.IsNullOrEmpty(_med_doses.Text))
					{
						return false;
					}
				}
				else if (String.IsNullOrEmpty(_med_name.Text) || String.IsNullOrEmpty(_med_strength.Text) || String.IsNullOrEmpty(_med_doses.Text))
				{
					return false;
				}
			}
			else if(String.IsNullOrEmpty(_med_name.Text) || String.IsNullOrEmpty(_med_strength.Text) || String.IsNullOrEmpty(_med_doses.Text))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Rebuilds the strength and dose lists for the chosen name. Each list ends with "Other",
		/// which the last-index checks elsewhere depend on. The name picker's "Other" is index 3
		/// for preventers and 1 for the other two types. Choosing it switches to the entries, and
		/// index -1 disables the pickers.
		/// </summary>
		private void Populate_strength_doses_pickers()
		{
			_med_name.IsVisible = false;
			_med_strength_picker.Items.Clear ();
			_med_doses_picker.Items.Clear ();

			if (med_type == MedicationTypes.PREVENTER)
			{
				if (_med_name_picker.SelectedIndex == 0)
				{
					ShowPickers (true);
					EnablePickers (true);
					_med_strength_picker.Items.Add ("50mcg");
					_med_strength_picker.Items.Add ("100mcg");
					_med_strength_picker.Items.Add ("200mcg");
					_med_strength_picker.Items.Add ("250mcg");
					_med_strength_picker.Items.Add ("Other");

					_med_doses_picker.Items.Add ("200");
					_med_doses_picker.Items.Add ("Other");
				}
				else if(_med_name_picker.SelectedIndex == 1)
				{
					ShowPickers (true);
					EnablePickers (true);
					_med_strength_picker.Items.Add ("50mcg");
					_med_strength_picker.Items.Add ("125mcg");
					_med_strength_picker.Items.Add ("250mcg");
					_med_strength_picker.Items.Add ("Other");

					_med_doses_picker.Items.Add ("120");
					_med_doses_picker.Items.Add ("Other");
				}
				else if(_med_name_picker.SelectedIndex == 2)
				{
					ShowPickers (true);
					EnablePickers (true);
					_med_strength_picker.Items.Add ("25mcg/50mcg");
					_med_strength_picker.Items.Add ("25mcg/125mcg");
					_med_strength_picker.Items.Add ("25mcg/250mcg");
					_med_strength_picker.Items.Add ("Other");

					_med_doses_picker.Items.Add ("120");
					_med_doses_picker.Items.Add ("Other");
				}
				else if(_med_name_picker.SelectedIndex == 3)
				{
					ShowPickers (false);
					_med_name.IsVisible = true;
					// Blanks the doses entry when switching to the name's "Other"; name and
					// strength text are kept.
					_med_doses.Text = "";
				}
				else
				{
					EnablePickers (false);
				}
			}
			else if(med_type == MedicationTypes.RELIEVER)
			{
				if (_med_name_picker.SelectedIndex == 0)
				{
					ShowPickers (true);
					EnablePickers (true);
					_med_strength_picker.Items.Add ("100mcg");
					_med_strength_picker.Items.Add ("Other");

					_med_doses_picker.Items.Add ("200");
					_med_doses_picker.Items.Add ("Other");
				}
				else if(_med_name_picker.SelectedIndex == 1)
				{
					ShowPickers (false);
					_med_name.IsVisible = true;
					_med_doses.Text = "";
				}
				else
				{
					EnablePickers (false);
				}
			}
			else if(med_type == MedicationTypes.LTRA)
			{
				if (_med_name_picker.SelectedIndex == 0)
				{
					ShowPickers (true);
					EnablePickers (true);
					_med_strength_picker.Items.Add ("4mg");
					_med_strength_picker.Items.Add ("5mg");
					_med_strength_picker.Items.Add ("10mg");
					_med_strength_picker.Items.Add ("Other");

					_med_doses_picker.Items.Add ("28");
					_med_doses_picker.Items.Add ("Other");
				}
				else if(_med_name_picker.SelectedIndex == 1)
				{
					ShowPickers (false);
					_med_name.IsVisible = true;
					_med_doses.Text = "";
				}
				else
				{
					EnablePickers (false);
				}
			}
		}

		/// <summary>
		/// Called only from the constructor, after the name picker is filled.
		/// </summary>
		private void RestoreInputsState()
		{
			// A saved name choice of -1 means the answers came from the entries, so they are
			// copied back directly.
			if(main_page._med_name_picker_choice != -1)
			{
				_med_name_picker.SelectedIndex = main_page._med_name_picker_choice;

				// The entries are filled before Populate_strength_doses_pickers blanks doses. The
				// saved doses choice is then -1, because the doses picker had no items, so the
				// doses text is set again below.
				if (_med_name_picker.SelectedIndex == _med_name_picker.Items.Count-1)
				{
					ShowPickers (false);
					_med_name.IsVisible = true;
					_med_name.Text = main_page._selected_med_name;
					_med_strength.Text = main_page._selected_med_strength;
					_med_doses.Text = main_page._selected_med_total_doses.ToString();
				}

				Populate_strength_doses_pickers ();

				// A saved strength index re-selects it, and only its "Other" item brings back the
				// entry text. A saved -1 means the strength came from the entry.
				if (main_page._med_strength_picker_choice != -1)
				{
					_med_strength_picker.SelectedIndex = main_page._med_strength_picker_choice;
					if(_med_strength_picker.SelectedIndex == _med_strength_picker.Items.Count-1)
					{
						_med_strength.IsVisible = true;
						_med_strength.Text = main_page._selected_med_strength;
					}
				}
				else
				{
					_med_strength.IsVisible = true;
					_med_strength.Text = main_page._selected_med_strength;
				}

				if (main_page._med_doses_picker_choice != -1)
				{
					_med_doses_picker.SelectedIndex = main_page._med_doses_picker_choice;
					if(_med_doses_picker.SelectedIndex == _med_doses_picker.Items.Count-1)
					{
						_med_doses.IsVisible = true;
						_med_doses.Text = main_page._selected_med_total_doses.ToString();
					}
				}
				else
				{
					_med_doses.IsVisible = true;
					_med_doses.Text = main_page._selected_med_total_doses.ToString();
				}
			}
			else
			{
				_med_name.Text = main_page._selected_med_name;
				_med_strength.Text = main_page._selected_med_strength;
				_med_doses.Text = main_page._selected_med_total_doses.ToString();
			}

			// -1 is the saved "no dose count" marker and shows as a blank entry.
			if (_med_doses.Text == "-1") {
				_med_doses.Text = "";
			}

			// Next is recomputed here because the change handlers are not yet attached.
			_next.IsEnabled = InputsValid ();
		}

		/// <summary>
		/// For each of name, strength and doses there are three cases. With no picker selection,
		/// the entry text is saved with choice -1. With the last item ("Other") selected, the entry
		/// text is saved with its index. Otherwise the picker item text is saved with its index.
		/// </summary>
		private void SaveInputsState()
		{
			if(_med_name_picker.SelectedItem == null)
			{
				main_page._selected_med_name = _med_name.Text;
				main_page._med_name_picker_choice = -1;
			}
			else if(_med_name_picker.SelectedIndex == _med_name_picker.Items.Count-1)
			{
				main_page._selected_med_name = _med_name.Text;
				main_page._med_name_picker_choice = _med_name_picker.SelectedIndex;
			}
			else
			{
				main_page._selected_med_name = _med_name_picker.SelectedItem.ToString ();
				main_page._med_name_picker_choice = _med_name_picker.SelectedIndex;
			}

			if(_med_strength_picker.SelectedItem == null)
			{
				main_page._selected_med_strength = _med_strength.Text;
				main_page._med_strength_picker_choice = -1;
			}
			else if(_med_strength_picker.SelectedIndex == _med_strength_picker.Items.Count-1)
			{
				main_page._selected_med_strength = _med_strength.Text;
				main_page._med_strength_picker_choice = _med_strength_picker.SelectedIndex;
			}
			else
			{
				main_page._selected_med_strength = _med_strength_picker.SelectedItem.ToString ();
				main_page._med_strength_picker_choice = _med_strength_picker.SelectedIndex;
			}

			if(_med_doses_picker.SelectedItem == null)
			{
				// TryParse leaves 0 on failure, so the count is overwritten with -1, e.g. for an
				// empty entry.
				if (!Int32.TryParse (_med_doses.Text, out main_page._selected_med_total_doses)) {
					main_page._selected_med_total_doses = -1;
				}
				main_page._med_doses_picker_choice = -1;
			}
			else if(_med_doses_picker.SelectedIndex == _med_doses_picker.Items.Count-1)
			{
				if(!Int32.TryParse (_med_doses.Text, out main_page._selected_med_total_doses)){
					main_page._selected_med_total_doses = -1;
				}
				main_page._med_doses_picker_choice = _med_doses_picker.SelectedIndex;
			}
			else
			{
				// A fixed dose item such as "200" parses to 200.
				if(!Int32.TryParse (_med_doses_picker.SelectedItem.ToString (), out main_page._selected_med_total_doses))
				{
					main_page._selected_med_total_doses = -1;
				}
				main_page._med_doses_picker_choice = _med_doses_picker.SelectedIndex;
			}
		}
	}
}
