/*
 * Edits one of three alarms stored in a settings page: an on/off switch, a time, and seven day
 * switches packed into a 7-bit mask. Update copies the chosen alarm's stored values into the
 * controls. Each handler sends an edit back through the page's Set_AlarmN methods, choosing the
 * method by alarm number. The constructor attaches the enable and time handlers, calls Update, and
 * derives the weekday and weekend switches. Only after that does it attach the day, weekday and
 * weekend handlers, so filling the controls at load does not rewrite the mask.
 */
using System;
using System.Text;

using Xamarin.Forms;

using SelviTro;

namespace Miberio
{
  public partial class BuddyBand2Settings_AlarmView : ContentView
  {
    /// <summary>
    /// Page that owns the alarm settings; Update reads from its Settings and the handlers write
    /// through its Set_AlarmN methods.
    /// </summary>
    private BuddyBand2SettingsView main_page_;
    /// <summary>
    /// Picks which alarm this view edits; only 1, 2 and 3 match a branch, and any other value
    /// leaves the controls unfilled and sends no edits.
    /// </summary>
    private int alarm_number_;

    public BuddyBand2Settings_AlarmView( BuddyBand2SettingsView main_page, int alarm_number)
    {
      main_page_ = main_page;
      alarm_number_ = alarm_number;

      Resources = Theme.GetResourceDictionary();

      //Required for XAML to work.
      InitializeComponent();

      _mon_t.Text = Vernacular.Catalog.GetString( "Monday");
      _tue_t.Text = Vernacular.Catalog.GetString( "Tuesday");
      _wed_t.Text = Vernacular.Catalog.GetString( "Wednesday");
      _thu_t.Text = Vernacular.Catalog.GetString( "Thursday");
      _fri_t.Text = Vernacular.Catalog.GetString( "Friday");
      _sat_t.Text = Vernacular.Catalog.GetString( "Saturday");
      _sun_t.Text = Vernacular.Catalog.GetString( "Sunday");
      _wday_t.Text = Vernacular.Catalog.GetString( "Weekdays");
      _wend_t.Text = Vernacular.Catalog.GetString( "Weekends");

      _alarm_title.Text = String.Format( "Alarm {0}", alarm_number.ToString());

      _enabled.Toggled += ( sender, e) =>
      {
        if ( alarm_number_ == 1)
        {
          main_page_.Set_Alarm1Enable( _enabled.IsToggled);
        }

        if ( alarm_number_ == 2)
        {
          main_page_.Set_Alarm2Enable( _enabled.IsToggled);
        }

        if ( alarm_number_ == 3)
        {
          main_page_.Set_Alarm3Enable( _enabled.IsToggled);
        }
      };

      // PropertyChanged fires for every property of the time control, not just Time, so the
      // current time is sent to the page on any such change, including the Time that Update sets.
      _time.PropertyChanged += ( sender, e) =>
      {
        if ( alarm_number_ == 1)
        {
          main_page_.Set_Alarm1Time( _time.Time);
        }

        if ( alarm_number_ == 2)
        {
          main_page_.Set_Alarm2Time( _time.Time);
        }

        if ( alarm_number_ == 3)
        {
          main_page_.Set_Alarm3Time( _time.Time);
        }
      };

      // Done only leaves the view; each edit has already been sent to the page when its control
      // changed.
      _done.Clicked += (object sender, EventArgs e) =>
      {
        CommonApp.CurrentCommonApp.PopDirect();
      };

      // Runs after the enable and time handlers are attached, so filling those controls sends the
      // loaded values back to the page. The day handlers are not attached yet, so no mask is
      // written here.
      Update();

      // The weekday switch is turned on at load only when all five of Monday to Friday are set, so
      // a mask of 0x0F with Friday clear leaves it off. Its handler is attached later, so setting
      // it here does not rewrite the days.
      if ( _mon_enabled.IsToggled && _tue_enabled.IsToggled && _wed_enabled.IsToggled
        && _thu_enabled.IsToggled && _fri_enabled.IsToggled)
      {
        _wday_enabled.IsToggled = true;
      }

      if ( _sat_enabled.IsToggled && _sun_enabled.IsToggled)
      {
        _wend_enabled.IsToggled = true;
      }

      _mon_enabled.Toggled += ( sender, e) =>
      {
        SetMask( alarm_number);
      };

      _tue_enabled.Toggled += ( sender, e) =>
      {
        SetMask( alarm_number);
      };

      _wed_enabled.Toggled += ( sender, e) =>
      {
        SetMask( alarm_number);
      };

      _thu_enabled.Toggled += ( sender, e) =>
      {
        SetMask( alarm_number);
      };

      _fri_enabled.Toggled += ( sender, e) =>
      {
        SetMask( alarm_number);
      };

      _sat_enabled.Toggled += ( sender, e) =>
      {
        SetMask( alarm_number);
      };

      _sun_enabled.Toggled += ( sender, e) =>
      {
        SetMask( alarm_number);
      };

      // Copies the weekday switch to all five day switches. Each one that changes fires its own
      // handler and SetMask, then SetMask runs once more on the final state; turning it off clears
      // all five.
      _wday_enabled.Toggled += ( sender, e) =>
      {
        _mon_enabled.IsToggled = _wday_enabled.IsToggled;
        _tue_enabled.IsToggled = _wday_enabled.IsToggled;
        _wed_enabled.IsToggled = _wday_enabled.IsToggled;
        _thu_enabled.IsToggled = _wday_enabled.IsToggled;
        _fri_enabled.IsToggled = _wday_enabled.IsToggled;

        SetMask( alarm_number);
      };

      // Same as the weekday switch, for Saturday and Sunday.
      _wend_enabled.Toggled += ( sender, e) =>
      {
        _sat_enabled.IsToggled = _wend_enabled.IsToggled;
        _sun_enabled.IsToggled = _wend_enabled.IsToggled;

        SetMask( alarm_number);
      };
    }

