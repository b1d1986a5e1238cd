/*
 * Builds the result view of the over-12 asthma survey from the new score passed in and an earlier
 * saved survey read from the app's data model. When an earlier survey is found, both scores are
 * drawn as symbols on the `_therm` layout, joined by a vertical line if they differ, and the text
 * explains the change since that survey's date. With no earlier survey, only the new score and its
 * rating are shown. `AddLabel` places each symbol by score, and `GetChangeStr` words the change by
 * comparing ratings. The finish button pops this view.
 */
using System;
using SelviTro;
using Newtonsoft.Json;
using Miberio;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Asthma
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Plus12SurveyResult : RelativeLayout
    {
        /// <summary>
        /// Top of the score scale used by `AddLabel` to map a score to a height; a score equal to
        /// `max` is placed at the top of `_therm`.
        /// </summary>
        private int max = 20;
        public Plus12SurveyResult(Plus12SurveyPage _main_page, int _total, Action _next_action)
        {
            InitializeComponent();

            // Two lookups: the first asks for the latest survey before tomorrow and keeps its
            // `StartDate`, and the second uses that date as the bound. The second result is
            // treated as the previous survey for comparison.
            var dm = CommonApp.CurrentCommonApp.getDataModel();
            var tomorrow = DateTime.Now.AddDays(1);
            var latest_date = dm.GetLatestJsonItemForType("Asthma-Over12-Survey", tomorrow).StartDate;
            var latest_ji = dm.GetLatestJsonItemForType("Asthma-Over12-Survey", latest_date);
            if (latest_ji != null)
            {
                // The saved item holds the survey as JSON, and only its `score` is used.
                var prev_total = JsonConvert.DeserializeObject<AsthmaOver12SurveyObject>(latest_ji.Value).score;

                // A down arrow is the default, so any new total below the previous one shows "▼".
                string label2 = "▼";
                if (_total > prev_total)
                {
                    label2 = "▲"; // up
                }
                else if (_total == prev_total)
                {
                    label2 = "•"; // nothing changes
                }

                // The results as unicode arrows!
                AddLabel(_total, label2);
                // The previous score is drawn as a dot, which `AddLabel` sets 5 points larger than
                // an arrow.
                AddLabel(prev_total, "•");
                // A connecting line is drawn only when the two scores differ, because equal scores
                // put both labels at the same Y.
                if (_total != prev_total)
                {
                    // Width 2 matches the x constraint below, which subtracts 2 from the parent
                    // width to centre the line.
                    var line = new BoxView { WidthRequest = 2, BackgroundColor = Color.Black };
                    _therm.Children.Add(line,
                        xConstraint: Constraint.RelativeToParent(
                            parent => (parent.Width - 2) / 2
                        ),
                        yConstraint: Constraint.RelativeToParent( 
                          // Find the smallest Y point in Labels, and also get the height
                           parent => {
                            // The 999 start means a label only counts if its Y is below 999. The
                            // line starts three quarters down the highest label.
                            var minY = 999.0;
                            var height = 0.0;
                            foreach (var view in parent.Children) {
                              if (view.GetType() == typeof(Label))
                              {
                                if (view.Y < minY) {
                                  minY = view.Y;
                                  height = view.Height;
                                }
                              }
                            }
                            // We assume height doesn't change for my two labels!
                            return minY + (height * 0.75);
                          }
                        ),
                        widthConstraint: Constraint.Constant(2),
                        heightConstraint: Constraint.RelativeToParent(
                          // Difference between the first and the last label Y points
                          parent => {
                            var labelYs =  new [] {0.0, 0.0};
                            foreach (var view in parent.Children) {
                              if (view.GetType() == typeof(Label))
                              {
                                if (labelYs[0] < 1) {
                                  labelYs[0] = view.Y;
                                } else {
                                  labelYs[1] = view.Y;
                                }
                              }
                            }
                            return Math.Abs(labelYs[0] - labelYs[1]);
                          }
                      )
                    );
                }

                // Show a message.
                _result.Children.Add(new Label
                {
                    Text = "Survey Complete",
                    FontSize = 30,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Theme.GetTheme().PageTextColor
                });
                _result.Children.Add(new Label
                {
                    Text = "Your asthma control is",
                    FontSize = 20,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().PageTextColor
                });
                // Rating text for the new total, from the same conversion `AddLabel` and
                // `GetChangeStr` use.
                _result.Children.Add(new Label
                {
                    Text = MetaData.ASTHMA_OVER12_SURVEY.ToHumanString(_total),
                    FontSize = 30,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Theme.GetTheme().PageTextColor
                });
                // The date format gives the weekday name, day, month name and year of the earlier
                // survey's `StartDate`.
                _result.Children.Add(new Label
                {
                    Text = $"Your asthma control has {GetChangeStr(_total, prev_total)} since { latest_ji.StartDate.ToString("dddd d MMMMM yyyy") }, when it was { MetaData.ASTHMA_OVER12_SURVEY.ToHumanString(prev_total) }",
                    FontSize = 20,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().PageTextColor
                });
                // `_result_end` holds the closing advice, which is the same in both branches.
                _result_end.Children.Add(new Label
                {
                    Text = "You should ideally have 'Good' or 'Really good' asthma control.",
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().PageTextColor
                });
                _result_end.Children.Add(new Label
                {
                    Text = "Seek support from your health care team if this is not the case or if your control declines.",
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().PageTextColor
                });
            }
            else
            {
                // Without an earlier survey, only one dot is placed, so no line or change text is
                // added.
                AddLabel(_total, "•");
                // Show a message.
                _result.Children.Add(new Label
                {
                    Text = "Survey Complete",
                    FontSize = 30,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Theme.GetTheme().PageTextColor
                });
                _result.Children.Add(new Label
                {
                    Text = "Your asthma control is",
                    FontSize = 20,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().PageTextColor
                });
                _result.Children.Add(new Label
                {
                    Text = MetaData.ASTHMA_OVER12_SURVEY.ToHumanString(_total),
                    FontSize = 30,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Theme.GetTheme().PageTextColor
                });
                _result_end.Children.Add(new Label
                {
                    Text = "You should ideally have 'Good' or 'Really good' asthma control.",
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().PageTextColor
                });
                _result_end.Children.Add(new Label
                {
                    Text = "Seek support from your health care team if this is not the case or if your control declines.",
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().PageTextColor
                });
            }

            // The handler closes this view through the shared app object.
            _finish.Clicked += (sender, e) =>
          {
              CommonApp.CurrentCommonApp.Pop();
          };
        }

        /// <summary>
        /// Adds one symbol label to `_therm`, spanning its full width at a height of 35, with Y
        /// computed from the score on each layout pass.
        /// </summary>
        private void AddLabel(int total, string lbl)
        {
            int size = 30;
            var humanstr = MetaData.ASTHMA_OVER12_SURVEY.ToHumanString(total);
            // The dot symbol is drawn at 35 instead of 30.
            if (lbl == "•")
            {
                size += 5;
            }
            var label1 = new Label
            {
                Text = string.Format(lbl, humanstr),
                FontSize = size,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            _therm.Children.Add(label1,
                xConstraint: Constraint.RelativeToParent(
                    parent => 0 * parent.Width
                ),
                yConstraint: Constraint.RelativeToParent(
                  parent =>
                  {
                      // The height is split into `max` bands, and the label is placed half a band
                      // above the top of its score's band. Example: with a height of 400, each
                      // band is 20, and a total of 15 gives 20 × 5 − 10 = 90. A total of 20 gives
                      // −10.
                      var inc = parent.Height / max;
                      return (inc * (max - total)) - (inc / 2);
                  }),
                widthConstraint: Constraint.RelativeToParent(
                    parent => 1 * parent.Width
                ),
                heightConstraint: Constraint.Constant(35)
            );
        }

        /// <summary>
        /// Returns wording for the change between two scores.
        /// </summary>
        private string GetChangeStr(int total, int prev_total)
        {
            var label1 = MetaData.ASTHMA_OVER12_SURVEY.ToHumanString(total);
            var label2 = MetaData.ASTHMA_OVER12_SURVEY.ToHumanString(prev_total);
            // Ratings are compared before scores, so two different totals with the same rating
            // read as "stayed the same".
            if (label1 == label2)
            {
                return "stayed the same";
            }
            // A higher score counts as improved, matching the up arrow in the constructor.
            if (total > prev_total)
            {
                return "improved";
            }
            return "declined";
        }
        public string Title
        {
            get
            {
                // The title is looked up through the `Vernacular` catalog, keyed by the English
                // text.
                return Vernacular.Catalog.GetString("Weekly Survey Result");
            }
        }
    }
}
