/*
 * Finds widget classes in the assembly holding CommonApp and in the app assembly, and keys them by
 * class name in separate regular and custom maps. The scan runs once, on the first lookup. Static
 * fields on each class supply its title, category, description and filters. Views are saved as a
 * JSON list of flat dictionaries, each holding "Type" plus the view's Args entries. Decoding
 * reverses this by looking the type up and calling its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NGraphics;
using SelviTro;
using Xamarin.Forms;
using Newtonsoft.Json;

// Retrieve a list of widgets from this assembly.
// Tag widget classes by placing 
//   [WidgetDef]
// In the class declaration

namespace Miberio
{
	[AttributeUsage(AttributeTargets.Class)]
	public class WidgetDef : Attribute
	{
		/// <summary>
		/// When true, the class goes to the custom map, and GetWidgets lists it once for each
		/// custom tracker.
		/// </summary>
		public bool CustomWidget { get; set; }
		public WidgetDef()
		{
		}
	}

	public class WidgetMeta
	{
		public WidgetMeta()
		{
		}
		public WidgetDef Annotation { get; set; }
		public TypeInfo Type { get; set; }
		public string Category { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }

		public double[] AgeRange { get; set; }
		public List<DashboardDefinition> DashboardWhiteList { get; set; }
		/// <summary>
		/// Starts empty; custom entries from GetWidgets put the tracker id here under "Tracker".
		/// </summary>
		public Dictionary<string,object> Arg { get; set; } = new Dictionary<string, object>();
	}

	public class WidgetFactory
	{
		System.Reflection.Assembly app_assembly_;
		System.Reflection.Assembly main_assembly_;
		/// <summary>
		/// Both maps are null until UpdateWidgets scans; widgets_ being null marks "not yet
		/// scanned".
		/// </summary>
		Dictionary<string, WidgetMeta> widgets_;
		Dictionary<string, WidgetMeta> custom_widgets_;

        public WidgetFactory(System.Reflection.Assembly app_assembly)
		{

			app_assembly_ = app_assembly;
			main_assembly_ = typeof(CommonApp).GetTypeInfo().Assembly;

		}

		/// <summary>
		/// Returns the localized title for a regular widget, or a fixed localized label for a
		/// custom one. An unknown type, a missing "Type" key or any thrown error is logged and
		/// returns null.
		/// </summary>
		public string GetDescription(IDictionary<string,object> widget_def)
		{
			UpdateWidgets();
			try {
				string type_name = Convert.ToString(widget_def["Type"]);
				WidgetMeta widget_meta = null;
				if (widgets_.TryGetValue(type_name, out widget_meta))
				{
					return Vernacular.Catalog.GetString(widget_meta.Title);
				}
				if (custom_widgets_.TryGetValue(type_name, out widget_meta))
				{
					return Vernacular.Catalog.GetString("Custom Widget");
				}
			} catch (Exception)
			{ }
			CommonApp.CurrentCommonApp.Log("Finding Widget Type: {0} is not a widget", widget_def.ToString());
			return null;
		}

		/// <summary>
		/// Searches only regular widgets; custom types yield null here.
		/// </summary>
		public WidgetMeta GetWidgetInfo(IDictionary<string, object> widget_def)
		{
			UpdateWidgets();
			try
			{
				string type_name = Convert.ToString(widget_def["Type"]);
				WidgetMeta widget_meta = null;
				if (widgets_.TryGetValue(type_name, out widget_meta))
				{
					return widget_meta;
				}
			}
			catch (Exception)
			{ }
			CommonApp.CurrentCommonApp.Log("Finding Widget Type: {0} is not a widget", widget_def.ToString());
			return null;

		}

		/// <summary>
		/// Keys entries by the short class name, which matches the name SerializeWidget writes.
		/// Types whose metadata cannot be read are skipped.
		/// </summary>
		void ScanAssembly(Assembly assembly)
		{
			foreach (TypeInfo type in assembly.DefinedTypes)
			{
				WidgetDef annotation = type.GetCustomAttribute<WidgetDef>();

				if (annotation != null)
				{
					WidgetMeta meta = GetMeta(annotation, type);
					if (meta != null)
					{
						if (annotation.CustomWidget)
						{
							// A later scan overwrites an earlier entry of the same name, so the
							// app assembly wins over the main one.
							custom_widgets_[meta.Type.Name] = meta;
						}
						else
						{
							widgets_[meta.Type.Name] = meta;
						}
					}
				}

			}
		}

		/// <summary>
		/// Category, Title and Description must be static fields declared on the class itself. If
		/// any is missing, the null field makes GetValue throw, the exception is caught, and the
		/// method returns null.
		/// </summary>
		public static WidgetMeta GetMeta(WidgetDef annotation, TypeInfo widget_type)
		{
			try
			{
			var category_field = widget_type.GetDeclaredField("Category");
			var title_field = widget_type.GetDeclaredField("Title");
			var desc_field = widget_type.GetDeclaredField("Description");
			var agerange_field = widget_type.GetDeclaredField("AgeRange");
			var whitelist_field = widget_type.GetDeclaredField("DashboardWhiteList");

			string category = (string)category_field.GetValue(null);
			string title = (string)title_field.GetValue(null);
			string desc = (string)desc_field.GetValue(null);
			// Defaults used when the optional AgeRange or DashboardWhiteList field is absent: ages
			// 0 to double.MaxValue and an empty whitelist.
			double[] age_range = new double[] { 0, double.MaxValue };
			List<DashboardDefinition> whitelist = new List<DashboardDefinition>();

			if (agerange_field != null)
			{
				age_range = (double[])agerange_field.GetValue(age_range);
			}

			if (whitelist_field != null)
			{
				whitelist = (List<DashboardDefinition>)whitelist_field.GetValue(whitelist);
			}

			// Translated only when present, so null or empty values pass through unchanged.
			if (!String.IsNullOrEmpty(category))
				category = Vernacular.Catalog.GetString(category);
			if (!String.IsNullOrEmpty(title))
				title = Vernacular.Catalog.GetString(title);
			if (!String.IsNullOrEmpty(desc))
				desc = Vernacular.Catalog.GetString(desc);

				return new WidgetMeta()
				{
					Title = title,
					Description = desc,
					Category = category,
					Type = widget_type,
					Annotation = annotation,
					AgeRange = age_range,
					DashboardWhiteList = whitelist
				};
			} catch (Exception )
			{
			}
			return null;
		}
		void UpdateWidgets()
		{
			// Locks on the factory instance, so concurrent first calls scan only once.
			lock(this)
			{
				if (widgets_ == null)
				{
					widgets_ = new Dictionary<string, WidgetMeta>();
					custom_widgets_ = new Dictionary<string, WidgetMeta>();

					ScanAssembly(main_assembly_);
					ScanAssembly(app_assembly_);

				}
			}

		}

		/// <summary>
		/// Runs lazily: scanning happens on the first enumeration step, not when the method is
		/// called. Regular widgets come first, then the custom expansions when include_custom is
		/// true.
		/// </summary>
		public  IEnumerable<WidgetMeta> GetWidgets(bool include_custom)
		{

			UpdateWidgets();

			foreach (var pair in widgets_)
			{
				yield return pair.Value;
			}

			if (include_custom)
			{

				foreach (var pair in custom_widgets_)
				{
					// Yields one entry for each pair of custom widget type and custom tracker.
					foreach (var mpair in CommonApp.CurrentCommonApp.getDataModel().GetMetadata(-1))
					{
						MetaData m = mpair.Value;
						if (m.IsCustom)
						{
							// Title and Description act as format strings: a title "{0} chart"
							// with label "Mood" becomes "Mood chart".
							yield return new WidgetMeta()
							{
								Type = pair.Value.Type,
								Title = String.Format(pair.Value.Title, m.Label),
								Category = pair.Value.Category,
								Description = String.Format(pair.Value.Description, m.Label),
								Arg = new Dictionary<string, object> { { "Tracker", m.CustomId } },
								Annotation = pair.Value.Annotation,
								AgeRange = pair.Value.AgeRange
							};
						}
					}
				}
			}

		}

		/// <summary>
		/// Copies the view's public Args property, if it exists and holds a dictionary, into the
		/// same flat map as "Type". Dictionary.Add throws if an Args key is also named "Type".
		/// </summary>
		public static Dictionary<string, object> SerializeWidget(View widget)
		{
			var widget_def = new Dictionary<string, object>();
			var tinfo = widget.GetType();
			var type_name = tinfo.Name;
			widget_def.Add("Type", type_name);

			var pinfo = tinfo.GetRuntimeProperty("Args");
			if (pinfo != null)
			{
				var args = pinfo.GetValue(widget);
				var pinfo_dict = args as IDictionary<string, object>;
				if (args != null)
				{
					foreach (var pair in pinfo_dict)
					{
						widget_def.Add(pair.Key, pair.Value);
					}
				}
			}
			return widget_def;
		} 

		/// <summary>
		/// Tries a constructor taking the services object first. Any exception from that attempt,
		/// such as a missing constructor, leads to a second try with the services and the full
		/// description. A failure there, or an instance that is not a View, is logged and returns
		/// null.
		/// </summary>
		public View DeserializeWidget(WidgetServices factory, IDictionary<string, object> desc)
		{
			UpdateWidgets();
			try {
				var widget_type = DeserializeWidgetType(desc);
				if (widget_type == null)
					return null;

				object widget = null;
				try
				{
					widget = Activator.CreateInstance(widget_type, factory);

				}
				catch (Exception)
				{
					widget = Activator.CreateInstance(widget_type, factory, desc);
				}
				if (!(widget is View))
				{
					CommonApp.CurrentCommonApp.Log("Creating Widget {0}: Not a view", desc);
					return null;
				}

				return widget as View;
			} catch (Exception ex)
			{
				CommonApp.CurrentCommonApp.Log("Creating Widget: {0}", ex.ToString());
				return null;
			}
		}

		public Type DeserializeWidgetType(IDictionary<string,object> desc)
		{
			UpdateWidgets();
			try
			{
				string widget_as_string = Convert.ToString(desc["Type"]);

				WidgetMeta widget_meta = null;
				// Looks in regular widgets first, then in custom ones.
				if (!widgets_.TryGetValue(widget_as_string, out widget_meta) &&
					 !custom_widgets_.TryGetValue(widget_as_string, out widget_meta))
				{
					CommonApp.CurrentCommonApp.Log("Finding Widget Type: {0} is not a widget", widget_as_string.ToString());
					return null;
				}

				return widget_meta.Type.AsType();
			}
			catch (Exception ex)
			{
				CommonApp.CurrentCommonApp.Log("Finding Widget Type: {0}", ex.Message);
				return null;
			}

		}

		/// <summary>
		/// Entries that fail to build are dropped. A parse failure or an empty result returns null,
		/// so callers get null rather than an empty list.
		/// </summary>
		public List<View> DecodeDef(WidgetServices factory,string def)
		{
			List<View> widgets = new List<View>();
			try
			{

				List<Dictionary<string, object>> stored_widgets = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(def);

				if (stored_widgets != null)
				{
					foreach (Dictionary<string, object> widget in stored_widgets)
					{
						View view = DeserializeWidget(factory, widget);
						if (view != null)
							widgets.Add(view);
					}
				}
			} catch (Exception ex)
			{
				CommonApp.CurrentCommonApp.Log("Can't decode stored dash: {0} from {1}", ex.Message, def);
				return null;
			}
			if (widgets.Count == 0)
				return null;
			
			return widgets;
		}

		/// <summary>
		/// Produces the JSON list that DecodeDef reads back.
		/// </summary>
		public static string SaveWidgets(ICollection<View> widgets)
		{
			List<Dictionary<string, object>> stored_widgets = new List<Dictionary<string, object>>();
			foreach (View v in widgets)
			{
				Dictionary<string, object> widget_def = WidgetFactory.SerializeWidget(v);
				if (widget_def != null)
				{
					stored_widgets.Add(widget_def);
				}
			}
			string def = JsonConvert.SerializeObject(stored_widgets);
			return def;
		}

	}
}
