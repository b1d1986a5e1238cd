using System;
using System.Collections.Generic;

namespace Miberio
{
	/// <summary>
	/// One dashboard's layout recipe: which widget types to add when a tracker or source first
	/// appears, and where its saved layout lives.
	/// </summary>
	public class DashboardDefinition
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the default.
		/// </summary>
		/// <value>The default.</value>
		public string Default {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the save key.
		/// </summary>
		/// <value>The save key.</value>
		public string SaveKey {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the widgets by tracker.
		/// </summary>
		/// <value>The widgets by tracker.</value>
		public Dictionary<string,List<Type>> WidgetsByTracker {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the widgets by source.
		/// </summary>
		/// <value>The widgets by source.</value>
		public Dictionary<string,List<Type>> WidgetsBySource {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the custom widgets.
		/// </summary>
		/// <value>The custom widgets.</value>
		public List<Type> CustomWidgets {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Miberio.DashboardDefinition"/> editable.
		/// </summary>
		/// <value><c>true</c> if editable; otherwise, <c>false</c>.</value>
		public bool Editable {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Miberio.DashboardDefinition"/> fixed.
		/// </summary>
		/// <value><c>true</c> if fixed; otherwise, <c>false</c>.</value>
		public bool Fixed {
			get;
			set;
		}
	}
	public class DashboardConfiguration
	{
		/// <summary>
		/// Gets or sets the save key.
		/// </summary>
		/// <value>The save key.</value>
		public string SaveKey {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the dashboards.
		/// </summary>
		/// <value>The dashboards.</value>
		public List<DashboardDefinition> Dashboards {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Miberio.DashboardConfiguration"/> disallow hide switch.
		/// </summary>
		/// <value><c>true</c> if disallow hide switch; otherwise, <c>false</c>.</value>
		public bool DisallowHideSwitch {
			get;
			set;
		}
	}
}
