/*
 * Defines two dashboard widgets that share one update pattern. Each subscribes to data or
 * parameter notifications through MessageCenterUtils and refreshes through an Updater built around
 * UpdateInner. UpdateInner gathers the data first and returns an Action that applies it to the
 * view, and CloseDown must be called to end the subscriptions. Medication rebuilds a list of
 * Xamarin.Forms elements, one row per unfinished batch of each unfinished prescription, and
 * reports its height from a running total. Height is drawn directly on a canvas and shows the
 * latest height value up to the target date.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;

#endregion

namespace Miberio.Widgets
{
    /// <summary>
    /// Lists active medication batches as tappable rows that open a batch detail page, or shows a
    /// prompt that opens the medication page when there are none.
    /// </summary>
    [WidgetDef]
    public class Medication : StackLayout, IWidget, IDataSubscriber
    {
		public static string Category = WidgetCategory.MEDICATION;
		public static string Title = Vernacular.Catalog.MarkString("Medication Quick Dose", null);
		public static string Description = Vernacular.Catalog.MarkString("Displays your active medications", null);
   
		private DataModel model;
		private PrescriptionManager pr_manager;
		private Updater updater_;
		/// <summary>
		/// The pixel height is added up while the rows are built and returned by OnMeasure;
		/// UpdateInner sets it back to 0 before each rebuild.
		/// </summary>
		private int height;

        protected WidgetServices Factory { get; private set; }

		private double layout_ = double.NaN;

		public Medication(WidgetServices factory)
		{
            Factory = factory;
			// The constructor only sets up its fields and subscriptions; the first rebuild comes
			// from the updater_.Run() call at its end.
			updater_ = new Updater("Medication Manager Widget", 20, UpdateInner);

			model = CommonApp.CurrentCommonApp.getDataModel();
			pr_manager = new PrescriptionManager();

			//setup observations
			MessageCenterUtils.DataUpdated(this);

			BackgroundColor = Theme.GetTheme().DashboardBGColor;

			updater_.Run();
		}

		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// A null set of names is taken to mean that anything may have changed, so it also
			// triggers a rebuild.
			if (names == null || names.Contains("Prescription") || names.Contains("Prescription-Batch") || names.Contains("Prescription-Complete") || names.Contains("Prescription-Batch-Complete")) 
            {
				updater_.Run();
			}
		}

		~Medication() 
        {
		}

		public void CloseDown()
		{
			MessageCenterUtils.Unsubscribe(this);
        }

		public int GetSpan()
		{
			return 4;
		}

		public void DateChanged()
		{
			updater_.Run();
		}

		/// <summary>
		/// The prescriptions are read before the Action is returned, while the rows are built
		/// inside the Action. Inside it, the existing children are cleared first, so running it
		/// again replaces the list rather than appending to it.
		/// </summary>
		private Action UpdateInner()
		{
			height = 0;
			var _pr_objs = pr_manager.Prescriptions;

			return () =>
			{
				//clear up current data
				Children.Clear();

				BackgroundColor = Theme.GetTheme().DashboardBGColor;

				var frame = new Frame {
					HasShadow = false,
					BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor
				};
				frame.BackgroundColor = Theme.GetTheme().PageLabelBGColor;

				frame.VerticalOptions = LayoutOptions.Start;
				frame.Padding = new Thickness(2);
				frame.CornerRadius = 6;

				frame.Content = new Label
				{
					Text = Vernacular.Catalog.GetString("Your Medications", null),
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					TextColor = Theme.GetTheme().PageTextColor
				};

				// The header frame adds 25 to the height total.
				height += 25;

				Children.Add(frame);

				bool items = false;
				foreach (var pr_i in _pr_objs)
				{
					if (!pr_i.completed)
					{
						var batches = pr_manager.Batches(pr_i);
						foreach (var batch in batches) 
						{
							if (!batch.completed)
							{
								// Each visible batch adds 75, so two active batches give 25 + 150
								// = 175.
								height += 75;

								var style = new Activ8ClickableFrame()
									{
										Margin = new Thickness(5, 0, 5, 0),
										Padding = new Thickness(10)
									};
								
								var entry = new Grid()
									{ 
										HorizontalOptions = LayoutOptions.FillAndExpand
									};

								// The row has a fixed 40-pixel icon column, with the remaining
								// width split 3:2 between the text stack and the button, all in
								// one 49-pixel row.
								entry.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) });
								entry.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
								entry.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
								entry.RowDefinitions.Add(new RowDefinition { Height = new GridLength(49, GridUnitType.Absolute) });

								var tmp_stack = new StackLayout()
								{
									Spacing = 0,
								};
								tmp_stack.VerticalOptions = LayoutOptions.FillAndExpand;

								var Caption_ = new Label();
								Caption_.Text = Vernacular.Catalog.Format("{0}", pr_i.name); 
								Caption_.FontAttributes = FontAttributes.Bold;
								Caption_.FontSize = 18;
								Caption_.VerticalOptions = LayoutOptions.StartAndExpand;
								Caption_.TextColor = Theme.GetTheme().PageTextColor;
								var l1 = Caption_;

								// When a batch has no note, its start date is written into
								// batch.batch_note itself, so the batch object is changed, not
								// just the label.
								if (String.IsNullOrWhiteSpace(batch.batch_note)) 
								{
									batch.batch_note = batch.start_date.ToString("dd/MM/yy");
								}

								var l2 = new Label()
								{
									Text = batch.batch_note,
									FontSize = 18,
									VerticalOptions = LayoutOptions.EndAndExpand,
									TextColor = Theme.GetTheme().PageTextColor
								};
								                                                         
								var blue_button_ = new BlueButton 
									{ 
										Text = Vernacular.Catalog.GetString("Add dose", null),
									};
								                        
								style.OnClickEvent += 
									(object sender, EventArgs e) =>
									{
										// Before the detail page opens, taken_doses is replaced
										// with a fresh collection and refilled from every
										// "Prescription-Dose" entry related to the batch's GUID.
										// Guid.Parse throws if batch.guid is not in GUID form.
										// Both the frame and the button run the same steps.
										batch.taken_doses = new SortedJsonItem();
										model.JsonDataForTrackerByRelatedToGuid("Prescription-Dose", Guid.Parse(batch.guid),
											(DateTime arg1, string arg2, string arg3, string arg4) => { batch.taken_doses.Add(new JsonItem {StartDate = arg1, Value = arg2, Guid = arg3}); }, -1);

										// The detail page gets a callback that pops it, an empty
										// second callback, and the shared manager, prescription
										// and batch.
										IMiberioEx.PushDirectIfNot<MedicationBatchDetail>(CommonApp.CurrentCommonApp, () => 
											{ 
												return new MedicationBatchDetail(
													() => CommonApp.CurrentCommonApp.PopDirect(),
													() => 
													{ 
													},
													pr_manager,
													pr_i,
													batch);
											},
											Direction.RightToLeft);
										
									};

								blue_button_.Clicked += 
									(object sender, EventArgs e) =>
									{
										batch.taken_doses = new SortedJsonItem();
										model.JsonDataForTrackerByRelatedToGuid("Prescription-Dose", Guid.Parse(batch.guid),
											(DateTime arg1, string arg2, string arg3, string arg4) => { batch.taken_doses.Add(new JsonItem {StartDate = arg1, Value = arg2, Guid = arg3}); }, -1);

										IMiberioEx.PushDirectIfNot<MedicationBatchDetail>(CommonApp.CurrentCommonApp, () => 
											{ 
												return new MedicationBatchDetail(
													() => CommonApp.CurrentCommonApp.PopDirect(),
													() => 
													{ 
													},
													pr_manager,
													pr_i,
													batch);
											},
											Direction.RightToLeft);
									};
								
								var image = new Image
								{
									HeightRequest = 40
								}; 

								// Type matching is case-insensitive through ToLower. Preventers
								// get an icon chosen by prescription name, and unknown types fall
								// back to a generic icon.
								if (pr_i.type.ToLower() == "preventer")
								{
									image.Source = GetDefaultPreventerIcon(pr_i);
								}
								else if (pr_i.type.ToLower() == "reliever")
								{
									image.Source = "reliever";
								}
								else 
								{
									image.Source = "generic_medication";
								}

								tmp_stack.Children.Add(l1);
								tmp_stack.Children.Add(l2);


								entry.Children.Add(image, 0, 0);
								entry.Children.Add(tmp_stack, 1, 0);
								entry.Children.Add(blue_button_, 2, 0);

								style.Content = entry;

								Children.Add(style);

								items = true;
							}
						}
					}
				}

				// Without any visible batch, the list is replaced by a single placeholder card
				// worth 90 pixels, whose tap opens a MedicationPage.
				if (!items)
				{
					height += 90;


                    var style = new Activ8ClickableFrame()
                        {
                        Margin = new Thickness(5, 0, 5, 0),
                        Padding = new Thickness(5,10,5,5)
                    };
                        

					style.OnClickEvent +=
						(object sender, EventArgs e) => { CommonApp.CurrentCommonApp.PushDirect(new MedicationPage(null, null, DateTime.Now, 1), Direction.RightToLeft); };


					var content = new StackLayout {};

					var text_label = new Label
					{
						Text = Vernacular.Catalog.Format("No medications added"),
						FontSize = 18,
						HorizontalTextAlignment = TextAlignment.Center,
						TextColor = Theme.GetTheme().PageTextColor
					};

					var arrow_stack = new StackLayout
						{ 
							HorizontalOptions = LayoutOptions.End,
							Orientation = StackOrientation.Horizontal,
							Margin = new Thickness(0, 10, 5, 5)
						};

					var tap_image = new Image
                        { 
                            Source = ImageSource.FromFile("tap"),
                            HeightRequest = 24,
                            Opacity = 0.6
                        };
                    
					var label = new Label
                        { 
                            Text = "add a medication",
							TextColor = Theme.GetTheme().HintTextColor,
                            HorizontalOptions = LayoutOptions.Center,
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            VerticalTextAlignment = TextAlignment.Center,
                            FontSize = 12
                        };

					arrow_stack.Children.Add(label);
					arrow_stack.Children.Add(tap_image);


					content.Children.Add (text_label);
					content.Children.Add (arrow_stack);

					style.Content = content;

					Children.Add(style);
				}

			};
		}

		/// <summary>
		/// Two particular prescription names, compared in lower case, get coloured preventer icons;
		/// every other name gets the plain one.
		/// </summary>
		private string GetDefaultPreventerIcon(PrescriptionObject pr_obj)
		{
			if (pr_obj.name.ToLower() == "seretide") { return "preventer_purple"; }
			else if (pr_obj.name.ToLower() == "flixotide") { return "preventer_orange"; }
			return "preventer";
		}

        private void Layout(double width)
        {
        }

        public void InvalidateWidget()
        {
            base.ForceLayout();
			// NaN never compares equal to any width, so the next LayoutIfNecessary call always
			// runs the layout again.
			layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            // The layout runs only when the width differs from the last width it ran for.
            if (width != layout_)
            {
                // Stop recursive calls here!
                layout_ = width;

                Layout(width);
            }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
			// The reported width is fixed at 1000 and the height is the running total; the
			// constraints passed in are not used.
			return new SizeRequest(new Size(1000, height));
        }       
    }

	/// <summary>
	/// Shows the latest recorded height, formatted in the user's units, below an icon and a title.
	/// Tapping it opens the height page for the target date.
	/// </summary>
	[WidgetDef]
	public class Height : NGraphics.NControlTapView, IWidget, IDataSubscriber, IParamSubscriber
	{
		public static string Category = WidgetCategory.BODY_COMPOSITION;
		public static string Title = Vernacular.Catalog.MarkString("Current Height", null);
		public static string Description = Vernacular.Catalog.MarkString("Displays your most recent height value", null);

		private IconBit icon_;
		private TextBit t0_;   // Title
		private TextBit t2_;   // Latest
		/// <summary>
		/// MARGIN and ICON_HEIGHT are passed through NCM before they are used as pixel sizes.
		/// </summary>
		private double MARGIN = 0.1;
		private double ICON_HEIGHT = 0.7;
		private Updater updater_ = null;

        protected WidgetServices Factory { get; private set; }

		private double layout_ = double.NaN;

		public Height(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
            Factory = factory;
            // The constructor builds the icon and text bits, subscribes, and then runs the first
            // update.
            updater_ = new Updater("Height Widget", 20, UpdateInner);

			icon_ = new IconBit(Graphics, "tracker_icon_measurement", NCM(ICON_HEIGHT));

			t0_ = new TextBit(Graphics, factory.LargeFont) { 
				Text = Vernacular.Catalog.GetString(TrackerLabels.HEIGHT, null),
                Color = Theme.GetTheme().DashboardWidgetTrackerNameColor,
			};

			t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { 
				Text = "--",
                Color = Theme.GetTheme().NoValueTextColor,
			};

			// Subscribing to both data and parameter notifications lets the value be re-read and
			// re-formatted when units change, as well as when new heights arrive.
			MessageCenterUtils.DataUpdated(this);
			MessageCenterUtils.ParamsUpdated(this);

			updater_.Run();
		}

		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			if (names == null || names.Contains("Height")) 
            {
				updater_.Run();
			}
		}

		public void ParamsUpdated(ISet<string> names) 
        {
			// A change to either unit parameter triggers a refresh, because ToHumanString formats
			// the value in those units.
			if (names == null || names.Contains("user-units") || names.Contains("user-height-units")) 
            {
				updater_.Run();
			}
		}

		~Height() 
        {
		}

		public void CloseDown()
		{
			MessageCenterUtils.Unsubscribe(this);
        }

		public int GetSpan()
		{
			return 2;
		}

		public void DateChanged()
		{
			updater_.Run();
		}

		private Action UpdateInner()
		{
			var model = CommonApp.CurrentCommonApp.getDataModel();
            var target = Factory.TargetDate.Date;
            // Using the start of the next day as the cutoff makes items recorded at any time on
            // the target day count as the latest.
            var start_of_target = target.AddDays(1);
			var htn = model.GetLatestNumericItemForType("Height", start_of_target);

			return () =>
			{
				// With no item, the value bit shows "--" and the accessibility label says that no
				// height is recorded.
				if (htn == null) 
                {
					t2_.Text = "--";
					AccessibilityLabel = Vernacular.Catalog.GetString("No Height Recorded", null);
				}
                else 
                {
					t2_.Text = MetaData.HEIGHT.ToHumanString(htn.Value); 
					AccessibilityLabel = String.Format(Vernacular.Catalog.GetString("Height {0}", null), t2_.Text);
					t2_.Color = Theme.GetTheme().DashboardWidgetValueColor;
				}

                // Invalidating also resets the cached layout width, so the changed text is placed
                // again on the next draw.
                InvalidateWidget();
            };
		}

		private void Layout(double width)
		{
			// The bits are stacked top to bottom: icon, then title, then value, each centred
			// horizontally on the given width.
			double m = NCM(this.MARGIN);

			icon_.Top = m;
			t0_.Top = icon_.Bottom;
			t0_.CenterX = (width / 2.0);
			icon_.CenterX = (width / 2.0);

			t2_.Top = t0_.Bottom;
			t2_.CenterX = (width / 2.0);
		}
			
		public override void OnTap (double point_x, double point_y)
		{
            IMiberioEx.PushDirectIfNot<HeightPage>(CommonApp.CurrentCommonApp, () => 
                { 
                    // The page is given 0 and the target date's Date part.
                    return new HeightPage(0, Factory.TargetDate.Date);
                }, 
                Direction.RightToLeft);
		}

		public void InvalidateWidget()
		{
			Invalidate();
            base.ForceLayout();
			layout_ = double.NaN;
		}

		protected void LayoutIfNecessary(double width)
		{
			if (width != layout_) { 
				// Stop recursive calls here!
				layout_ = width; 

				Layout(width);
				Invalidate();
			}
		}

		public override void Draw (NGraphics.ICanvas ctx, NGraphics.Rect rect)
		{
			// The layout uses the real drawing width, which can replace the width of 60 used
			// during measuring.
			LayoutIfNecessary(rect.Width);
            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
			Bits.DrawBits(ctx, icon_, t0_, t2_);
		}

		override protected SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
            // We need explicit calls to this layout command since, as 
            // soon as a value has been shared, we need to calculate 
            // the final width
            LayoutIfNecessary(60);

			// The widget asks for a width of 60 and a height from XFullHeight(). It lays out at
			// that width first so that the bits have positions before the view is drawn.
			return new SizeRequest (new Size (60, XFullHeight()));
		}	
	}		
}
