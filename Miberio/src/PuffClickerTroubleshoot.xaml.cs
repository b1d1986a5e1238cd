/*
 * Shows a troubleshooting card for one PUFFClicker slot and offers two ways out: re-pair or
 * continue. The constructor subscribes to BB2 status messages and builds the card once. Update
 * clears and rebuilds the card from the owning status widget's config, status, prescription
 * manager and local parameters. BB2StatusChanged calls Update again whenever a status message
 * arrives.
 */
using System;

using Xamarin.Forms;
using Vernacular;
using SelviTro;

namespace Miberio
{
	public partial class PuffClickerTroubleshoot : StackLayout, IBB2StatusSubscriber
	{
		/// <summary>
		/// Owning status widget; it supplies the model, the prescription manager, per-slot config
		/// and status, and icon and description helpers.
		/// </summary>
		Widgets.PuffClickerStatus main;
		int slot;

		/// <summary>
		/// Resources are set before InitializeComponent so the XAML can resolve theme resources.
		/// The subscription comes before the first Update so later status changes rebuild the card.
		/// </summary>
		public PuffClickerTroubleshoot(Widgets.PuffClickerStatus main_, int slot_)
		{
			main = main_;
			slot = slot_;
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();
			MessageCenterUtils.SubscribeToBB2Status(this);
			Update();

			// Re-pair clears the slot's desired settings and resets its sync time to
			// DateTime.MinValue, then opens batch selection with PopDirect as its close callback.
			_repair.Clicked += (object sender, EventArgs e) => {
				main.model.SetObjectLocalParameter<BuddyBand2Settings>(
					SelviTro.LocalParameterName.PUFF_DESIRED_SETTINGS(slot), 
					null);
				main.model.SetDateLocalParameter(
					SelviTro.LocalParameterName.PUFF_SYNC(slot), 
					DateTime.MinValue);
				View nv = new PuffClickerChooseBatch(main.pr_manager, slot, CommonApp.CurrentCommonApp.PopDirect);
				CommonApp.CurrentCommonApp.PushDirect(nv,Direction.RightToLeft);
			};

			_continue.Clicked += (object sender, EventArgs e) => {
				CommonApp.CurrentCommonApp.PushDirect(new PuffClickerPage(null),Direction.RightToLeft);
			};
		}

		/// <summary>
		/// Returns with the container left empty when the config, manager, config description,
		/// prescription or batch is missing, because the cleared container is not refilled.
		/// </summary>
		void Update()
		{
			_puff_container.Children.Clear();
			var cfg = main.GetConfig(slot);
			if (cfg == null) return;
			if(main.pr_manager == null) return;
			if (cfg == null || cfg.Description == null) return;
			var med = main.pr_manager.GetPrescriptionFromBatchGuid(cfg.Description);
			if (med == null) return;
			var batch = main.pr_manager.GetBatchFromGuid(cfg.Description);
			if (batch == null) return;
			var status = main.GetStatus(slot);
			// A missing status is shown as NOT_CONNECTED and battery -1, so the card still renders
			// when the device has never reported.
			var state = status != null ? status.State : BuddyBand2PublicState.NOT_CONNECTED;
			bool connected = BuddyBand2Comms.connectedForState(state);
			var battery = status != null ? status.Battery : -1;

			var state_desc = Catalog.Format(Catalog.GetString("Status: {0}"),
				BuddyBand2Comms.labelForState(state));
			var inhaler_desc = main.GetDescription(med, batch, cfg);

			// Preventers use the widget's default preventer icon; any other type uses the
			// "reliever" image.
			ImageSource drug_type_icon = med != null && med.type == MedicationTypes.PREVENTER ?
				main.GetDefaultPreventerIcon(med) :
				(ImageSource)"reliever";
			ImageSource bt_icon = (ImageSource)(connected ? "bluetooth_on" : "bluetooth_off");
			ImageSource battery_icon = (ImageSource)(main.GetBatteryIcon(battery));

			StackLayout text_cont = new StackLayout ();
			text_cont.Spacing = 2;
			StackLayout icon_cont = new StackLayout();
			icon_cont.Spacing = 2;
			icon_cont.Orientation = StackOrientation.Vertical;
			icon_cont.HorizontalOptions = LayoutOptions.EndAndExpand;
			icon_cont.VerticalOptions = LayoutOptions.FillAndExpand;

			// Time of last sync, for display
			string time_message = Catalog.GetString("Never");
			string time_str = main.model.GetLocalParameter(
				SelviTro.LocalParameterName.PUFF_SYNC(slot));
			var sync_time = DateTime.MinValue;
			// A missing or empty sync parameter keeps "Never" and MinValue, so the warning branch
			// below is taken.
			if (!String.IsNullOrEmpty(time_str))
			{
				sync_time = DateTime.Parse(time_str);
				time_message = PrettyDate.FineInformalDate(sync_time);
			}

			Image drug_icon_v = new Image { Source = drug_type_icon, HeightRequest = 36 };
			Image bt_icon_v = new Image { Source = bt_icon, HeightRequest = 20, VerticalOptions = LayoutOptions.StartAndExpand};
			// The battery image is rotated -90 degrees so it stands upright beside the Bluetooth
			// icon.
			Image battery_icon_v = new Image { Source = battery_icon, WidthRequest = 20, Rotation = -90, VerticalOptions = LayoutOptions.EndAndExpand, TranslationY = -8};

			Label inh_name_l = new Label () {
				Text = inhaler_desc,
				FontSize = 18,
				FontAttributes = FontAttributes.Bold,
				TextColor = Theme.GetTheme().PageTextColor
			};
			Label state_desc_l = new Label () {
				Text = state_desc,
				FontSize = 18,
				TextColor = Theme.GetTheme().PageTextColor
			};
			Label last_sync_l = new Label () {
				FontSize = 18,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				LineBreakMode = LineBreakMode.NoWrap,
				TextColor = Theme.GetTheme().PageTextColor
			};
			// Minutes since sync are truncated to an int and compared with the threshold. If the
			// threshold were 60, a gap of 59.9 minutes gives 59 and stays green, while 60.2 gives
			// 60 and shows the red warning.
			if((int)(DateTime.Now - sync_time).TotalMinutes >= Constants.PuffClickerStatusWarnMins) {
				last_sync_l.Text = Catalog.Format("⚠ Last Sync: {0}", time_message);
				last_sync_l.FontAttributes = FontAttributes.Bold;
				last_sync_l.TextColor = Colors.A8_CAREPLANRED_X;
			}
			else {
				last_sync_l.Text = Catalog.Format("Last Sync: {0}", time_message);
				last_sync_l.FontAttributes = FontAttributes.None;
				last_sync_l.TextColor = Colors.A8_CAREPLANGREEN_X;
			}

			text_cont.Children.Add(inh_name_l);
			text_cont.Children.Add(state_desc_l);
			text_cont.Children.Add(last_sync_l);
			// Card layout runs left to right: drug icon, three text lines, then the Bluetooth and
			// battery icons stacked at the end.
			_puff_container.Children.Add(drug_icon_v);
			_puff_container.Children.Add(text_cont);
			icon_cont.Children.Add(bt_icon_v);
			icon_cont.Children.Add(battery_icon_v);
			_puff_container.Children.Add(icon_cont);
		}

		public string Title {
			get { return Catalog.GetString("PUFFClicker Troubleshooting"); }
		}

		/// <summary>
		/// Status messages only trigger a full rebuild of the card; no state is kept between
		/// rebuilds.
		/// </summary>
		public void BB2StatusChanged()
		{
			Update();
		}
	}
}
