/*
 * Two dashboard widgets show how many preventer or reliever puffs were taken on the target day,
 * along with the schedule entries of each active prescription. Each widget's Updater works in two
 * stages. The first loads the prescriptions, refreshes their batches and totals the doses. It then
 * returns a delegate, marked as running on the main thread, that rebuilds the whole frame from
 * those results. The constructor, DataUpdated and DateChanged all re-run the Updater, so every
 * refresh throws away the previous layout. While rebuilding, the delegate adds up the height
 * field, and OnMeasure reports it with a fixed width of 60.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Xamarin.Forms;
using Vernacular;
using Newtonsoft.Json.Linq;

using Miberio;
using SelviTro;
using Asthma;

namespace Miberio.Widgets {
	[WidgetDef]
    public class PreventerPuffs : Frame, IWidget, IDataSubscriber {
        public static string Category = WidgetCategory.ASTHMA;
        public static string Title = Catalog.MarkString("Preventer Puffs (large)", null);
        public static string Description = Catalog.MarkString("Displays daily total of Preventer puffs", null);
        
        /// <summary>
        /// Recomputed on every rebuild and returned by OnMeasure. It starts at 0, so the frame
        /// measures 0 tall until the first rebuild has run.
        /// </summary>
        private int height;
        private Updater updater_;

        /// <summary>
        /// pr_objs and doses are written by the Updater's first stage and read by the main-thread
        /// delegate it returns.
        /// </summary>
        PrescriptionManager pr_manager;
        List<PrescriptionObject> pr_objs;
        int doses;

		protected WidgetServices Factory {get; private set;}

        public PreventerPuffs(WidgetServices factory) {
            Factory = factory;
            // The lambda does the data work and returns the UI-building delegate; the Updater is
            // only triggered by the Run calls below.
            updater_ = new Updater("Preventer Puffs Widget", 20, () => {
                // Dropping the time of day means, for example, that a target of 14:30 asks for
                // doses between midnight of that day and midnight of the next.
                DateTime dt = Factory.TargetDate.Date;
                DateTime dt1 = dt.AddDays(1);

                pr_objs = pr_manager.PrescriptionsOfType(MedicationTypes.PREVENTER);
                // Batches for every preventer prescription are refreshed before the dose total is
                // requested.
                foreach (var pr_obj in pr_objs) {
                    pr_manager.UpdateBatches(pr_obj);
                }
                doses = pr_manager.PrescriptionDosesForDay(MedicationTypes.PREVENTER, dt, dt1);

                return delegate {   // on main thread
                    HasShadow = false;
                    CornerRadius = 6;
                    BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor;
                    BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor;
                    VerticalOptions = LayoutOptions.FillAndExpand;
                    Padding = new Thickness(2);
                    CornerRadius = 6;

                    // A new clickable root is built on each rebuild. The click handlers attached
                    // below therefore belong only to this instance and do not pile up across
                    // refreshes.
                    var ml = new Activ8ClickableStackLayout{
                        BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
                        Padding = new Thickness(5),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                    };

                    var sl_1_1 = new StackLayout {
                        Orientation = StackOrientation.Horizontal,
                        Margin = new Thickness(0,0,0,10),
                    };

                    var im_1_1 = new Image{
                        Source = "preventer",
                        HorizontalOptions = LayoutOptions.Start,
                        HeightRequest = 40,
                    };

                    var lb_1_2 = new Activ8ChildLabel {
                        Text = "Preventer Puffs Today",
                        TextColor = Theme.GetTheme().PageTextColor,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontSize = 22,
                    };
                    // Shows the first-stage total. It is hidden below when no prescription exists.
                    var lb_1_3 = new Activ8ChildLabel {
                        Text = doses.ToString(),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        TextColor = Theme.GetTheme().PageTextColor,
                        FontSize = 28,
                        FontAttributes = FontAttributes.Bold
                    };

                    sl_1_1.Children.Add(im_1_1);
                    sl_1_1.Children.Add(lb_1_2);
                    sl_1_1.Children.Add(lb_1_3);

                    ml.Children.Add(sl_1_1);

					// The base of 64 covers the header row and the branches add to it. With no
					// prescription, edit permission gives 64+25 = 89 and no permission gives 64+20
					// = 84.
					height = 64;
                    // A null or empty list replaces the count with a setup prompt.
                    if (pr_objs == null || pr_objs.Count < 1) {
                        lb_1_2.Text = "No Preventer set up";
                        lb_1_3.IsVisible = false;

						var sl_3_11 = new StackLayout {
							Orientation = StackOrientation.Horizontal,
							HorizontalOptions = LayoutOptions.End,
							Margin = new Thickness(0,0,5,5),
						};

						var im_3_12 = new Image{
							Source = "tap",
							HeightRequest = 25,
							Opacity = 0.6,
						};

						var lb_3_13 = new Activ8ChildLabel {
							Text = "",
							TextColor = Theme.GetTheme().HintTextColor,
							HorizontalOptions = LayoutOptions.Center,
							HorizontalTextAlignment = TextAlignment.Start,
							VerticalOptions = LayoutOptions.FillAndExpand,
							VerticalTextAlignment = TextAlignment.Center,
							FontSize = 12,
						};
                        // Only users with edit permission get the tap icon and a root that opens
                        // MedicationPage; everyone else sees a text hint with no click handler.
                        if (CommonApp.CurrentCommonApp.HasEditMedicationPermission()) {
							lb_3_13.Text = "set it up";
							sl_3_11.Children.Add(lb_3_13);
							sl_3_11.Children.Add(im_3_12);
							ml.Children.Add(sl_3_11);

                            // make this clickable
                            ml.OnClickEvent += (object sender, EventArgs e) => {
                                CommonApp.CurrentCommonApp.PushDirect(new MedicationPage(), Direction.LEFT_RIGHT);
                            };
                            
							height+=25;
                        } else {
							lb_3_13.Text = "ask your carer to set it up";
							sl_3_11.Children.Add(lb_3_13);
							ml.Children.Add(sl_3_11);

							height+=20;
                        }
                            
                    } else  {
						// Each uncompleted prescription that has a schedule adds one row per
						// schedule entry, and each row adds 30 to height. One prescription with
						// three entries gives 64 + 3×30 = 154. Completed prescriptions, and those
						// whose schedule_obj is null, add nothing.
						var sl_2_1 = new StackLayout {
							Orientation = StackOrientation.Vertical,
							HorizontalOptions = LayoutOptions.FillAndExpand,
						};
                        foreach (var pr_obj in pr_objs) {   
                            if (!pr_obj.completed) {
								var s_1 = pr_obj.schedule_obj;
                                if (s_1 != null) {
                                    foreach (var s_2 in s_1.schedule) {
										var sl_3_1 = new StackLayout {
											Orientation = StackOrientation.Horizontal,
											HorizontalOptions = LayoutOptions.CenterAndExpand,
										};

										var im_3_1 = new Image{
											Source = "bb2_alarms",
											HeightRequest = 25,
											HorizontalOptions = LayoutOptions.Center,
										};

										// Joins elements 1, 2 and 3 of the entry with spaces;
										// element 0 is not displayed.
										var lb_3_1 = new Activ8ChildLabel {
											Text = string.Format("{0} {1} {2}", s_2[1], s_2[2], s_2[3]),
											TextColor = Theme.GetTheme().PageTextColor,
											HorizontalOptions = LayoutOptions.Center,
											HorizontalTextAlignment = TextAlignment.Start,
											VerticalOptions = LayoutOptions.FillAndExpand,
											VerticalTextAlignment = TextAlignment.Center,
											FontSize = 18,
										};

										sl_3_1.Children.Add(im_3_1);
										sl_3_1.Children.Add(lb_3_1);
										sl_2_1.Children.Add(sl_3_1);
										
										height += 30;
                                    }
								}

                                // Runs once for each uncompleted prescription. With several, the
                                // header icon ends up matching the last uncompleted one in list
                                // order; with none it stays "preventer".
                                im_1_1.Source = GetDefaultPreventerIcon(pr_obj);
                            }
                        }
						// The column is added even when it has no rows, and the whole widget then
						// opens PuffClickerPage when tapped.
						ml.Children.Add(sl_2_1);
						// make this clickable
						ml.OnClickEvent += (object sender, EventArgs e) => {
							CommonApp.CurrentCommonApp.PushDirect(new PuffClickerPage(), Direction.LEFT_RIGHT);
						};
					}

                    // Swapping in the new root replaces the entire previous tree, including its
                    // click handlers.
                    Content = ml;
					
                    // Clears the cached width so that the new height is picked up on the next
                    // measure.
                    InvalidateWidget();
                };
            });

			// Registers this widget for DataUpdated calls. The matching Unsubscribe is in
			// CloseDown.
			MessageCenterUtils.DataUpdated(this);
			// Must be assigned before Run, because the first stage calls pr_manager straight away.
			pr_manager = new PrescriptionManager();

			updater_.Run(0);
		}

		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date) {
			// A null set is treated as "anything may have changed". Otherwise a refresh happens
			// only when one of these six prescription-related names is present.
			if (names == null || names.Contains("Prescription") || names.Contains("Prescription-Dose") || names.Contains("Prescription-Batch") || names.Contains("Prescription-Complete") || names.Contains("Prescription-Schedule") || names.Contains("Prescription-Batch-Complete")) {
                updater_.Run(0);
            }
		}

		~PreventerPuffs () {
		}
		
		/// <summary>
		/// Removes the registration made in the constructor.
		/// </summary>
		public void CloseDown() {
			MessageCenterUtils.Unsubscribe(this);
		}

		public int GetSpan() {
			return 4;
		}

		/// <summary>
		/// Re-running the Updater makes it read Factory.TargetDate again, so the day window follows
		/// the new date.
		/// </summary>
		public void DateChanged(){
			updater_.Run(0);
		}

        /// <summary>
        /// The comparison lower-cases the name, so two specific names get coloured icons whatever
        /// their case, and every other name falls back to the plain icon.
        /// </summary>
        private ImageSource GetDefaultPreventerIcon(PrescriptionObject pr_obj) {
            if (pr_obj.name.ToLower() == "seretide") {
                return "preventer_purple";
            } else if (pr_obj.name.ToLower() == "flixotide")  {
                return "preventer_orange";
            } else {
                return "preventer";
            }
        }

		private void Layout(double width) {
		}
		
		// We need a forward for this not to display garbage when we change size.
		public void InvalidateWidget() {
			// Requests a new layout pass, then resets the cached width.
			ForceLayout();
			layout_ = Double.NaN;
		}
		
		/// <summary>
		/// NaN is unequal to every value, including itself. So the first LayoutIfNecessary call
		/// after construction or invalidation always goes ahead, and later calls with the same
		/// width are skipped.
		/// </summary>
		double layout_ = Double.NaN;
		
		protected void LayoutIfNecessary(double width) {
			if(width != layout_) {
				layout_ = width;
				Layout(width);
			}
		}
		
		/// <summary>
		/// Ignores both constraints: the width is always 60 and the height is whatever the last
		/// rebuild accumulated.
		/// </summary>
		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			LayoutIfNecessary(60);
			return new SizeRequest (new Size(60, height));
		}
	}

	[WidgetDef]
	public class RelieverPuffs : Frame, IWidget, IDataSubscriber {
        public static string Category = WidgetCategory.ASTHMA;
        public static string Title = Catalog.MarkString("Reliever Puffs (large)", null);
        public static string Description = Catalog.MarkString("Displays daily total of Preventer puffs", null);

        /// <summary>
        /// Accumulated during each rebuild and reported by OnMeasure; it is 0 before the first
        /// rebuild.
        /// </summary>
        private int height;
        private Updater updater_;

		/// <summary>
		/// Shared between the Updater's background stage, which writes them, and its main-thread
		/// delegate, which reads them.
		/// </summary>
		PrescriptionManager pr_manager;
		List<PrescriptionObject> pr_objs;
		int doses;

		protected WidgetServices Factory {get; private set;}

		public RelieverPuffs(WidgetServices factory) {
			Factory = factory;

			updater_ = new Updater("Reliever Puffs Widget", 20, () => {
                // The window runs from the start of the target day to the start of the next day.
                DateTime dt = Factory.TargetDate.Date;
                DateTime dt1 = dt.AddDays(1);

				pr_objs = pr_manager.PrescriptionsOfType(MedicationTypes.RELIEVER);
				foreach (var pr_obj in pr_objs) {
					pr_manager.UpdateBatches(pr_obj);
				}
                // The total is requested only after every reliever prescription's batches have
                // been updated.
                doses = pr_manager.PrescriptionDosesForDay(MedicationTypes.RELIEVER, dt, dt1);

				return delegate {   // on main thread
					HasShadow = false;
					CornerRadius = 6;
					BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor;
					BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor;
					VerticalOptions = LayoutOptions.FillAndExpand;
					Padding = new Thickness(2);
					CornerRadius = 6;

					// Rebuilt from scratch each time, so earlier click handlers are discarded
					// together with the old root.
					var ml = new Activ8ClickableStackLayout{
						BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
						Padding = new Thickness(5),
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
					};

					var sl_1_1 = new StackLayout {
						Orientation = StackOrientation.Horizontal,
						Margin = new Thickness(0,0,0,10),
					};

					var im_1_1 = new Image{
						Source = "reliever",
						HorizontalOptions = LayoutOptions.Start,
						HeightRequest = 40,
					};

					var lb_1_2 = new Activ8ChildLabel {
						Text = "Reliever Puffs Today",
						TextColor = Theme.GetTheme().PageTextColor,
						HorizontalOptions = LayoutOptions.Start,
						VerticalOptions = LayoutOptions.FillAndExpand,
						VerticalTextAlignment = TextAlignment.Center,
						FontSize = 22,
					};
					var lb_1_3 = new Activ8ChildLabel {
						Text = doses.ToString(),
						HorizontalOptions = LayoutOptions.EndAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						VerticalTextAlignment = TextAlignment.Center,
						TextColor = Theme.GetTheme().PageTextColor,
						FontSize = 28,
						FontAttributes = FontAttributes.Bold
					};

					sl_1_1.Children.Add(im_1_1);
					sl_1_1.Children.Add(lb_1_2);
					sl_1_1.Children.Add(lb_1_3);

					ml.Children.Add(sl_1_1);

					// Same height arithmetic as the preventer widget: 64, plus 25 or 20 for the
					// setup prompt, or plus 30 for each schedule row.
					height = 64;
					// A null or empty reliever list hides the count and shows a setup hint.
					if (pr_objs == null || pr_objs.Count < 1) {
						lb_1_2.Text = "No Reliever set up";
						lb_1_3.IsVisible = false;

						var sl_3_11 = new StackLayout {
							Orientation = StackOrientation.Horizontal,
							HorizontalOptions = LayoutOptions.End,
							Margin = new Thickness(0,0,5,5),
						};

						var im_3_12 = new Image{
							Source = "tap",
							HeightRequest = 25,
							Opacity = 0.6,
						};

						var lb_3_13 = new Activ8ChildLabel {
							Text = "",
							TextColor = Theme.GetTheme().HintTextColor,
							HorizontalOptions = LayoutOptions.Center,
							HorizontalTextAlignment = TextAlignment.Start,
							VerticalOptions = LayoutOptions.FillAndExpand,
							VerticalTextAlignment = TextAlignment.Center,
							FontSize = 12,
						};
						// Without edit permission, the hint is plain text and tapping does
						// nothing.
						if (CommonApp.CurrentCommonApp.HasEditMedicationPermission()) {
							lb_3_13.Text = "set it up";
							sl_3_11.Children.Add(lb_3_13);
							sl_3_11.Children.Add(im_3_12);
							ml.Children.Add(sl_3_11);

							// make this clickable
							ml.OnClickEvent += (object sender, EventArgs e) => {
								CommonApp.CurrentCommonApp.PushDirect(new MedicationPage(), Direction.LEFT_RIGHT);
							};

							height+=25;
						} else {
							lb_3_13.Text = "ask your carer to set it up";
							sl_3_11.Children.Add(lb_3_13);
							ml.Children.Add(sl_3_11);

							height+=20;
						}

					} else  {
						var sl_2_1 = new StackLayout {
							Orientation = StackOrientation.Vertical,
							HorizontalOptions = LayoutOptions.FillAndExpand,
						};
						// Skips completed prescriptions and those without a schedule_obj; each
						// remaining schedule entry becomes a 30-high row.
						foreach (var pr_obj in pr_objs) {   
							if (!pr_obj.completed) {
								var s_1 = pr_obj.schedule_obj;
								if (s_1 != null) {
									foreach (var s_2 in s_1.schedule) {
										var sl_3_1 = new StackLayout {
											Orientation = StackOrientation.Horizontal,
											HorizontalOptions = LayoutOptions.CenterAndExpand,
										};

										var im_3_1 = new Image{
											Source = "bb2_alarms",
											HeightRequest = 25,
											HorizontalOptions = LayoutOptions.Center,
										};

										// Displays elements 1 to 3 of the schedule entry separated
										// by spaces.
										var lb_3_1 = new Activ8ChildLabel {
											Text = string.Format("{0} {1} {2}", s_2[1], s_2[2], s_2[3]),
											TextColor = Theme.GetTheme().PageTextColor,
											HorizontalOptions = LayoutOptions.Center,
                                            HorizontalTextAlignment = TextAlignment.Start,
											VerticalOptions = LayoutOptions.FillAndExpand,
                                            VerticalTextAlignment = TextAlignment.Center,
											FontSize = 18,
										};

										sl_3_1.Children.Add(im_3_1);
										sl_3_1.Children.Add(lb_3_1);
										sl_2_1.Children.Add(sl_3_1);

										height += 30;
									}
								}
							}
						}
						// Whenever at least one prescription exists, tapping opens
						// PuffClickerPage, even if no schedule rows were added.
						ml.Children.Add(sl_2_1);
						// make this clickable
						ml.OnClickEvent += (object sender, EventArgs e) => {
							CommonApp.CurrentCommonApp.PushDirect(new PuffClickerPage(), Direction.LEFT_RIGHT);
						};
					}

					Content = ml;

					// Resets the cached width so the new height is measured.
					InvalidateWidget();
				};
			});
            
			// Subscribes before pr_manager is created, but pr_manager is still set before the Run
			// call that reads it.
			MessageCenterUtils.DataUpdated(this);
			pr_manager = new PrescriptionManager();

            updater_.Run(0);
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date) {
			// Uses the same name filter as the preventer widget, with null meaning "refresh
			// unconditionally".
			if (names == null || names.Contains("Prescription") || names.Contains("Prescription-Dose") || names.Contains("Prescription-Batch") || names.Contains("Prescription-Complete") || names.Contains("Prescription-Schedule") || names.Contains("Prescription-Batch-Complete")) {
                updater_.Run(0);
            }
        }

        ~RelieverPuffs () {
        }

		public void CloseDown() {
			MessageCenterUtils.Unsubscribe(this);
		}

		public int GetSpan() {
			return 4;
		}

		public void DateChanged(){
			updater_.Run(0);
		}

		private void Layout(double width) {
		}

		// We need a forward for this not to display garbage when we change size.
		public void InvalidateWidget() {
			// Forces a layout pass and clears the cached width.
			ForceLayout();
			layout_ = Double.NaN;
		}

		/// <summary>
		/// The NaN sentinel guarantees that the next LayoutIfNecessary call proceeds.
		/// </summary>
		double layout_ = Double.NaN;

		protected void LayoutIfNecessary(double width) {
			if(width != layout_) {
				layout_ = width;
				Layout(width);
			}
		}

		/// <summary>
		/// Always returns width 60 and the height from the last rebuild, whatever the constraints.
		/// </summary>
		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			LayoutIfNecessary(60);
			return new SizeRequest (new Size(60, height));
		}
	}
}
