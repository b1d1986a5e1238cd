/*
 * Shows the result screen for the under-12 asthma survey by drawing the new score, and the
 * previous one if any, as markers on the _therm thermometer layout, then filling _result and
 * _result_end with text describing the control level. The constructor reads earlier survey entries
 * from the shared data model. AddLabel places each marker at a height proportional to its score.
 * GetChangeStr words the change between the two scores, and the finish button pops the page.
 */
using System;
using Xamarin.Forms;

using Vernacular;

using SelviTro;

using Miberio;

using Newtonsoft.Json;

namespace Asthma
{
	public partial class U12SurveyResult : RelativeLayout
    {
        /// <summary>
        /// Number of equal steps the thermometer height is split into; a score equal to max sits at
        /// the top step and a score of 0 at the bottom.
        /// </summary>
        int max = 28;
        public U12SurveyResult(U12SurveyPage _main_page, int _total, Action _next_action)
        {
            InitializeComponent();

            // Two lookups follow. The first uses tomorrow as its cut-off, so that today's entries
            // fall within it. The second reuses the StartDate it returns as the cut-off for the
            // entry that is compared against.
            DataModel dm = CommonApp.CurrentCommonApp.getDataModel();
            DateTime tmr = DateTime.Now.AddDays(1);
            DateTime mostRecent = dm.GetLatestJsonItemForType(
                "Asthma-Under12-Survey", tmr).StartDate;

            //(1) Find out latest survey result
            JsonItem _latestResult = dm.GetLatestJsonItemForType(
                "Asthma-Under12-Survey", mostRecent);

            if (_latestResult != null)
            {

                // Only the score field of the stored JSON is used; the comparison below is on raw
                // integer scores.
                int _prevTotal = JsonConvert.DeserializeObject<AsthmaUnder12SurveyObject>(
                    _latestResult.Value).score;

                // The marker shows which score is higher: ▼ if the earlier score wins, ▲ if
                // today's does, • if they tie.
                string _whosBest = "▼"; // i.e. prev best
                if (_total > _prevTotal)
                {
                    _whosBest = "▲"; // i.e. today best
                }
                else if (_total == _prevTotal)
                {
                    _whosBest = "•";
                }

                // Both markers go into _therm before the connecting line is added; the line's
                // constraints find them by scanning the parent's Label children at layout time.
                AddLabel(_total, _whosBest);
                AddLabel(_prevTotal, "•");

                // With equal scores both markers land at the same height, so no connecting line is
                // drawn.
                if (_total != _prevTotal)
                {
                    BoxView nl = new BoxView
                    {
                        WidthRequest = 2,
                        BackgroundColor = Color.Black
                    };

                    _therm.Children.Add(nl,
                        Constraint.RelativeToParent((parent) =>
                            {
                                // Centres the 2-unit-wide line horizontally.
                                return (parent.Width - 2) / 2;
                            }),

                        Constraint.RelativeToParent((parent) =>
                            {
                                // The line starts at the topmost label. The scan starts at 999, so
                                // only labels whose Y is below that are considered.
                                double _minimum_y = 999;

                                double _height = 0;

                                foreach (View child in parent.Children)
                                {
                                    if (child.GetType() == typeof(Label))
                                    {
                                        if (child.Y < _minimum_y)
                                        {
                                            _minimum_y = child.Y;
                                            _height = child.Height;
                                        }
                                    }
                                }

                                // The line starts three quarters of the way down the topmost
                                // label. With a 280-high parent, today's 20 sits at Y 75 and the
                                // earlier 15 at Y 125, so the line starts at 75 + 35 × 0.75 =
                                // 101.25.
                                return _minimum_y + _height * 0.75;
                            }),
						
                        Constraint.Constant(2),
						
                        Constraint.RelativeToParent((parent) =>
                            {
                                // The height is the gap between the first and last Label children
                                // found in the scan; _h is assigned but does not enter the result.
                                double _y1 = 0;
                                double _y2 = 0;
                                double _h = 0;

                                foreach (View child in parent.Children)
                                {
                                    if (child.GetType() == typeof(Label))
                                    {
                                        // A label whose Y is below 1 keeps being taken as the
                                        // first one, so a following label also lands in _y1.
                                        if (_y1 < 1)
                                        {
                                            _y1 = child.Y;
                                        }
                                        else
                                        {
                                            _y2 = child.Y;
                                            _h = child.Height;
                                        }
                                    }
                                }

                                // In the example above the height is |75 − 125| = 50, which ends
                                // the line at 151.25, three quarters of the way down the lower
                                // label.
                                return (Math.Abs(_y1 - _y2));
                            })
                        );
                }

                // This block of labels is repeated in the else branch; only the comparison
                // sentence is added here.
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
                        Text = "Your child's asthma control is",
                        FontSize = 20,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Theme.GetTheme().PageTextColor
                    });

