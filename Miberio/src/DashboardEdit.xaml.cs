using Xamarin.Forms;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Miberio
{
	/// <summary>
	/// Page used to remove widgets that are already on a dashboard.
	/// </summary>
	public partial class DashboardEdit : StackLayout, IParamSubscriber
	{
		readonly string _remove = Vernacular.Catalog.GetString("Remove");
		readonly Color _header_text_color = Theme.GetTheme().PageHeaderTextColor;
		readonly Color _page_text_color = Theme.GetTheme().PageTextColor;
		List<Dictionary<string, object>> dash_rep_;
		WidgetFactory factory_;
		DashboardDefinition dash_;
		bool have_widgets;

		/// <summary>
		/// This constructor for dash edit used when user trigger to edit dashboard and has access to do so.
		/// </summary>
		/// <param name="factory">Factory.</param>
		/// <param name="dash">Dash.</param>
		public DashboardEdit (WidgetFactory factory, DashboardDefinition dash)
		{
			factory_ = factory;
			dash_ = dash;
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();
			MessageCenterUtils.ParamsUpdated (this);
			var dash_json = CommonApp.CurrentCommonApp.getDataModel ().GetParameter (dash_.SaveKey, dash_.Default);
			// dash_rep_ may be null if the stored JSON is the literal null; Update_grid then shows
			// no rows.
			dash_rep_ = JsonConvert.DeserializeObject<List<Dictionary<string, object>>> (dash_json);
			Update_grid ();
			ShowMessageIfEmpty ();
			// Done stays disabled until a widget is removed.
			_done.IsEnabled = false;
		}

		/// <summary>
		/// On reciving info that a parameter being watched has been updated, it checks if the updated parameter is the 'dashboard' being watched and updates its view when so.
		/// </summary>
		/// <param name="names">Names of the parameters that were updated.</param>
		public void ParamsUpdated (ISet<string> names)
		{
			// A null set is treated as "anything may have changed" and forces a rebuild.
			if (names ==null || names.Contains(dash_.SaveKey)) {
					var dash_json = CommonApp.CurrentCommonApp.getDataModel ().GetParameter (dash_.SaveKey, dash_.Default);
					dash_rep_ = JsonConvert.DeserializeObject<List<Dictionary<string, object>>> (dash_json);
					Update_grid();
			}
		}

		/// <summary>
		/// Title of the view that shows the active widgets.
		/// </summary>
		public string Title {
			get { return Vernacular.Catalog.GetString ("Dashboard Edit"); }
		}

		/// <summary>
		/// Method that would create widgets' definition and include an action to remove widgets which are active.
		/// </summary>
		void Update_grid() {
			var grid = new Grid ();
			grid.RowSpacing = 10.0;
			grid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			grid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Auto });
			int row = 0;
			int widgetNumb = 0;
			have_widgets = false;
			if (dash_rep_ != null) {
				foreach (Dictionary<string,object> widRep in dash_rep_) {
					var widget = factory_.GetWidgetInfo (widRep);
					if (widget == null) {
						// Entries the factory does not know are shown only when they are custom
						// trackers; their title comes from the tracker's label in the data model.
						if (Convert.ToString (widRep ["Type"]) == "Custom") {
							int tid = Convert.ToInt32 (widRep ["Tracker"]);
							var name = CommonApp.CurrentCommonApp.getDataModel ().FindCustom (tid).Label;
							widget = new WidgetMeta() {
								Title= name,
								Category= "Custom Trackers",
								Description= string.Format("Displays custom tracker ({0})",name)	
							};
						} else {
							// Skipped entries still count, keeping widgetNumb aligned with
							// positions in dash_rep_.
							widgetNumb++;
							continue;
						}
					}
					// Widgets without a title are kept in the saved list but never listed, so they
					// cannot be removed here.
					if ((widget.Title == null)) { 
						widgetNumb++;
						continue;
					}
					var add_label = new Label () { Text = widget.Title, TextColor = _page_text_color, FontSize = 16, FontAttributes = FontAttributes.Bold };
					var del = new Activ8ClickableStackLayout () { Orientation = StackOrientation.Horizontal};
					del.Children.Add(new Image () { Source = ImageSource.FromFile("delete_icon"), HeightRequest = 10, WidthRequest = 10, HorizontalOptions = LayoutOptions.End});
					del.Children.Add(new Label () { Text = _remove, TextColor = _header_text_color,
						FontSize = 14, VerticalTextAlignment = TextAlignment.Center,
						HorizontalTextAlignment = TextAlignment.End, HorizontalOptions = LayoutOptions.End });

					grid.Children.Add (add_label, 0, row);
					grid.Children.Add (del, 1, row);
					AccessibilityEffect.SetAccessibilityLabel(del, 
						string.Format(Vernacular.Catalog.GetString("Remove {0} widget"),
							widget.Title)
						);
					// The handler captures the index into dash_rep_, not the row: skipped entries
					// still advance widgetNumb, so each Remove deletes the matching dash_rep_
					// entry. Every delete rebuilds the grid so later indices are recomputed after
					// RemoveAt shifts the list.
					del.OnClickEvent += MakeDeleteAction(widgetNumb); 
					row++;
					widgetNumb++;
					have_widgets = true;
				}
			}
			// Runs on every rebuild, so one more Clicked handler is attached each time;
			// SaveWidgets returns early while a confirmation is showing.
			_done.Clicked += (object sender, EventArgs e) => {SaveWidgets();};
			_data.Content = grid;
		}

		/// <summary>
		/// Method to save added or deleted widgets from the scroll view's grid.
		/// </summary>
		void SaveWidgets() {
			if (_done.IsConfirming)
				return;
			var dash_json = JsonConvert.SerializeObject (dash_rep_);
			// Saving writes the whole edited list back under the same key the page was loaded
			// from.
			CommonApp.CurrentCommonApp.getDataModel ().SetParameter (dash_.SaveKey, dash_json, false);
			_done.ShowConfirmation (TidyUp ());
		}

		/// <summary>
		/// Makeses the delete action to remove specific widget that user chooses to remove.
		/// </summary>
		/// <returns>The delete action.</returns>
		/// <param name="index">Index.</param>
		EventHandler MakeDeleteAction(int index) {
			return (object sender, EventArgs e) => {
				dash_rep_.RemoveAt (index);
				Update_grid();
				_done.IsEnabled = true;
			};
		}

		void ShowMessageIfEmpty()
		{
			// The empty hint is refreshed only at construction and after a save, not after each
			// removal.
			_no_widgets.IsVisible = !have_widgets;
		}

		/// <summary>
		/// Tidies up the button and message on the window.
		/// </summary>
		/// <returns>The action run once the confirmation has been shown.</returns>
		Action TidyUp() {
			return () => {
				_done.IsEnabled = false;  // disabled until user changes something
				ShowMessageIfEmpty ();
			};
		}
	}
}
