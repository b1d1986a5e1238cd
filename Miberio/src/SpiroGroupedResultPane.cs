using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Miberio {
/// <summary>
/// The blows of one spirometry session, one line each, graded as a whole the ATS/ERS way:
/// A three acceptable blows whose best two agree within 150 ml, B two within 150 ml, C within
/// 200 ml, D within 250 ml, E two further apart or a single acceptable blow, U only usable blows,
/// F none. FEV1 and FVC are graded apart and the worse grade is the session's.
/// </summary>
public class SpiroGroupedResultPane : StackLayout {

  private DateTime start_date_;
  private Guid session_guid_ = Guid.NewGuid();
  private Func<string> get_device_id_;
  private bool sorted_;
  private SortedDictionary<int, SpiroResult> results_ = new SortedDictionary<int, SpiroResult>();
  private Dictionary<int, string> warnings_ = new Dictionary<int, string>();
  private StackLayout rows_ = new StackLayout() { Spacing = 5, Padding = new Thickness(15, 5) };

  public SpiroGroupedResultPane(DateTime start_date, Func<string> get_device_id, bool sorted) {
    start_date_ = start_date;
    get_device_id_ = get_device_id;
    sorted_ = sorted;
    Children.Add(rows_);
  }

  public char combined_grade { get { return GetCombinedGrade(); } }
  public int total_blows { get { return results_.Count; } }

  /// <summary>
  /// What the user is asked to do next to raise the grade; empty at grade A.
  /// </summary>
  public string improvement {
    get {
      char g = GetCombinedGrade();
      if (g == 'A')
        return "";
      int acceptable = results_.Values.Count(r => r.IsAcceptableForFEV1());
      if (acceptable < 3)
        return string.Format("{0} more good blow(s) needed.", 3 - acceptable);
      return "Try to match your best blow.";
    }
  }

  /// <summary>
  /// Starts a new session at now. Stored sessions keep only their best values, not their blows, so
  /// no earlier blow is brought back and no time is left of an earlier session.
  /// </summary>
  public int ReInitialise(DateTime now, int max_session_gap, DataModel model, char min_grade) {
    start_date_ = now;
    session_guid_ = Guid.NewGuid();
    results_.Clear();
    warnings_.Clear();
    Refresh();
    return 0;
  }

  public DateTime getLastDate() {
    return results_.Count == 0 ? start_date_ : results_.Values.Max(r => r.ts);
  }

  public bool hasWarnings() {
    return warnings_.Values.Any(w => !string.IsNullOrEmpty(w));
  }

  public void addResult(int index_on_device, SpiroResult result, string baduserwarning) {
    results_[index_on_device] = result;
    warnings_[index_on_device] = baduserwarning;
    Refresh();
  }

  public void addWaveform(int index_on_device, List<double[]> waveform) {
    SpiroResult r;
    if (results_.TryGetValue(index_on_device, out r)) {
      r.wave = waveform;
      Refresh();
    }
  }

  public char GetCombinedGrade() {
    var blows = results_.Values.ToList();
    double best_fvc = blows.Where(r => r.IsUsableForFVC()).Select(r => r.fvc).DefaultIfEmpty(double.NaN).Max();
    char fev1 = Grade(blows.Where(r => r.IsAcceptableForFEV1()).Select(r => r.fev1), blows.Any(r => r.IsUsableForFEV1()));
    char fvc = Grade(blows.Where(r => r.IsAcceptableForFVC(best_fvc)).Select(r => r.fvc), blows.Any(r => r.IsUsableForFVC()));
    return Rank(fev1) >= Rank(fvc) ? fev1 : fvc;
  }

  /// <summary>
  /// The grade of one measure from the values of its acceptable blows (litres).
  /// </summary>
  public static char Grade(IEnumerable<double> acceptable, bool any_usable) {
    var values = acceptable.OrderByDescending(v => v).ToList();
    if (values.Count == 0)
      return any_usable ? 'U' : 'F';
    if (values.Count == 1)
      return 'E';
    double diff = values[0] - values[1];
    if (diff <= 0.150)
      return values.Count >= 3 ? 'A' : 'B';
    if (diff <= 0.200)
      return 'C';
    if (diff <= 0.250)
      return 'D';
    return 'E';
  }

  static int Rank(char grade) {
    return "ABCDEUF".IndexOf(grade);
  }

  /// <summary>
  /// Each blow's FVC with whether it is acceptable, in blow order or largest first when sorted.
  /// </summary>
  public List<KeyValuePair<double, bool>> GetFVCResults() {
    IEnumerable<SpiroResult> blows = results_.Values;
    double best_fvc = blows.Where(r => r.IsUsableForFVC()).Select(r => r.fvc).DefaultIfEmpty(double.NaN).Max();
    if (sorted_)
      blows = blows.OrderByDescending(r => r.fvc);
    return blows.Select(r => new KeyValuePair<double, bool>(r.fvc, r.IsAcceptableForFVC(best_fvc))).ToList();
  }

  /// <summary>
  /// Stores the session's best PEF, FEV1 and FVC when its grade reaches min_grade, as the session's
  /// one event: a second save of the session writes nothing more.
  /// </summary>
  public bool savePane(DataModel model, char min_grade) {
    if (results_.Count == 0 || !SpiroConstants.gradeBetterThanOrEqual(GetCombinedGrade(), min_grade))
      return false;
    var blows = results_.Values;
    var values = new Dictionary<string, object>() {
      { "Peak-Flow", blows.Max(r => r.pef) },
      { "Forced-Exhalation-Volume", blows.Max(r => r.fev1) },
      { "FVC", blows.Max(r => r.fvc) },
    };
    model.SetData(SpiroConstants.SourceFromId(get_device_id_()), session_guid_, start_date_, getLastDate(), null, values, true);
    return true;
  }

  private void Refresh() {
    Device.BeginInvokeOnMainThread(() => {
      rows_.Children.Clear();
      foreach (var kv in results_) {
        rows_.Children.Add(new Label() {
          Text = string.Format("Blow {0}: FEV1 {1:F2} L, FVC {2:F2} L, PEF {3:F0} L/min", kv.Key, kv.Value.fev1, kv.Value.fvc, kv.Value.pef),
          TextColor = Color.White, FontSize = 16
        });
        string w;
        if (warnings_.TryGetValue(kv.Key, out w) && !string.IsNullOrEmpty(w))
          rows_.Children.Add(new Label() { Text = w, TextColor = Color.White, FontAttributes = FontAttributes.Italic, FontSize = 14 });
      }
    });
  }
}
}