                _result.Children.Add(new Label
                    {
                        Text = MetaData.ASTHMA_UNDER12_SURVEY.ToHumanString((double)_total),
                        FontSize = 30,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Theme.GetTheme().PageTextColor
                    });

                // The change wording compares bands, while the marker above compares raw scores.
                // Two different scores in the same band therefore read as "stayed the same" beside
                // a ▲ or ▼.
                _result.Children.Add(new Label
                    {
                        Text = String.Format("Your child's asthma control has {0} since {1}, when it was {2}",
                        GetChangeStr(_total, _prevTotal), _latestResult.StartDate.ToString("dddd d MMMMM yyyy"),
                        MetaData.ASTHMA_UNDER12_SURVEY.ToHumanString((double)_prevTotal)),
                        
                        FontSize = 20,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Theme.GetTheme().PageTextColor
                    });

                _result_end.Children.Add(new Label
                    {
                        Text = "Your child should ideally have 'Good' or 'Really good' asthma control.",
                        FontSize = 16,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Theme.GetTheme().PageTextColor
                    });

                _result_end.Children.Add(new Label
                    {
                        Text = "Seek support from your health care team if this is not the case or if their control declines.",
                        FontSize = 16,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Theme.GetTheme().PageTextColor
                    });
            }
            else
            {

                // With no earlier entry, only today's marker is placed, no line is drawn and no
                // comparison sentence is shown.
                AddLabel(_total, "•");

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
                        Text = "Your child's asthma control is",
                        FontSize = 20,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Theme.GetTheme().PageTextColor
                    });

                _result.Children.Add(new Label
                    {
                        Text = MetaData.ASTHMA_UNDER12_SURVEY.ToHumanString((double)_total),
                        FontSize = 30,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Theme.GetTheme().PageTextColor
                    });

                _result_end.Children.Add(new Label
                {
                    Text = "Your child should ideally have 'Good' or 'Really good' asthma control.",
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().PageTextColor
                });

                _result_end.Children.Add(new Label
                {
                    Text = "Seek support from your health care team if this is not the case or if their control declines.",
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().PageTextColor
                });
            }

            // Finishing pops this page from the shared app's navigation.
            _finish.Clicked += (sender, e) =>
                {
                    CommonApp.CurrentCommonApp.Pop();
                };
        }

        /// <summary>
        /// Adds one full-width, 35-high marker label to _therm, positioned by score.
        /// </summary>
        private void AddLabel(int total, string lbl)
        {
            int fontSize = 30;
            string possibleStr = 
                MetaData.ASTHMA_UNDER12_SURVEY.ToHumanString(total);

            // The tie and single-result marker is drawn 5 points larger than the arrows.
            if (lbl == "•")
            {
                fontSize += 5;
            }

            // None of the markers passed in contains a format placeholder, so the label shows the
            // marker symbol itself.
            var label = new Label
            {
                Text = String.Format(lbl, possibleStr),
                FontSize = fontSize,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };

            _therm.Children.Add(label,

                Constraint.RelativeToParent((parent) =>
                {
                    // The label spans the whole width and relies on centred text to sit in the
                    // middle.
                    return 0 * parent.Width;
                }),

                Constraint.RelativeToParent((parent) =>
                {
                    // One step is the parent height divided by max.
                    double _current = parent.Height / max;

                    // The label is placed max − total steps down, then raised half a step. With
                    // height 280 and max 28, a step is 10, so a total of 20 gives 80 − 5 = 75, and
                    // a total of 28 gives −5.
                    return _current * (max - total) - (_current / 2);
                })
                ,
                
                Constraint.RelativeToParent((parent) =>
                {
                    return 1 * parent.Width;
                }),
                
                Constraint.Constant(35)
            );
        }

        /// <summary>
        /// Returns the wording for the change between two scores, used in the comparison sentence.
        /// </summary>
        private string GetChangeStr(int total, int prev_total)
        {
            string current = MetaData.ASTHMA_UNDER12_SURVEY.ToHumanString(total);
            string prev = MetaData.ASTHMA_UNDER12_SURVEY.ToHumanString(prev_total);

            // Band names are compared first, so a move within one band counts as no change.
            if (current == prev)
            {
                return "stayed the same";
            }

            // Once the bands differ, the raw scores decide the direction.
            if (total > prev_total)
            {
                return "improved";
            }

            return "declined";
        }
		
        /// <summary>
        /// The page title is looked up through Catalog.
        /// </summary>
        public string Title
        {
            get { return Catalog.GetString("Weekly Survey Result"); }
        }

    }
}
