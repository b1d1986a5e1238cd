/*
 * Dashboard widget that shows one row per configured PUFFClicker slot, with its medication type,
 * connection state, battery level and last sync time. The constructor subscribes to data,
 * device-status and local-parameter messages, and each relevant message calls Run on one shared
 * Updater. That Updater was given UpdateInner, which refreshes prescription batches and then
 * returns an action that clears and rebuilds the child views. While rebuilding, the action adds up
 * a fixed height for each view, and OnMeasure reports that height. Tapping a row opens a
 * troubleshooting page if the last sync is stale, or the full PUFFClicker page otherwise.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using ZXing.Net.Mobile.Forms;
using ZXing;

using SelviTro;

namespace Miberio.Widgets {
	[WidgetDef]
	public class PuffClickerStatus : StackLayout, IWidget, IDataSubscriber, IBB2StatusSubscriber, ILocalParamSubscriber {
		public static string Category = WidgetCategory.ASTHMA;
		public static string Title = Vernacular.Catalog.MarkString("PUFFClicker Status", null);
		public static string Description = Vernacular.Catalog.MarkString("Displays status of your connected PUFFClickers", null);

		/// <summary>
		/// Shared refresh trigger: every subscription callback and DateChanged call Run on it
		/// instead of rebuilding directly.
		/// </summary>
		Updater data_updater_;

		protected WidgetServices Factory { get; private set; }

		/// <summary>
		/// Width last passed to Layout. NaN never equals any width, so resetting it to NaN makes
		/// the next measure call Layout again.
		/// </summary>
		double layout_ = double.NaN;

		public PrescriptionManager pr_manager;
		public DataModel model;
		private List<PrescriptionObject> pr_objs;
		private int doses;
		/// <summary>
		/// Sum of fixed row heights from the last rebuild; OnMeasure reads it.
		/// </summary>
		private int height;

		public PuffClickerStatus(WidgetServices factory) {
			Factory = factory;

			// Created before the subscriptions below, because their callbacks call Run on it.
			data_updater_ = new Updater("PUFFClicker Status", 20, UpdateInner);

			this.model = CommonApp.CurrentCommonApp.getDataModel();
			BackgroundColor = Theme.GetTheme().DashboardBGColor;

			pr_manager = new PrescriptionManager();

			MessageCenterUtils.DataUpdated(this);
			MessageCenterUtils.SubscribeToBB2Status(this);
			MessageCenterUtils.LocalParamsUpdated(this);

			// Initial run, so the widget fills in without waiting for a message.
			data_updater_.Run();
		}

		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date) {
			// A null set is treated as "anything may have changed"; otherwise only
			// prescription-related names trigger a refresh.
			if (names == null ||
				names.Contains("Prescription") ||
				names.Contains("Prescription-Dose") ||
				names.Contains("Prescription-Batch") ||
				names.Contains("Prescription-Complete") ||
				names.Contains("Prescription-Schedule") ||
				names.Contains("Prescription-Batch-Complete")) {
				data_updater_.Run();
			}
		}

		public void LocalParamsUpdated(ISet<string> names) {
			// As with data updates, null means refresh unconditionally.
			if (names == null) {
				data_updater_.Run();
				return;
			} else {
				// A sync or working-settings change for any slot triggers one Run, and the loop
				// stops at the first match.
				for (int slot = 0; slot < Constants.PuffClickerInstances; slot++) {
					if (names.Contains(LocalParameterName.PUFF_SYNC(slot))) {
						data_updater_.Run();
						break;
					} else if (names.Contains(LocalParameterName.PUFF_WORKING_SETTINGS(slot))) {
						data_updater_.Run();
						break;
					}
				}
			}
		}

		public void BB2StatusChanged() {
			data_updater_.Run();
		}

		~PuffClickerStatus() {
		}

		public void CloseDown() {
			MessageCenterUtils.Unsubscribe(this);
		}

		public int GetSpan() {
			return 4;
		}

		public void DateChanged() {
			data_updater_.Run();
		}

		/// <summary>
		/// The body runs RefreshPrescripton first, then returns the closure that rebuilds the view
		/// tree.
		/// </summary>
		private Action UpdateInner() {
			var end = Factory.TargetDate.Date;
			end.AddDays(1);

			RefreshPrescripton();

			return () => {
				// Reset because each rebuild recomputes the total height from scratch.
				height = 0;
				Children.Clear();
				var title_widget = new Frame {
					Content = new Label {
						Text = "Your PUFFClickers".Catalog(),
						HorizontalTextAlignment = TextAlignment.Center,
						VerticalTextAlignment = TextAlignment.Center,
						TextColor = Theme.GetTheme().PageTextColor,
					},
					HasShadow = false,
					BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor,
					BackgroundColor = Theme.GetTheme().PageLabelBGColor,
					VerticalOptions = LayoutOptions.Start,
					Padding = new Thickness(2.0),
					CornerRadius = 6,
				};
				// Fixed height allowance for the title frame.
				height += 25;
				Children.Add(title_widget);

				BackgroundColor = Theme.GetTheme().DashboardBGColor;

				int pc_num = 0;
				// A slot gets a row only if its settings exist with a non-empty BluetoothID, have
				// a Description, and that Description resolves to both a prescription and a batch.
				for (int i = 0; i < Constants.PuffClickerInstances; i++) {
					var config = GetConfig(i);
					if (config == null) {
						continue;
					}
					if (pr_manager == null) {
						continue;
					}
					if (config == null) {
						continue;
					}
					if (config.Description == null) {
						continue;
					}
					// The settings Description is used as the batch guid for both lookups.
					var pr_obj = pr_manager.GetPrescriptionFromBatchGuid(config.Description);
					if (pr_obj == null) {
						continue;
					}

					var pb_obj = pr_manager.GetBatchFromGuid(config.Description);

					if (pb_obj == null) {
						continue;
					}

					var status = GetStatus(i);
					// If no status is available, the row shows NOT_CONNECTED with battery -1.
					var state = status != null ? status.State : BuddyBand2PublicState.NOT_CONNECTED;
					var connected = BuddyBand2Comms.connectedForState(state);
					// A battery of -1 makes GetBatteryIcon return null, so no battery image is
					// shown.
					var battery = status != null ? status.Battery : -1;

					var status_desc = "Status: {0}".Catalog(BuddyBand2Comms.labelForState(state));
					var desc = GetDescription(pr_obj, pb_obj, config);
					ImageSource typeicon;
					// Preventers get an icon chosen by prescription name; any other type gets the
					// reliever icon.
					if (pr_obj != null && pr_obj.type == MedicationTypes.PREVENTER) {
						typeicon = GetDefaultPreventerIcon(pr_obj);
					} else {
						//Assume reliever
						typeicon = "reliever";
					}
					ImageSource bticon = connected ? "bluetooth_on" : "bluetooth_off";
					ImageSource bticlock = GetBatteryIcon(battery);

					var wrapped_item = new Activ8ClickableFrame {
						Content = new StackLayout {
							Orientation = StackOrientation.Horizontal,
							Children = {
								new Image {
									Source = typeicon,
									HeightRequest = 36,
								},
								new StackLayout {
									Children = {
										new Label {
											Text = desc,
											FontSize = 18,
											FontAttributes = FontAttributes.Bold,
											TextColor = Theme.GetTheme().PageTextColor,
											VerticalOptions = LayoutOptions.StartAndExpand,
											VerticalTextAlignment = TextAlignment.Start
										},
										new Label {
											Text = status_desc,
											VerticalOptions = LayoutOptions.CenterAndExpand,
											FontSize = 18,
											TextColor = Theme.GetTheme().PageTextColor,
											VerticalTextAlignment = TextAlignment.Center,
										},
									},
									Spacing = 0.0,
									HeightRequest = 70.0,
									Padding = new Thickness(0),
								},
								new StackLayout {
									Orientation = StackOrientation.Vertical,
									Spacing = 0,
									Padding = new Thickness(2),
									VerticalOptions = LayoutOptions.FillAndExpand,
									HorizontalOptions = LayoutOptions.EndAndExpand,
									Children = {
										new Image {
											Source = bticon,
											HeightRequest = 20,
											VerticalOptions = LayoutOptions.StartAndExpand
										},
										new Image {
											Source = bticlock,
											WidthRequest = 20,
											Rotation = -90,
											VerticalOptions = LayoutOptions.EndAndExpand,
											TranslationY = -8,
										},
									}
								},
							}
						}, //Content
						Padding = new Thickness(5.0, 5.0, 10.0, 5.0),
						Margin = new Thickness(5.0, 0),
					}; //Wrapped Item

					// DateTime.MinValue marks a slot with no recorded sync; it is kept as it is,
					// so that ToLocalTime cannot move it off MinValue.
					var sync_date = model.GetDateLocalParameter(LocalParameterName.PUFF_SYNC(i), DateTime.MinValue);
					// Converted only when a sync was recorded.
					if (sync_date != DateTime.MinValue) { sync_date = sync_date.ToLocalTime(); }
					var sync_delta = 0;
					var sync_desc = "Never".Catalog();

					if (sync_date != DateTime.MinValue) {
						// Whole minutes since the last sync. For example, a sync 90 minutes ago
						// gives 90. A slot that never synced keeps 0 but shows "Never".
						sync_delta = (int)(System.DateTime.Now - sync_date).TotalMinutes;
						sync_desc = PrettyDate.FineInformalDate(sync_date);
					}

					var label = new Label {
						FontSize = 18,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						LineBreakMode = LineBreakMode.NoWrap,
						TextColor = Theme.GetTheme().PageTextColor,
						VerticalOptions = LayoutOptions.EndAndExpand,
						VerticalTextAlignment = TextAlignment.End,
					};

					// A stale sync gives a bold red warning, and tapping opens troubleshooting for
					// this slot; otherwise the label is green and tapping opens the full page.
					if (sync_delta >= Constants.PuffClickerStatusWarnMins) {
						label.Text = Vernacular.Catalog.Format("⚠ Last Sync: {0}", sync_desc);
						label.FontAttributes = FontAttributes.Bold;
						label.TextColor = Colors.A8_CAREPLANRED_X;
						// Passing i into a method copies it, so each handler keeps its own slot
						// number rather than the loop variable's final value.
						wrapped_item.OnClickEvent += SlotClickHandler(i);
					} else {
						label.Text = Vernacular.Catalog.Format("Last Sync: {0}", sync_desc);
						label.FontAttributes = FontAttributes.None;
						label.TextColor = Colors.A8_CAREPLANGREEN_X;

						//Push full page
						wrapped_item.OnClickEvent += (object sender, EventArgs e) => {
							CommonApp.CurrentCommonApp.PushDirect(new PuffClickerPage(), Direction.RightToLeft);
						};
					}

					// Children[1] is the middle StackLayout holding the description and status
					// labels, so the sync label goes beneath them. This relies on the order in
					// which Content was built.
					var container = ((wrapped_item.Content as StackLayout).Children[1] as StackLayout);
					container.Children.Add(label);

					pc_num++;
					// Fixed height allowance per slot row.
					height += 85;
					Children.Add(wrapped_item);
				}

				// When no slot qualified, a placeholder with its own height allowance is shown;
				// tapping it opens PuffClickerPage.
				if (pc_num == 0) {
					height += 90;
					var to_add_frame = new Activ8ClickableFrame() {
						Content = new StackLayout {
							Children = {
								new Label {
									Text = Vernacular.Catalog.Format("No PUFFClickers added"),
									FontSize = 18,
									HorizontalTextAlignment = TextAlignment.Center,
									TextColor = Theme.GetTheme().PageTextColor,
								},
								new StackLayout {
									Orientation = StackOrientation.Horizontal,
									HorizontalOptions = LayoutOptions.End,
									Margin = new Thickness(0, 10.0 ,5.0 ,5.0),
									Children = {
										new Label {
											Text = "add a PUFFClicker",
											TextColor = Theme.GetTheme().HintTextColor,
											HorizontalOptions = LayoutOptions.Center,
											HorizontalTextAlignment = TextAlignment.Start,
											VerticalOptions = LayoutOptions.FillAndExpand,
											VerticalTextAlignment = TextAlignment.Center,
											FontSize = 12
										},
										new Image {
											HeightRequest = 24,
											Opacity = 0.6,
											Source = "tap"
										},

									},
								},
							}
						},
						Margin = new Thickness(5.0, 0.0, 5.0, 0.0),
						Padding = new Thickness(5.0, 10, 5.0, 5.0),
					};

					to_add_frame.OnClickEvent += (object sender, EventArgs e) => {
						CommonApp.CurrentCommonApp.PushDirect(new PuffClickerPage(), Direction.RightToLeft);
					};

					Children.Add(to_add_frame);
				}

				// Forces layout and clears the cached width, so the next measure reruns Layout.
				InvalidateWidget();
			};
		}

		/// <summary>
		/// Returns a handler that opens the troubleshooting page for the given slot and passes this
		/// widget to it.
		/// </summary>
		private EventHandler SlotClickHandler(int slot) {
			return (object arg1, EventArgs arg2) => {
				CommonApp.CurrentCommonApp.PushDirect(new PuffClickerTroubleshoot(this, slot), Direction.RightToLeft);
			};
		}

		/// <summary>
		/// Calls Batches for each incomplete preventer or reliever prescription and discards the
		/// result; completed prescriptions and other types are skipped.
		/// </summary>
		public void RefreshPrescripton() {
			foreach (var pr_obj in pr_manager.Prescriptions) {
				if (!pr_obj.completed) {
					if (pr_obj.type == MedicationTypes.PREVENTER) {
						pr_manager.Batches(pr_obj);
					} else if (pr_obj.type == MedicationTypes.RELIEVER) {
						pr_manager.Batches(pr_obj);
					}
				}
			}
		}

		/// <summary>
		/// Names are compared after ToLower, so matching ignores case; a null prescription or an
		/// unmatched name gets the plain preventer icon.
		/// </summary>
		public ImageSource GetDefaultPreventerIcon(PrescriptionObject pr_obj) {
			if (pr_obj != null) {
				if (pr_obj.name.ToLower() == "seretide") {
					return "preventer_purple";
				} else if (pr_obj.name.ToLower() == "flixotide") {
					return "preventer_orange";
				} else {
					return "preventer";
				}
			} else {
				return "preventer";
			}
		}

		/// <summary>
		/// Maps levels 0 to 5 to an image file; any other value, including the -1 fallback, returns
		/// null.
		/// </summary>
		public string GetBatteryIcon(int b) {
			if (b == 0) {
				return "battery_0.png";
			} else if (b == 1) {
				return "battery_1.png";
			} else if (b == 2) {
				return "battery_2.png";
			} else if (b == 3) {
				return "battery_3.png";
			} else if (b == 4) {
				return "battery_4.png";
			} else if (b == 5) {
				return "battery_5.png";
			}
			return null;
		}

		/// <summary>
		/// Returns the unknown label when the settings description is blank or the batch is
		/// missing; otherwise the text is built from the prescription's type.
		/// </summary>
		public string GetDescription(PrescriptionObject po, PrescriptionBatchObject pbo, BuddyBand2Settings s) {
			if (string.IsNullOrWhiteSpace(s.Description)) {
				return "Unknown PUFFClicker".Catalog();
			}

			if (pbo == null) {
				return "Unknown PUFFClicker".Catalog();
			} else {
				return string.Format("{0} PUFFClicker", po.type);
			}
		}

		/// <summary>
		/// Reads the desired settings for the slot; settings whose BluetoothID is Guid.Empty count
		/// as not configured and yield null.
		/// </summary>
		public BuddyBand2Settings GetConfig(int slot) {
			var config = model.GetObjectLocalParameter<BuddyBand2Settings>(LocalParameterName.PUFF_DESIRED_SETTINGS(slot));
			if (config != null) {
				if (!config.BluetoothID.Equals(Guid.Empty)) {
					return config;
				} else {
					return null;
				}
			} else {
				return null;
			}
		}

		/// <summary>
		/// When the app has no device object for the slot, a new NOT_CONNECTED status is returned
		/// with -1 values and no collection.
		/// </summary>
		public BuddyBand2Status GetStatus(int slot) {
			var pc = CommonApp.CurrentCommonApp.getPuffClicker(slot);
			if (pc != null) {
				return pc.GetStatus();
			} else {
				return new BuddyBand2Status(BuddyBand2PublicState.NOT_CONNECTED, -1, -1, BuddyBand2RawCollectionState.NOT_COLLECTING);
			}
		}

		void Layout(double width) {
		}

		public void InvalidateWidget() {
			ForceLayout();
			layout_ = double.NaN;
		}

		/// <summary>
		/// Calls Layout only when the width differs from the last one used.
		/// </summary>
		protected void LayoutIfNecessary(double width) {
			if (width != layout_) {
				layout_ = width;
				Layout(width);
			}
		}

		/// <summary>
		/// Ignores both constraints. Width is fixed at 60 and height comes from the last rebuild.
		/// For example, two rows give 25 + 2 × 85 = 195, and no rows give 25 + 90 = 115.
		/// </summary>
		protected override SizeRequest OnMeasure(double widthConstraint,
												 double heightConstraint) {
			LayoutIfNecessary(60);
			return new Xamarin.Forms.SizeRequest(new Size(60, height));
		}
	}
}