    /// <summary>
    /// Builds the day mask with Monday in bit 0 through Sunday in bit 6 and sends it for the given
    /// alarm; for example, Monday, Wednesday and Saturday give 1 + 4 + 32 = 37. A number other than
    /// 1 to 3 builds the mask but sends nothing.
    /// </summary>
    private void SetMask( int number)
    {
      UInt16 mask = 0;

      if ( _mon_enabled.IsToggled)
      {
        mask |= ( 1 << 0);
      }

      if ( _tue_enabled.IsToggled)
      {
        mask |= ( 1 << 1);
      }

      if ( _wed_enabled.IsToggled)
      {
        mask |= ( 1 << 2);
      }

      if ( _thu_enabled.IsToggled)
      {
        mask |= ( 1 << 3);
      }

      if ( _fri_enabled.IsToggled)
      {
        mask |= ( 1 << 4);
      }

      if ( _sat_enabled.IsToggled)
      {
        mask |= ( 1 << 5);
      }

      if ( _sun_enabled.IsToggled)
      {
        mask |= ( 1 << 6);
      }

      if ( number == 1)
      {
        main_page_.Set_Alarm1Mask( mask);
      }

      if ( number == 2)
      {
        main_page_.Set_Alarm2Mask( mask);
      }

      if ( number == 3)
      {
        main_page_.Set_Alarm3Mask( mask);
      }
    }

    /// <summary>
    /// Reloads the controls for this alarm from main_page_.Settings, decoding the mask with the bit
    /// layout SetMask writes; bits above 6 are ignored. The weekday and weekend switches are not
    /// recomputed here. Once the constructor has attached the day handlers, each day switch this
    /// changes runs SetMask in turn.
    /// </summary>
    public void Update()
    {
      if ( alarm_number_ == 1)
      {
        _enabled.IsToggled = main_page_.Settings.Alarm1Enable;
        _time.Time = main_page_.Settings.Alarm1Time;

        _mon_enabled.IsToggled = ( main_page_.Settings.Alarm1Mask & ( 1 << 0)) != 0;
        _tue_enabled.IsToggled = ( main_page_.Settings.Alarm1Mask & ( 1 << 1)) != 0;
        _wed_enabled.IsToggled = ( main_page_.Settings.Alarm1Mask & ( 1 << 2)) != 0;
        _thu_enabled.IsToggled = ( main_page_.Settings.Alarm1Mask & ( 1 << 3)) != 0;
        _fri_enabled.IsToggled = ( main_page_.Settings.Alarm1Mask & ( 1 << 4)) != 0;
        _sat_enabled.IsToggled = ( main_page_.Settings.Alarm1Mask & ( 1 << 5)) != 0;
        _sun_enabled.IsToggled = ( main_page_.Settings.Alarm1Mask & ( 1 << 6)) != 0;
      }

      if ( alarm_number_ == 2)
      {
        _enabled.IsToggled = main_page_.Settings.Alarm2Enable;
        _time.Time = main_page_.Settings.Alarm2Time;

        _mon_enabled.IsToggled = ( main_page_.Settings.Alarm2Mask & ( 1 << 0)) != 0;
        _tue_enabled.IsToggled = ( main_page_.Settings.Alarm2Mask & ( 1 << 1)) != 0;
        _wed_enabled.IsToggled = ( main_page_.Settings.Alarm2Mask & ( 1 << 2)) != 0;
        _thu_enabled.IsToggled = ( main_page_.Settings.Alarm2Mask & ( 1 << 3)) != 0;
        _fri_enabled.IsToggled = ( main_page_.Settings.Alarm2Mask & ( 1 << 4)) != 0;
        _sat_enabled.IsToggled = ( main_page_.Settings.Alarm2Mask & ( 1 << 5)) != 0;
        _sun_enabled.IsToggled = ( main_page_.Settings.Alarm2Mask & ( 1 << 6)) != 0;
      }

      if ( alarm_number_ == 3)
      {
        _enabled.IsToggled = main_page_.Settings.Alarm3Enable;
        _time.Time = main_page_.Settings.Alarm3Time;

        _mon_enabled.IsToggled = ( main_page_.Settings.Alarm3Mask & ( 1 << 0)) != 0;
        _tue_enabled.IsToggled = ( main_page_.Settings.Alarm3Mask & ( 1 << 1)) != 0;
        _wed_enabled.IsToggled = ( main_page_.Settings.Alarm3Mask & ( 1 << 2)) != 0;
        _thu_enabled.IsToggled = ( main_page_.Settings.Alarm3Mask & ( 1 << 3)) != 0;
        _fri_enabled.IsToggled = ( main_page_.Settings.Alarm3Mask & ( 1 << 4)) != 0;
        _sat_enabled.IsToggled = ( main_page_.Settings.Alarm3Mask & ( 1 << 5)) != 0;
        _sun_enabled.IsToggled = ( main_page_.Settings.Alarm3Mask & ( 1 << 6)) != 0;
      }

    }
  }
}
