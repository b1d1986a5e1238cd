/*
 * Wraps a grouped spirometry result pane under a "Save this result" checkbox so the user can
 * choose per group whether it is kept. The checkbox starts unchecked and disabled. addWaveform
 * forwards the curve to the inner pane, pre-checks the box when the combined grade meets the
 * desired grade with no warnings, and then enables it. Ticking the box by hand on a result with
 * warnings asks for confirmation, and savePane asks the inner pane to save only when the box is
 * checked.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Miberio {
public class SpiroCheckedGroupResultPane : StackLayout {

  private CheckBox checkbox_;
  private SpiroGroupedResultPane inner_;
  private bool enable_warning_;
  private StackLayout checkbox_container_;

  public SpiroCheckedGroupResultPane(DateTime start_date, Func<string> get_device_id) {
    BackgroundColor = Colors.A8_PINK_X;
    Padding = new Thickness(0, 5, 0, 0);
    Orientation = StackOrientation.Vertical;
    checkbox_ = new CheckBox() { Color = Color.White, Margin = new Thickness(15, 0, -5, 0) } ;
    checkbox_.Scale = 1.5;
    inner_ = new SpiroGroupedResultPane(start_date, get_device_id, false);
    checkbox_container_ = new StackLayout() {
      Orientation = StackOrientation.Horizontal
    };
    checkbox_container_.Children.Add(checkbox_);
    checkbox_container_.Children.Add(new Label() { Text = "Save this result", VerticalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment=TextAlignment.Center, 
                                                   TextColor = Color.White, FontAttributes=FontAttributes.Bold });

    Children.Add(checkbox_container_);
    Children.Add(inner_);
    // The handler is attached after this initial state is set, so this assignment raises no
    // prompt.
    checkbox_.IsChecked = false;
    checkbox_.IsEnabled = false;
    checkbox_.CheckedChanged += Checkbox__CheckedChanged;
  }

  public DateTime getLastDate() {
    return inner_.getLastDate();
  }

  private async void Checkbox__CheckedChanged(object sender, CheckedChangedEventArgs e) {
    // enable_warning_ is false while addWaveform sets the box itself, so only user ticks (e.Value
    // true) on a result with warnings reach the prompt. Clearing the box on "No" re-fires this
    // handler with e.Value false, which asks nothing.
    if (enable_warning_ && e.Value && inner_.hasWarnings()) {
      var ans = await CommonApp.CurrentCommonApp.DisplayAlert2("Warning", "There may be problems with this reading.  Are you sure you want to save it?", "Yes", "No");
      if (!ans) {
        checkbox_.IsChecked = false;
      }
    }
  }

  public void addWaveform(int index_on_device, List<double[]> waveform, char desired_grade) {
    enable_warning_ = false;
    inner_.addWaveform(index_on_device, waveform);
    if (SpiroConstants.gradeBetterThanOrEqual(inner_.combined_grade, desired_grade) && !inner_.hasWarnings()) {
      checkbox_.IsChecked = true;
    } else {
      checkbox_.IsChecked = false;
    }
    checkbox_.IsEnabled = true;
    enable_warning_ = true;
  }

  public void addResult(int index_on_device, SpiroResult result, string baduserwarning) {
    inner_.addResult(index_on_device, result, baduserwarning);
  }

  /// <summary>
  /// Short-circuits: an unchecked box returns false without calling the inner pane's save.
  /// </summary>
  public bool savePane(DataModel model, char min_grade) {
    // this checks for saveability
    return checkbox_.IsChecked && inner_.savePane(model, min_grade);
  }

}

}
