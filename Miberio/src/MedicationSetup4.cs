/*
 * Shows one step of a medication setup flow, where the user can turn on a reminder that fires at a
 * chosen remaining-dose count. The picker's choices are derived from the parent page's total dose
 * count. The reminder state lives in the parent page's `_selected_med_reminder` field, where -1
 * means no reminder. That field is read back into the controls on construction and written on Next
 * or Back before control returns to the parent.
 */
using System;
using Xamarin.Forms;
using Vernacular.Xaml;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    
public partial class MedicationSetup4 : Xamarin.Forms.ScrollView
{	
	private MedicationSetup main_page;

    public string Title 
	{
		get { return Vernacular.Catalog.GetString ("Prescription recurrence"); }
	}

	public MedicationSetup4(MedicationSetup _main_page)
	{			
        Resources = Theme.GetResourceDictionary ();

		main_page = _main_page;

		InitializeComponent ();

        // Adjust dose counters

        int remaining_dose = -1;

        remaining_dose = _main_page._selected_med_total_doses;

        // Sets the picker step to the hundreds of doses times ten, with a floor of 1. For example,
        // 250 rounds to 2 and gives 20, while 40 rounds to 0 and gives 1.
        int notify_every = (int)Math.Round(remaining_dose / 100.0) * 10;
        if (notify_every == 0)
        {
            notify_every = 1;
        }

        // Values stay strictly below the total, so 250 yields 20, 40, and so on up to 240.
        for (int i = notify_every; i < remaining_dose; i += notify_every)
        {
            _reminder_picker.Items.Add(i.ToString());
        }

        // Initialize inputs state

        _reminder_picker.SelectedIndex = 0;

        // Runs after the picker is filled so the restored string can match one of its items.
        RestoreInputsState();

        _reminder_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        _reminder_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 50 });
        _reminder_grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

        // React to user input

        _reminder_switch.Toggled += delegate
        {
            // Flipping visibility relies on the switch and the panel starting in sync, which
            // `RestoreInputsState` ensures.
            _reminder_period.IsVisible = !_reminder_period.IsVisible;
        };

        _next.Clicked += delegate 
		{
            Unfocus ();

			// The continuation runs off the UI thread, so the save and the navigation are
			// marshalled back onto the main thread.
			Task.Delay (500).ContinueWith (t => 
			{
				Device.BeginInvokeOnMainThread(() => {
					SaveInputsState();
		        	_main_page.SetupComplete ();
				});
			});
		};

        _back.Clicked += delegate 
		{
            SaveInputsState();
        	_main_page.Page3SetupNew ();
		};
	}

    private void SaveInputsState()
    {
        if (_reminder_switch.IsToggled)
        {
            // `TryParse` writes straight into the parent's field, and a failed parse is
            // overwritten with -1.
            if (_reminder_picker.SelectedItem == null || !int.TryParse(_reminder_picker.SelectedItem.ToString(), out main_page._selected_med_reminder))
            {
                main_page._selected_med_reminder = -1;
            }
        }
        else
        {
            main_page._selected_med_reminder = -1;
        }
    }

    private void RestoreInputsState()
    {
        if (main_page._selected_med_reminder != -1)
        {
            _reminder_switch.IsToggled = true;
            _reminder_period.IsVisible = true;

            _reminder_picker.SelectedItem = main_page._selected_med_reminder.ToString();
        }
        else
        {
            _reminder_switch.IsToggled = false;
            _reminder_period.IsVisible = false;
        }
    }

}


}
