/*
 * Shows one of several configured dashboards of widgets for a chosen date, with a picker for
 * switching between dashboards. The selected dashboard index and the widget layout string of each
 * non-fixed dashboard are kept as parameters in the data model. ParamsUpdated reloads the view
 * when those keys are reported changed, and DashLayoutChanged writes layout edits back. The
 * constructor subscribes to parameter and day updates before LoadConfiguration builds the first
 * dashboard. Callers invoke the delegate from RemoveAction to unsubscribe and drop the widgets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

using SelviTro;
using Miberio;
using Vernacular;

namespace Miberio
{
	public partial class DashboardPage : StackLayout, IParamSubscriber, IDaySubscriber
	{
		public DashboardPage(Assembly app_assembly, bool time_jump, DashboardConfiguration config, bool show_edit = true)
		{
			Resources = Theme.GetResourceDictionary();
			factory_ = new WidgetFactory(app_assembly);
			show_edit_ = show_edit;
			// A carer is a user with at least one caree; viewing a caree also needs a default user
			// other than -1.
			is_a_carer = (CommonApp.CurrentCommonApp.getDataModel().GetCarees().Count > 0);
			is_viewing_caree = ((CommonApp.CurrentCommonApp.getDataModel().GetCarees().Count > 0) && (CommonApp.CurrentCommonApp.getDataModel().GetDefaultUser() != -1));
			InitializeComponent();

			// When hiding is allowed, the dashboard picker is shown only to a carer viewing a
			// caree; LoadConfiguration makes the same choice again.
			if (!config.DisallowHideSwitch)
            {
                if (!is_a_carer || !is_viewing_caree)
                {
                    _dash.IsVisible = false;
                }
            }

            CommonApp.CurrentCommonApp.getThreadService().ResetThreads();
			
			services_ = new WidgetServices();
			
			_date.Format = Catalog.GetString("dd-MMM-yy", "Dashboard Date Format");
			// Capping at today keeps the picker, and so the widgets' target date, out of the
			// future.
			_date.MaximumDate = DateTime.Today;
			_date.Date = services_.TargetDate;
			
			if (time_jump)
			{
				_date.DateSelected += DateChanged;
				// These buttons only move the picker date; the picker's DateSelected event then
				// runs DateChanged to update the widgets.
				_prev.OnClickEvent += (sender, e) => { _date.Date = _date.Date.AddDays(-1); };
				_next.OnClickEvent += (sender, e) => { _date.Date = _date.Date.AddDays(1); };
			}
			else
			{
				// Without time_jump the date controls are hidden and no date handler is attached,
				// so the widgets stay on the initial target date.
				_time.IsVisible = false;
			}

			_notification_container.OnClickEvent +=  (sender, e) =>
			                                                  {
				_notification_layout.IsVisible = false;
				CommonApp.CurrentCommonApp.PushDirect(new NotificationPage(), Direction.RightToLeft);
			                                                  };
			
			_dashboard.OnChangeEvent += DashLayoutChanged;
			
			MessageCenterUtils.ParamsUpdated(this);
			MessageCenterUtils.DayUpdated(this);
			LoadConfiguration(config);
		}

		public void LoadConfiguration(DashboardConfiguration config)
		{
			config_ = config;
			current_loaded_config_ = null;
			// The handler is attached before SelectedIndex is set below, but that first selection
			// does nothing because current_selected_dash_ already holds the same index.
			_dash.SelectedIndexChanged += DashboardSelected;
			foreach (DashboardDefinition di in config_.Dashboards)
			{
				_dash.Items.Add(di.Name);
				
				// Seeds a missing saved layout with the dashboard's default, so later reads of
				// that key find a value.
				if (!di.Fixed && CommonApp.CurrentCommonApp.getDataModel().GetParameter(di.SaveKey) == null)
				{
					CommonApp.CurrentCommonApp.getDataModel().SetParameter(di.SaveKey, di.Default);
				}
			}
			
			// The saved index defaults to 0, so a first run opens the first dashboard.
			current_selected_dash_ = GetDashboard();
			_dash.SelectedIndex = current_selected_dash_;
			LoadDashboard(config_.Dashboards[current_selected_dash_]);

			if (config_.Dashboards.Count > 1 && is_a_carer && is_viewing_caree)
			{
				_dash.SelectedIndexChanged += DashboardSelected;
				_dash.IsVisible = true;
			}
            else
            {
				if (!config.DisallowHideSwitch)
                {
					_dash.IsVisible = false;
                }
            }
		}
		
		public void DayUpdated()
		{
			_date.MaximumDate = DateTime.Today;
			// Resetting to today also reaches DateChanged when the date handler is attached.
			_date.Date = DateTime.Today;
		}
		
		public void ParamsUpdated(ISet<string> names)
		{
			// A null set means every parameter may have changed. A change to the selection key
			// reloads the chosen dashboard; otherwise only the current dashboard's own layout key
			// matters.
			if (names == null || names.Contains(config_.SaveKey))
			{
				current_selected_dash_ = GetDashboard();
				_dash.SelectedIndex = current_selected_dash_;
				LoadDashboard(config_.Dashboards[current_selected_dash_]);
			}
			else
			{
				if (current_loaded_dash_ != null && !current_loaded_dash_.Fixed)
				{
					if (names == null || names.Contains(current_loaded_dash_.SaveKey))
					{
						// LoadDashboard rebuilds only if the stored string differs from the one
						// already shown.
						LoadDashboard(current_loaded_dash_);
					}
				}
			}
		}
		
		public System.Action RemoveAction 
		{
			get 
			{
				return () =>
				{
					// Unsubscribing stops parameter and day callbacks from reaching a page that
					// has been removed.
					MessageCenterUtils.Unsubscribe(this);
					_dashboard.Children.Clear();
				};
			}
		}
		
		~DashboardPage()
		{
		}
		
		private int GetDashboard()
		{
			// The stored value is numeric; the cast truncates it, so 1.0 gives index 1.
			return (int)CommonApp.CurrentCommonApp.getDataModel().GetNumericParameter(config_.SaveKey, 0);
		}
		
		private void DateChanged(object sender, EventArgs e)
		{
			// Widgets are told only when the services accept the new date; children that are not
			// IWidget are skipped.
			if (services_.SetTargetDate(_date.Date))
			{
				foreach (View v in _dashboard.Children)
				{
					if (v is IWidget) (v as IWidget).DateChanged();
				}
			}
		}
		
		private void DashLayoutChanged(object sender, EventArgs e) 
		{
			// The string is recorded before saving, so if the save later reports this key as
			// changed, LoadDashboard finds the same string and keeps the current widgets.
			current_loaded_config_ = WidgetFactory.SaveWidgets(_dashboard.Children);
			if (current_loaded_dash_ != null && !current_loaded_dash_.Fixed)
			{
				CommonApp.CurrentCommonApp.getDataModel().SetParameter(current_loaded_dash_.SaveKey, current_loaded_config_);
			}
		}
		
		private void LoadDashboard(DashboardDefinition dash)
		{
			// Fixed dashboards always show their default layout and never read a saved one.
			string to_load = dash.Default;
			if (!dash.Fixed)
			{
				to_load = CommonApp.CurrentCommonApp.getDataModel().GetParameter(dash.SaveKey, dash.Default);
			}
			
			// LoadConfiguration sets the stored string to null, which forces a rebuild for the
			// first dashboard it loads.
			if (string.IsNullOrEmpty(current_loaded_config_) || !current_loaded_config_.Equals(to_load))
			{
				List<View> new_widgets = factory_.DecodeDef(services_, to_load);
				_dashboard.Children.Clear();
				// A null result from DecodeDef means there are no widgets. The empty-state text
				// then depends on whether the dashboard is editable and whether editing is
				// offered.
				if (new_widgets != null)
				{
					_no_widgets.IsVisible = false;
					foreach (View v in new_widgets)
					{
						_dashboard.Children.Add(v);
					}
				}
				else
				{
					if (dash.Editable)
	                {
						if (show_edit_)
	                    {
	                        _no_widgets_lbl1.Text = "You have not yet added any widgets";
	                        _no_widgets_lbl2.Text = "Use the cog icon in the top right corner to add widgets";
	                    }
						else if (!show_edit_)
	                    {
	                        _no_widgets_lbl1.Text = "This dashboard contains no widgets";
	                        _no_widgets_lbl2.Text = "Ask your carer to add some for you";
	                    }
	                }
	                else
	                {
	                    _no_widgets_lbl1.Text = "This dashboard has no widgets";
	                    _no_widgets_lbl2.Text = "Choose a different dashboard using the dropdown next to the date selector";
	                }
					_no_widgets.IsVisible = true;	    
				}
			}
			// The string and the dashboard are recorded even when no rebuild happened, so later
			// comparisons use the latest layout.
			current_loaded_config_ = to_load;
			current_loaded_dash_ = dash;
			this.OnPropertyChanged("Title");

			// The two asthma save keys get their own help pages; every other dashboard uses the
			// general one.
			switch (dash.SaveKey)
			{
				case "asthma-carer-dash-config":
					HelpAction = () => {
						CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/parent_dashboard", Catalog.GetString(string.Format("{0} Help", Title))), Direction.RightToLeft);
                    };
					break;

				case "asthma-patient-dash-config":
					HelpAction = () => {
						CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/child_dashboard", Catalog.GetString(string.Format("{0} Help", Title))), Direction.RightToLeft);
                    };
					break;

				default:
					HelpAction = () => {
						CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/dashboard", Catalog.GetString(string.Format("{0} Help", Title))), Direction.RightToLeft);
                    };
					break;
			}

			SetIntroMessage(dash.SaveKey);
		}

		private void SetIntroMessage(string key)
		{
			long current_user = CommonApp.CurrentCommonApp.getDataModel().PrimaryUser.UserId;

			// Intro messages appear only while a carer views a caree, once per primary user for
			// each message.
			if (is_viewing_caree)
			{
				if (key == "asthma-carer-dash-config" && (CommonApp.CurrentCommonApp.getDataModel().GetLocalParameter("viewed-dash-carer-message", null, current_user) != "true"))
				{
					_dash_msg.IsVisible = true;
					_dash_msg_lbl.Text = Catalog.GetString("Welcome to the carer dashboard.\n\nThis contains widgets showing a brief summary of all your child's data.\n\nYou can tap on a widget to view more detail about your child's data.\n\nYou can use the drop down at the top right of this page to view your child's dashboard view.");
					// The dismiss handler stores the viewed flag and detaches itself, so the
					// message is not shown again for this user.
					_dash_msg.OnClickEvent += SetCarerDismiss;
				}
			
				if (key == "asthma-patient-dash-config" && (CommonApp.CurrentCommonApp.getDataModel().GetLocalParameter("viewed-dash-caree-message", null, current_user) != "true"))
				{
					_dash_msg.IsVisible = true;
					_dash_msg_lbl.Text = Catalog.GetString("This is your child's dashboard.\n\nThis shows the dashboard as your child sees it when they log in.\n\nYou can use the cog at the top right of this page to configure this dashboard for them.");
					_dash_msg.OnClickEvent += SetCareeDismiss;
				}
			}
		}

		private void SetCarerDismiss(object sender, EventArgs e)
		{
			long current_user = CommonApp.CurrentCommonApp.getDataModel().PrimaryUser.UserId;
			_dash_msg.IsVisible = false;
			CommonApp.CurrentCommonApp.getDataModel().SetLocalParameter("viewed-dash-carer-message", "true", current_user);
			// Detaching here stops a later click from running this handler a second time.
			_dash_msg.OnClickEvent -= SetCarerDismiss;
		}

		private void SetCareeDismiss(object sender, EventArgs e)
		{
			long current_user = CommonApp.CurrentCommonApp.getDataModel().PrimaryUser.UserId;
			_dash_msg.IsVisible = false;
			CommonApp.CurrentCommonApp.getDataModel().SetLocalParameter("viewed-dash-caree-message", "true", current_user);
			_dash_msg.OnClickEvent -= SetCareeDismiss;
		}

		private void DashboardSelected(object sender, EventArgs e)
		{
			// current_selected_dash_ is not changed here; ParamsUpdated updates it and reloads
			// once the saved index is reported changed.
			if (current_selected_dash_ != _dash.SelectedIndex)
			{
				// The index is copied on the UI thread before the background task stores it.
				double to_set = _dash.SelectedIndex;
				Task.Run(()=>
				                       {
					CommonApp.CurrentCommonApp.getDataModel().SetNumericParameter(config_.SaveKey, to_set, false);
				});
			}
		}

		public string Title
		{
			get { return Catalog.GetString("Dashboard"); }
		}
	
		public System.Action EditAction 
		{
			get 
			{
				// A null action means editing is unavailable: no dashboard is loaded yet, the
				// dashboard is fixed or not editable, or editing is turned off.
				if (current_loaded_dash_ == null || !current_loaded_dash_.Editable || current_loaded_dash_.Fixed || !show_edit_)
				{
					return null;
				} else
				{
					return () => {CommonApp.CurrentCommonApp.PushDirect(new DashboardConfig(factory_, current_loaded_dash_), Direction.RightToLeft);};
				}
			}
		}
		
		Action _help_action;
		
		public Action HelpAction
		{
			get {return _help_action;}
			set {_help_action = value;}
		}
		
		private WidgetServices services_;
		private WidgetFactory factory_;
		private DashboardDefinition current_loaded_dash_;
		private int current_selected_dash_;
		/// <summary>
		/// Starts empty, so the first LoadDashboard call always decodes widgets.
		/// </summary>
		private string current_loaded_config_ = string.Empty;
		private DashboardConfiguration config_;
		private bool show_edit_;
		private bool is_a_carer;
		private bool is_viewing_caree;
	}
}
