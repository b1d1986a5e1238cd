/*
 * Lets the user pick a Bluetooth blood pressure monitor and passes the choice to a setup state
 * object. Reset switches between scan mode, which clears the list and shows a loading indicator,
 * and a mode that shows instructions and a change button. While scanning, each reported device is
 * appended to the list. Picking one, from the list or from a cell's button, hides the list and
 * shows the preparing view before calling MonitorSelected. The change button asks for confirmation
 * before calling the state's OnButton1.
 */
namespace Miberio
{
  using System;
  using Xamarin.Forms;
  using Xamarin.Forms.Xaml;
  using System.Collections.ObjectModel;

  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class BloodPressure2TakeReading : StackLayout
  {
    #region Private Properties

    /// <summary>
    /// Bound as the list's ItemsSource in the constructor, so Add and Clear here update the visible
    /// list directly.
    /// </summary>
    ObservableCollection<DiscoveredBloodPressure2x> source_ = new ObservableCollection<DiscoveredBloodPressure2x>();

    #endregion

    public BloodPressure2TakeReading(BluetoothBloodPressure2State_Setup _state)
    {
      state_ = _state;

      this.InitializeComponent();
      this._list.ItemsSource = source_;

      this._list.ItemSelected += (object sender, SelectedItemChangedEventArgs e) => {
        // Selection events can arrive with a null item, for example when the selection is cleared,
        // and those are ignored.
        if(e.SelectedItem == null) return;
        _loading.IsVisible = false;
        _list_container.IsVisible = false;
        _prepping.IsVisible = true;
        _state.MonitorSelected((e.SelectedItem as DiscoveredBloodPressure2x));
      };

      this._changebtn.Clicked += async (object sender, EventArgs e) => {

        if(await CommonApp.CurrentCommonApp.DisplayAlert2
           (
             Vernacular.Catalog.GetString("Forget this monitor?"),
             Vernacular.Catalog.GetString("You will have to re-connect this or a different monitor to the Miberio app if you wish to measure your blood pressure again"),
             Vernacular.Catalog.GetString("Forget"),
             Vernacular.Catalog.GetString("Cancel")
           )
        )
        {
          _state.OnButton1();
        }
      };
    }

    public void OnCellClicked(object sender, EventArgs e)
    {
      // The button's CommandParameter holds a device Identifier. Only the first item with that
      // Identifier is chosen, and nothing changes if none matches.
      string _name = (string)((Button)sender).CommandParameter;
      foreach(object i in this._list.ItemsSource)
      {
        if((i as DiscoveredBloodPressure2x).Identifier == _name)
        {
          _loading.IsVisible = false;
          _list_container.IsVisible = false;
          _prepping.IsVisible = true;
          state_.MonitorSelected((i as DiscoveredBloodPressure2x));

          break;
        }
      }
    }

    public void Reset(bool scan_mode)
    {
      scan_mode_ = scan_mode;
      if(scan_mode_)
      {
        source_.Clear();
        _instruction.IsVisible = false;
        _change_container.IsVisible = false;
        _loading.IsVisible = true;
        _list_container.IsVisible = false;
        _prepping.IsVisible = false;
      }
      else
      {
        _instruction.IsVisible = true;
        _change_container.IsVisible = true;
        _loading.IsVisible = false;
        _list_container.IsVisible = false;
        _prepping.IsVisible = false;
      }
    }

    public void AddBloodPressure2(DiscoveredBloodPressure2x device)
    {
      // Devices reported outside scan mode are dropped, not queued.
      if(scan_mode_)
      {
        _instruction.IsVisible = false;
        _loading.IsVisible = false;
        _list_container.IsVisible = true;
        _prepping.IsVisible = false;

        source_.Add(device);
      }
    }

    /// <summary>
    /// Starts false, so devices are ignored until Reset(true) is called.
    /// </summary>
    bool scan_mode_ = false;

    BluetoothBloodPressure2State_Setup state_;

  }
}
