/*
 * Dashboard tile for one PUFFClicker slot. The constructor builds a fixed grid with placeholder
 * text and icons. UpdateWidget then fills it from the slot's settings, its Bluetooth status and
 * the stored time of the slot's last sync. The settings Description is used as a prescription
 * batch GUID to find the prescription and batch. How long ago the last sync was decides the
 * warning styling and which page a tap opens, and all of it is folded into one accessibility
 * label.
 */
using System;
using Xamarin.Forms;
using ZXing;
using SelviTro;
namespace Miberio.Widgets
{
	class IndividualPuffClickerWidget : Activ8ClickableFrame
	{
		PrescriptionManager pr_manager;
		const int MIN_HEIGHT = 70;
		Grid widget;
		Image medIcon;
		Image btIcon;
		Image battery;
		Label medName;
		Label connectionStatus;
		Label lastSynced;
		int slot;
		DataModel model;

		/// <summary>
		/// Returns false, leaving the labels unchanged, when settings, manager, description,
		/// prescription or batch is missing; returns true once every element has been refreshed.
		/// </summary>
		internal bool UpdateWidget(int _slot, BuddyBand2Settings puff_settings, BuddyBand2Status status)
		{
			slot = _slot;
			if (puff_settings == null)
			{
				return false;
			}
			// This check also keeps a widget built with a null manager, whose labels were never
			// created, from reaching the label updates below.
			if (pr_manager == null) { return false; }




			if (puff_settings == null || puff_settings.Description == null) { return false; }
			// The description must be a batch GUID; both the owning prescription and the batch
			// itself must resolve.
			PrescriptionObject pr_obj = pr_manager.GetPrescriptionFromBatchGuid(puff_settings.Description);
			if (pr_obj == null) { return false; }
			PrescriptionBatchObject pr_batch_obj = pr_manager.GetBatchFromGuid(puff_settings.Description);
			if (pr_batch_obj == null) { return false; }


			// With no status the state is NOT_CONNECTED and the battery is -1, which gives no battery icon.
			BuddyBand2PublicState state = status != null ? status.State : BuddyBand2PublicState.NOT_CONNECTED;
			bool isConnected = BuddyBand2Comms.connectedForState(state);

			// Without a status, -1 maps to no battery image in GetBatteryIcon.
			int battVal = status != null ? status.Battery : -1;//Default for battery state

			String connectionText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Status: {0}"), BuddyBand2Comms.labelForState(state));
			String medNameText = GetDescription(pr_obj, pr_batch_obj, puff_settings);

			// Preventers get a name-specific icon; everything else, including relievers, gets the
			// reliever image.
			ImageSource medImgSource = (pr_obj != null && pr_obj.type == MedicationTypes.PREVENTER) ? GetDefaultPreventerIcon(pr_obj) : (ImageSource)"reliever";
			ImageSource btImageSource = (ImageSource)(isConnected ? "bluetooth_on" : "bluetooth_off");
			ImageSource batteryIcon = (ImageSource)GetBatteryIcon(battVal);

			String lastSyncedDateLabel = Vernacular.Catalog.GetString("Never");
			// DateTime.MinValue is the "never synced" default and is deliberately kept out of the
			// local-time conversion and the minutes calculation.
			DateTime lastSyncedDate = model.GetDateLocalParameter(LocalParameterName.PUFF_SYNC(slot), DateTime.MinValue);
			if (lastSyncedDate != DateTime.MinValue) { lastSyncedDate = lastSyncedDate.ToLocalTime(); }
			int mins_lapsed = 0;//If the last sync was long ago, have some text to notify user.
			if (lastSyncedDate != DateTime.MinValue)
			{
				// Truncated to whole minutes; a sync two and a half hours ago gives 150.
				mins_lapsed = (int)(DateTime.Now - lastSyncedDate).TotalMinutes;
				lastSyncedDateLabel = PrettyDate.FineInformalDate(lastSyncedDate);
			}


			connectionStatus.Text = connectionText;
			medName.Text = medNameText;
			medIcon.Source = medImgSource;
			btIcon.Source = btImageSource;
			battery.Source = batteryIcon;


			//remove gesture event handler
			RemoveSubscriptions();

			// A stale sync makes the tile open troubleshooting for this slot; otherwise it opens
			// the general PUFFClicker page.
			if (mins_lapsed >= Constants.PuffClickerStatusWarnMins)
			{
				lastSynced.Text = Vernacular.Catalog.Format("⚠ Last Sync: {0}", lastSyncedDateLabel);
				lastSynced.FontAttributes = FontAttributes.Bold;
				lastSynced.TextColor = Colors.A8_CAREPLANRED_X;
				// Exactly one click handler is attached per update, after the previous
				// subscriptions were removed above.
				this.OnClickEvent += SlotClickHandler(slot);
			}
			else
			{
				lastSynced.Text = Vernacular.Catalog.Format("Last Sync: {0}", lastSyncedDateLabel);
				lastSynced.FontAttributes = FontAttributes.None;
				lastSynced.TextColor = Colors.A8_CAREPLANGREEN_X;
				this.OnClickEvent += PushToPuffClickerPage();
			}

			// Battery level is read out only when connected, since otherwise no real level is
			// known.
			string mess = $"{medNameText}. Last sync {lastSyncedDateLabel}. Bluetooth is {(isConnected ? "connected" : "not connected")}.";

			if (isConnected)
			{
				mess += " Battery is " + battVal.ToString() + "out of 5 bars";
			}

			AccessibilityEffect.SetAccessibilityLabel(this, mess);
			AccessibilityEffect.SetInAccessibleTree(this, true);
			return true;
		}


