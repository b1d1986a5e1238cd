/*
 * Keeps a per-user history of tracker names and sources already seen, stored as two string-list
 * parameters in the data model, and adds widget entries to each configured dashboard when
 * something new shows up. EnsureWidgetsFor builds widget descriptors grouped by dashboard name,
 * then after a 200 ms delay hands them to AddWidgets on the main thread. AddWidgets merges them
 * into the JSON list saved under each dashboard's SaveKey, skipping any whose Type and Tracker
 * pair is already present. History is reloaded at construction, when either history parameter
 * changes, and on user change; LoadHistory does nothing while logged out.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SelviTro;

namespace Miberio
{
	/// <summary>
	/// Dashboard linker.
	/// </summary>
	public class DashboardLinker : IParamSubscriber, IUserChangedSubscriber
	{
		// histories
		HashSet<string> tracker_links_;
		HashSet<string> source_links_;
		HashSet<string> builtin_types_; // holds name of builtin types

		// current setup
		List<DashboardDefinition> setup_;

		/// <summary>
		/// Initializes a new instance of the <see cref="Miberio.DashboardLinker"/> class.
		/// </summary>
		/// <param name="setup">Setup.</param>
		public DashboardLinker(List<DashboardDefinition> setup) {
			setup_ = setup;

			MessageCenterUtils.ParamsUpdated (this);
			// Tracker names in this set take the WidgetsByTracker path in EnsureWidgetsFor; all
			// other names are treated as custom trackers.
			builtin_types_ = new HashSet<string>(MetaData.AllMetadataTypes());

			LoadHistory ();
		}

		/// <summary>
		/// Paramses the updated.
		/// </summary>
		/// <param name="names">Names.</param>
		public void ParamsUpdated (ISet<string> names) {
			// A null set means any parameter may have changed, so history is reloaded
			// unconditionally.
			if (names == null || names.Contains("user-app-dash-link-record") || names.Contains("user-app-dash-link-source"))
				LoadHistory ();
		}
		void LoadHistory() {
			if (!CommonApp.CurrentCommonApp.getDataModel().IsLoggedIn ())
				return;
			var list = CommonApp.CurrentCommonApp.getDataModel ().GetObjectParameter<List<string>> ("user-app-dash-link-record");
			if (list != null)
				tracker_links_ = new HashSet<string> (list);
			else
				tracker_links_ = new HashSet<string> ();
			var slist = CommonApp.CurrentCommonApp.getDataModel ().GetObjectParameter<List<string>> ("user-app-dash-link-source");
			if (slist != null)
				source_links_ = new HashSet<string>(slist);
			else
				source_links_ = new HashSet<string> ();
		}
		/// <summary>
		/// Writes both sets back as lists under the same keys LoadHistory reads.
		/// </summary>
		void SaveHistory() {
			var list = new List<string> (tracker_links_);
			CommonApp.CurrentCommonApp.getDataModel ().SetObjectParameter<List<string>> ("user-app-dash-link-record", list);
			var slist = new List<string> (source_links_);
			CommonApp.CurrentCommonApp.getDataModel ().SetObjectParameter<List<string>> ("user-app-dash-link-source", slist);
		}

		/// <summary>
		/// Ensures the widgets for.
		/// </summary>
		/// <param name="trackers">Trackers.</param>
		/// <param name="source">Source.</param>
		public void EnsureWidgetsFor(IList<string> trackers, string source) {
			// Loads lazily in case the constructor ran while logged out.
			if (tracker_links_ == null || source_links_ == null)
				LoadHistory ();

			// Maps dashboard Name to the widget descriptors to append; one list per dashboard,
			// shared by the tracker and source passes.
			var all_new_trackers = new Dictionary<string, List<Dictionary<string,object>>> ();
			// handle trackers first
			foreach (var name in trackers) {
				// Only trackers not yet in history produce widgets, so each tracker adds its
				// widgets once per user.
				if (!tracker_links_.Contains(name)) {
					// need to record
					tracker_links_.Add (name);
					// Persists right away, before the delayed AddWidgets runs.
					SaveHistory ();

					// some tracker not in it - so add it to all trackers with widget
					foreach (var setup in setup_) {
						List<Dictionary<string, object>> dd = null;
						if (!all_new_trackers.TryGetValue (setup.Name, out dd)) {
							dd = new List<Dictionary<string, object>> ();
							all_new_trackers [setup.Name] = dd;
						}

						if (builtin_types_.Contains (name)) {
							if (setup.WidgetsByTracker != null && setup.WidgetsByTracker.ContainsKey (name)) {
								foreach (var t in setup.WidgetsByTracker[name]) {
									dd.Add (new Dictionary<string, object> { { "Type", t.Name }});
								}
							}
						} else {
							if (setup.CustomWidgets != null) {
								var meta = CommonApp.CurrentCommonApp.getDataModel ().FindMetadata (name);
								// A custom tracker gets widgets only if its metadata is found with
								// a positive CustomId, which is stored as the widget's Tracker.
								if (meta != null && meta.CustomId > 0) {
									foreach (var t in setup.CustomWidgets) {
										dd.Add (new Dictionary<string, object> { { "Type", t.Name }, { "Tracker", meta.CustomId }});
									}
								}
							}
						}
					}
				}
			}
			if (!String.IsNullOrEmpty (source)) {
				if (!source_links_.Contains (source)) {
					source_links_.Add (source);
					SaveHistory ();
				}
				// Unlike trackers, source widgets are gathered on every call, even for a known
				// source; AddWidgets' duplicate check keeps the dashboards from growing.
				foreach (var setup in setup_) {
					if (setup.WidgetsBySource != null) {
						List<Dictionary<string, object>> dd = null;
						if (!all_new_trackers.TryGetValue (setup.Name, out dd)) {
							dd = new List<Dictionary<string, object>> ();
							all_new_trackers [setup.Name] = dd;
						}
						if (setup.WidgetsBySource.ContainsKey (source)) {
							foreach (var t in setup.WidgetsBySource[source]) {
								dd.Add (new Dictionary<string, object> { { "Type", t.Name }});
							}
						}
					}
				}
			}

			// process all we have found
			System.Threading.Tasks.Task.Delay(200).ContinueWith((arg) => {
				// AddWidgets reads and writes dashboard parameters, so it is queued onto the UI
				// thread after a 200 ms delay.
				Xamarin.Forms.Device.BeginInvokeOnMainThread(() => AddWidgets (all_new_trackers));
			});
		}

		/// <summary>
		/// Builds the duplicate key: Type "A" with Tracker 7 gives "A-7", Type "A" alone gives "A".
		/// Convert.ToString gives the same digits whether Tracker is a number read back from JSON
		/// or the int CustomId.
		/// </summary>
		string GetHash(Dictionary<string,object> w) {
			var hash_val = Convert.ToString (w ["Type"]);
			if (w.ContainsKey ("Tracker"))
				hash_val += "-" + Convert.ToString(w["Tracker"]);
			return hash_val;
		}

		void AddWidgets(Dictionary<string,List<Dictionary<string,object>>> widgets) {
			// iterate so we go with setup order
			if (widgets == null || widgets.Count == 0)
				return;
			// Walks setup_ rather than the dictionary so dashboards are updated in configuration
			// order.
			foreach(var setup in setup_) {
				List<Dictionary<string,object>> dd = null;
				if (widgets.TryGetValue(setup.Name, out dd)) {
					var key = setup.SaveKey;
					// Falls back to setup.Default when nothing is saved; an unparsable-to-null
					// result starts an empty list.
					var curr_dashboard = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(CommonApp.CurrentCommonApp.getDataModel ().GetParameter (key, setup.Default));
					if (curr_dashboard == null) {
						curr_dashboard = new List<Dictionary<string, object>> ();
					}
					// make sure all exist and such - probably done in summary too, but can change there as well
					// so we ahve to weed out duplictes
					var known = new HashSet<string>();
					foreach (var t in curr_dashboard) {
						known.Add (GetHash (t));
					}
					foreach (var t in dd) {
						var hash = GetHash (t);
						// Adding the new hash to known also drops duplicates within the same
						// batch.
						if (!known.Contains (hash)) {
							curr_dashboard.Add (t);
							known.Add (hash);
						}
					}

					var s = Newtonsoft.Json.JsonConvert.SerializeObject (curr_dashboard);
					CommonApp.CurrentCommonApp.getDataModel().SetParameter (key, s);
				}
			}
		}

		/// <summary>
		/// Users the changed.
		/// </summary>	
		public void UserChanged() {
			LoadHistory ();
		}
	}
}
