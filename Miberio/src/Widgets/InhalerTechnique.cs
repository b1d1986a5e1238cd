/*
 * Dashboard widget reporting inhaler technique from PUFFClicker doses over the last seven days. It
 * asks for a refresh on construction, on date changes and when any prescription-related data set
 * changes. Each refresh runs UpdateTotals, which refreshes batches and doses through the
 * prescription manager and counts doses that were shaken and doses taken after a wait. It then
 * returns an Action that rebuilds the view from those counts. Tapping the frame opens the
 * PUFFClicker page, and CloseDown ends the data subscription.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Text;
using System.Linq;
using SelviTro;
using Newtonsoft.Json;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class InhalerTechnique : StackLayout, IWidget, IDataSubscriber
    {
        public static string Category = WidgetCategory.RESPIRATORY;
        public static string Title = Vernacular.Catalog.MarkString("Inhaler Technique");
        public static string Description = Vernacular.Catalog.MarkString("Inhaler Technique");
        public static bool AsthmaWidget = true;
        public static bool RespiratoryWidget = true;

        /// <summary>
        /// Runs UpdateTotals, identified as "PuffClicker Devices", and applies the Action it
        /// returns.
        /// </summary>
        private Updater updater_;
        protected WidgetServices Factory { get; private set; }

        /// <summary>
        /// Kept as a field so later refreshes replace its Content instead of adding another frame.
        /// </summary>
        private Activ8ClickableFrame title_fr = new Activ8ClickableFrame
        {
            HasShadow = false,
            BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor,
            BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
            VerticalOptions = LayoutOptions.Start,
            Padding = new Thickness(2),
            CornerRadius = 6,
            Margin = new Thickness(0)
        };


        private PrescriptionManager pr_manager = new PrescriptionManager();

        public InhalerTechnique(WidgetServices factory)
        {
            Factory = factory;
            
            // Subscribes this widget to data-update notifications; CloseDown removes the
            // subscription.
            MessageCenterUtils.DataUpdated(this);

            updater_ = new Updater("PuffClicker Devices", 100, UpdateTotals);
            updater_.Run(0);

        }

        #region IDataSubscriber
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // A null set of names is treated as "anything may have changed" and always refreshes.
            if (names == null ||
                    names.Contains("Prescription") ||
                    names.Contains("Prescription-Dose") ||
                    names.Contains("Prescription-Batch") ||
                    names.Contains("Prescription-Complete") ||
                    names.Contains("Prescription-Schedule") ||
                    names.Contains("Prescription-Batch-Complete")
               )
            {
                updater_.Run(0);
            }
        }

        #endregion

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
            updater_.Run(0);
        }

        public Color DefaultBGColor()
        {
            return Theme.GetTheme().DashboardWidgetBGColor;
        }

        public void OnTap()
        {
            CommonApp.CurrentCommonApp.PushDirect(new PuffClickerPage(), Direction.RightToLeft);
        }

        /// <summary>
        /// The window is seven calendar days: target_days_ago is midnight six days before today and
        /// target_end is the following midnight. Per-day dose totals use only today.
        /// </summary>
        private Action UpdateTotals()
        {
            DateTime target_start = DateTime.Today.Date;
            DateTime target_end = target_start.AddDays(1);
            
            DateTime target_days_ago = target_start.AddDays(-6);

            // The returned counts only gate the per-day dose calls below.
            int pr_e = UpdateBatches(MedicationTypes.PREVENTER, target_start, target_end);
            int rl_e = UpdateBatches(MedicationTypes.RELIEVER, target_start, target_end);

            // Each configured slot's Description is used as a batch GUID so that batch's doses are
            // refreshed before counting.
            for (int i = 0; i < Constants.PuffClickerInstances; ++i)
            {
                var pf_settings = GetConfig(i);

                if (pf_settings != null)
                {

                    var batch = pr_manager.GetBatchFromGuid(pf_settings.Description);
                    pr_manager.UpdateDoses(batch);
                }
            }
            // Per-day totals are computed only for medication types that have at least one
            // prescription.
            if (pr_e > 0)
            {
                pr_manager.PrescriptionDosesForDay(MedicationTypes.PREVENTER, target_start, target_end);
            }
            if (rl_e > 0)
            {
                pr_manager.PrescriptionDosesForDay(MedicationTypes.RELIEVER, target_start, target_end);
            }


            List<JsonItem> pre_pr_doses = pr_manager.PrescriptionDoseObjectsForTimeframe(MedicationTypes.PREVENTER, target_days_ago, target_end);
            List<JsonItem> rel_pr_doses = pr_manager.PrescriptionDoseObjectsForTimeframe(MedicationTypes.RELIEVER, target_days_ago, target_end);

            float total = 0;
            float shaken = 0;
            float waited = 0;

            DateTime last = DateTime.MinValue;
            TimeSpan lengthToWait = new TimeSpan(0,0,30);

            foreach (var dose in pre_pr_doses) {
                // Only doses whose source begins with this prefix (ordinal comparison) count;
                // other doses are ignored entirely.
                bool puff = dose.Source.StartsWith("puffclicker/puffclicker1", StringComparison.Ordinal) ;

                if (puff) {
                    total++;
                    var obj = JsonConvert.DeserializeObject<PrescriptionDoseObject>(dose.Value);
                    if (obj.shaken) {
                        shaken++;
                    }

                    // A dose counts as waited only when it starts at least 30 seconds after the
                    // previous counted dose in list order; the first dose never counts. Example:
                    // 08:00:00, 08:00:20 and 08:01:00 give 3 doses, 1 waited.
                    if (last > DateTime.MinValue) {
                        if (dose.StartDate >= last.Add(lengthToWait))
                        {
                            waited++;
                        }
                    }
                    last = dose.StartDate;

                }
            }

            // Reset so the first reliever dose is not compared against the last preventer dose.
            last = DateTime.MinValue;
            foreach (var dose in rel_pr_doses) {
                bool puff = dose.Source.StartsWith("puffclicker/puffclicker1", StringComparison.Ordinal) ;

                if (puff) {
                    total++;
                    var obj = JsonConvert.DeserializeObject<PrescriptionDoseObject>(dose.Value);
                    if (obj.shaken) {
                        shaken++;
                    }
                    if (last > DateTime.MinValue) {
                        if (dose.StartDate >= last.Add(lengthToWait))
                        {
                            waited++;
                        }
                    }
                    last = dose.StartDate;
                }
            }



            // All counting is finished before this point; the returned Action only builds views
            // from the captured totals.
            return () =>
            {
                BackgroundColor = Theme.GetTheme().DashboardBGColor;

                // With no doses both percentages are 0 rather than a division by zero. Example: 2
                // of 3 shaken gives 66.66…, shown as 66.7 after rounding.
                double shakenPercentage = total != 0 ? (shaken / total) * 100f : 0;
                double waitedPercentage = total != 0 ? (waited / total) * 100f : 0;


                 var barchart = new StackLayout();

                var controlsGrid = new Grid();
               
                var divider = new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Color = Theme.GetTheme().DividingBarColor,
                    Margin = new Thickness(0, 0, 0, 10)

                };
                controlsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); 
                controlsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // A fixed one-unit column between two equal star columns holds the divider line.
                controlsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
                controlsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                barchart.Children.Add(new Label
                    {
                        Text = Vernacular.Catalog.GetString("Your Inhaler Technique"),
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        TextColor = Theme.GetTheme().PageTextColor,
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 24,
                        Margin = new Thickness(10,10,10,10)
                    });

                var Label1 = new Label
                    {
                        Text = "Correctly Shaken:",
                        HorizontalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Center,
                        FontSize = 16,
                        TextColor = Theme.GetTheme().PageTextColor,
                        Margin = new Thickness(0,0,0,10),
                        FontAttributes = FontAttributes.Bold,
                    };

                var Label2 = new Label
                    {
                        Text = "Waited Between Puffs:",
                        HorizontalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Center,
                        FontSize = 16,
                        TextColor = Theme.GetTheme().PageTextColor,
                        Margin = new Thickness(0,0,0,10),
                        FontAttributes = FontAttributes.Bold,
                    };
                var TextBox = new Label
                    {
                        Text = $"{shaken}/{total} ({Math.Round(shakenPercentage,1)}%)",
                        HorizontalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Center,
                        FontSize = 20,
                        TextColor = Theme.GetTheme().PageTextColor,
                        Margin = new Thickness(10,0,0,10)
                    };
                var TextBox2 = new Label
                    {
                        Text = $"{waited}/{total} ({Math.Round(waitedPercentage,1)}%)",
                        HorizontalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Center,
                        FontSize = 20,
                        TextColor = Theme.GetTheme().PageTextColor,
                        Margin = new Thickness(10,0,0,10)
                    };

                controlsGrid.Children.Add(new StackLayout
                    {
                        Children = { Label1, TextBox }
                    }, 0, 0);
                controlsGrid.Children.Add(divider, 1,0);
                controlsGrid.Children.Add(new StackLayout
                    {
                        Children = { Label2, TextBox2  }
                    }, 2,0);

                barchart.Children.Add(controlsGrid);
               
                title_fr.Content = barchart;

                // Attaching the handler only while the frame is not yet a child gives exactly one
                // tap handler across refreshes; this test must run before the Children.Add below.
                if (!Children.Contains(title_fr))
                    title_fr.OnClickEvent += (sender, e) => OnTap();
                var stats = $"Your Inhaler Technique. Times correctly shaken {shaken} out of {total}. Times waited between puffs {waited} out of {total}";
                AccessibilityEffect.SetAccessibilityLabel(this, stats);
                AccessibilityEffect.SetInAccessibleTree(this, true);
                if (!Children.Contains(title_fr))
                    Children.Add(title_fr);
            };
        }

        /// <summary>
        /// Refreshes batches for every prescription of the given type and returns how many
        /// prescriptions there are.
        /// </summary>
        private int UpdateBatches(string medicationType, DateTime target_start, DateTime target_end)
        {
            List<PrescriptionObject> pr_objs = pr_manager.PrescriptionsOfType(medicationType);
            foreach (PrescriptionObject pr_obj in pr_objs)
            {
                pr_manager.UpdateBatches(pr_obj);
            }
            return pr_objs.Count;
        }

        /// <summary>
        /// A slot is treated as unconfigured, and null is returned, when it has no stored settings
        /// or its BluetoothID is Guid.Empty.
        /// </summary>
        BuddyBand2Settings GetConfig(int slot)
        {
            var pf_settings = CommonApp.CurrentCommonApp.getDataModel().GetObjectLocalParameter<BuddyBand2Settings>(LocalParameterName.PUFF_DESIRED_SETTINGS(slot));

            if (pf_settings != null)
            {
                if (!pf_settings.BluetoothID.Equals(Guid.Empty))
                {
                    return pf_settings;
                }
            }
            return null;
        }
    }
}