		/// <summary>
		/// Builds the layout with placeholder values. Content is left unset when the manager is
		/// null.
		/// </summary>
		public IndividualPuffClickerWidget(PrescriptionManager pfManager, int slot)
		{
			pr_manager = pfManager;
			this.slot = slot;
			this.model = CommonApp.CurrentCommonApp.getDataModel();
			if (pr_manager == null) { return; }



			String connectionText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Status: {0}"), "Unknown");
			String medNameText = "";
			ImageSource medImgSource = (ImageSource)"reliever";
			ImageSource btImageSource = (ImageSource)"bluetooth_off";
			ImageSource batteryIcon = (ImageSource)GetBatteryIcon(-1);//Default for battery state
			String lastSyncedDateLabel = Vernacular.Catalog.GetString("Never");




			Padding = new Thickness(5, 5, 10, 5);
			Margin = new Thickness(5, 0);

			VerticalOptions = LayoutOptions.StartAndExpand;

			// Three columns (icon, auto; text, star; status icons, auto) and three auto-height
			// rows.
			widget = new Grid() { Padding = 0, ColumnSpacing = 0, RowSpacing = 0, VerticalOptions = LayoutOptions.StartAndExpand, MinimumHeightRequest = MIN_HEIGHT };
			widget.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
			widget.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
			widget.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
			widget.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
			widget.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
			widget.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

			medIcon = new Image() { Source = medImgSource, HeightRequest = 36, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 5, 0) };

			btIcon = new Image() { Source = btImageSource, HeightRequest = 20, VerticalOptions = LayoutOptions.Start };

			// Rotated a quarter turn and nudged up so the battery image stands upright beside the
			// last-sync row.
			battery = new Image() { Source = batteryIcon, WidthRequest = 20, Rotation = -90, VerticalOptions = LayoutOptions.End, TranslationY = -8 };

			medName = new Label()
			{
				Text = medNameText,
				FontSize = 18,
				FontAttributes = FontAttributes.Bold,
				TextColor = Theme.GetTheme().PageTextColor,
				VerticalOptions = LayoutOptions.StartAndExpand,
				VerticalTextAlignment = TextAlignment.Start
			};

