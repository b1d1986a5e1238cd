/*
 * Lets the user pick a widget from categorised lists and append it to a dashboard's saved widget
 * list. Factory widgets are filtered by the user's approximate age and by each widget's dashboard
 * whitelist, grouped by category and sorted by title. Choosing a category fills the widget picker,
 * choosing a widget shows its details and enables the add button, and adding rewrites the stored
 * JSON list with one more entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Vernacular;
using Xamarin.Forms;

using SelviTro;

namespace Miberio
{
	public partial class DashboardAdd: StackLayout
	{
		public string Title{ get { return Catalog.GetString ("Add Widget"); } }

		private WidgetFactory factory_;
		private class Category {
			public string Title { get; set; }
			public List<WidgetMeta> Widgets { get; set; }
		}
		private Category current_category_;
		private WidgetMeta current_widget_;
		private DashboardDefinition dash_;
		/// <summary>
		/// Age in years as days divided by 365; it must be set before GetWidgets runs because the
		/// filter reads it.
		/// </summary>
		private double age_;

		private List<Category> GetWidgets()
		{
			Dictionary<string,Category> cats = new Dictionary<string, Category>();
			foreach( WidgetMeta w in factory_.GetWidgets(true) )
			{
				Category cat = null;
				// Bounds are inclusive: with range [18,30], age 30.0 passes but 30.5 is skipped.
				if ((w.AgeRange != null) && ((age_ < w.AgeRange[0]) || (age_ > w.AgeRange[1])))
					continue;
				// A null or empty whitelist allows the widget on every dashboard.
				if ((w.DashboardWhiteList != null) && (w.DashboardWhiteList.Count > 0) && (!w.DashboardWhiteList.Contains(dash_)))
					continue;
				if (!cats.TryGetValue(w.Category, out cat)) {
						cat = new Category() { Title=w.Category, Widgets=new List<WidgetMeta>() };
					cats.Add( w.Category, cat );
				}
				cat.Widgets.Add( w );
			}
			List<Category> cats_list = new List<Category>();
			foreach( KeyValuePair<string,Category> kp in cats )
			{	cats_list.Add( kp.Value );	}
			// Sorted by untranslated titles, so the picker's order may not look alphabetical once
			// translated.
			cats_list.Sort( delegate(Category x, Category y) { return string.CompareOrdinal(x.Title,y.Title); });
			return cats_list;
		}

		public DashboardAdd (WidgetFactory factory, DashboardDefinition dash)
		{
			factory_ = factory;
			dash_ = dash;
			Resources = Theme.GetResourceDictionary();
			InitializeComponent ();

			// With no stored birth date, the default gives an age of about 30.
			DateTime dob=CommonApp.CurrentCommonApp.getDataModel().GetDateParameter("user-dateofbirth",DateTime.Now.AddYears(-30));
			age_ = (DateTime.Now.ToLocalTime()-dob.ToLocalTime()).TotalDays/365.0;

			// build category list from widget factory
			List<Category> cats = GetWidgets();
			for (int i=0;i<cats.Count;i++)
			{
				_category.Items.Add( Catalog.GetString(cats[i].Title) );
			}

			_add.IsEnabled = false;
			// events
			_category.SelectedIndexChanged += CategoryChanged;
			_widget.SelectedIndexChanged += WidgetChanged;
			_add.Clicked += AddWidget;
		}

		private void CategoryChanged( object sender, EventArgs args )
		{
			_widget.IsEnabled = true;
			// The list is rebuilt here, and the picker index only matches while the filter and
			// sort give the same order as in the constructor.
			current_category_ = GetWidgets() [_category.SelectedIndex];

			// unset event, fill list
			_widget.SelectedIndexChanged -= WidgetChanged;
			_widget.Items.Clear();
			List<WidgetMeta> cats = current_category_.Widgets;
			for (int i=0;i<cats.Count;i++)
			{
				_widget.Items.Add( Catalog.GetString(cats[i].Title) );
			}
			_widget.SelectedIndexChanged += WidgetChanged;

			// Any earlier widget choice is dropped, so adding waits for a new pick.
			_add.IsEnabled = false;
			_widget_details.IsVisible = false;
		}

		private void WidgetChanged( object sender, EventArgs args )
		{
			current_widget_ = current_category_.Widgets[_widget.SelectedIndex];
			_description.Text = Catalog.GetString(current_widget_.Description);
			_widget_chosen.Text = Catalog.GetString(current_widget_.Title);

			_add.IsEnabled = true;
			_widget_details.IsVisible = true;
		}

		private void AddWidget( object sender, EventArgs args )
		{
			if (_add.IsConfirming)
				return;
			// fetch collection
			List<Dictionary<string,object>> coll = JsonConvert.DeserializeObject<List<Dictionary<string,object>>>(CommonApp.CurrentCommonApp.getDataModel().GetParameter(dash_.SaveKey,dash_.Default));
			// A stored JSON "null" deserializes to null, so an empty list is used instead.
			if (coll == null)
				coll = new List<Dictionary<string, object>>();

			// add new
			Dictionary<string,object> parms = new Dictionary<string,object>();
			// Dictionary.Add throws if an Arg key is also "Type".
			parms.Add("Type",current_widget_.Type.Name);
			if (current_widget_.Arg != null)
			{
				foreach (KeyValuePair<string,object> kp in current_widget_.Arg)
				{	parms.Add( kp.Key, kp.Value ); }
			}
			coll.Add( parms );

			// save
			string serialized = JsonConvert.SerializeObject(coll);
			// The whole list is stored again under the dashboard's key, replacing the old value.
			CommonApp.CurrentCommonApp.getDataModel().SetParameter(dash_.SaveKey,serialized);

			_add.ShowConfirmation();
		}
	}
}