			connectionStatus = new Label()
			{
				Text = connectionText,
				FontSize = 18,
				TextColor = Theme.GetTheme().PageTextColor,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			};

			lastSynced = new Label()
			{
				FontSize = 18,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				LineBreakMode = LineBreakMode.NoWrap,
				TextColor = Theme.GetTheme().PageTextColor,
				VerticalOptions = LayoutOptions.EndAndExpand,
				VerticalTextAlignment = TextAlignment.End
			};

			lastSynced.Text = Vernacular.Catalog.Format("Last Sync: {0}", lastSyncedDateLabel);
			lastSynced.FontAttributes = FontAttributes.None;
			lastSynced.TextColor = Colors.A8_CAREPLANGREEN_X;

			// Arguments are left, right, top, bottom with exclusive ends; the medication icon
			// spans all three rows of column 0.
			widget.Children.Add(medIcon, 0, 1, 0, 3);
			widget.Children.Add(medName, 1, 2, 0, 1);
			widget.Children.Add(connectionStatus, 1, 2, 1, 2);
			widget.Children.Add(lastSynced, 1, 2, 2, 3);
			widget.Children.Add(btIcon, 2, 3, 0, 1);
			widget.Children.Add(battery, 2, 3, 2, 3);

			Content = widget;
		}

		private EventHandler PushToPuffClickerPage()
		{
			return (arg1, arg2) => {
				CommonApp.CurrentCommonApp.PushDirect(new PuffClickerPage(), Direction.RightToLeft);
			};
		}

		private EventHandler SlotClickHandler(int _slot) {
			return (arg1, arg2) => {
				// Requires the widget's direct parent to be a PuffClickerStatus, otherwise the
				// cast throws.
				CommonApp.CurrentCommonApp.PushDirect(new PuffClickerTroubleshoot((PuffClickerStatus)this.Parent, _slot), Direction.RightToLeft);
			};
		}

		/// <summary>
		/// Assumes po is non-null once pbo is found, as UpdateWidget ensures; the text is the
		/// medication type followed by "PUFFClicker".
		/// </summary>
		public string GetDescription(PrescriptionObject po, PrescriptionBatchObject pbo, BuddyBand2Settings s)
		{
			if (string.IsNullOrWhiteSpace(s.Description)) { return Vernacular.Catalog.GetString("Unknown PUFFClicker"); }

			if (pbo == null) { return Vernacular.Catalog.GetString("Unknown PUFFClicker"); }
			return string.Format("{0} {1}", po.type, "PUFFClicker");
		}

		/// <summary>
		/// Only levels 0 to 5 have images; any other value, including -1, yields null and so no
		/// icon.
		/// </summary>
		public String GetBatteryIcon(int b)
		{
			if (b == 0)
			{
				return "battery_0.png";
			}
			else if (b == 1)
			{
				return "battery_1.png";
			}
			else if (b == 2)
			{
				return "battery_2.png";
			}
			else if (b == 3)
			{
				return "battery_3.png";
			}
			else if (b == 4)
			{
				return "battery_4.png";
			}
			else if (b == 5)
			{
				return "battery_5.png";
			}

			return null;
		}

		public ImageSource GetDefaultPreventerIcon(PrescriptionObject pr_obj)
		{
			if (pr_obj != null)
			{
				// The name is lower-cased, so matching ignores case; unmatched names fall through
				// to the generic preventer icon.
				if (pr_obj.name.ToLower() == "seretide") return (ImageSource)"preventer_purple";
				if (pr_obj.name.ToLower() == "flixotide") return (ImageSource)"preventer_orange";
				if (pr_obj.name.ToLower() == "fostair") return (ImageSource)"preventer_pink";

				return (ImageSource)"preventer";
			}
			return (ImageSource)"preventer";
		}
	}




}
