/*
 * Builds the blow-test screen in code as a single Grid cell that stacks a scrolling column of
 * panels (intro, waiting, fetching, results with colour help, blow-again, complete) under two
 * overlays for a found reading and a scroll hint. Most panels start hidden. Each named view is
 * then registered in the page's name scope.
 */
namespace Miberio
{
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public partial class PeakFlow2Blow : Grid
    {
        StackLayout _scroll, _results_outer, _results, _results_container, _found, _scroll_help;
        Activ8ClickableStackLayout _activity_container, _fetching_container, _results_help, _activity_container2, _complete_container;
        ActivityIndicator _activity, _activityf, _activity2;
        NeutralActionButton _results_help_close, _results_help_dismiss, _scroll_help_dismiss;
        BoxView _red_box, _amber_box, _green_box;
        Activ8ClickableFrame _results_help_container;
        Label _blow_text, _timer, _complete_blow_text;
        PinkButton _cant_blow;
        BlueButton _done, _fetch;
        private void InitializeComponent()
        {
            BackgroundColor = Color.White;
            VerticalOptions = LayoutOptions.FillAndExpand;
            Padding = new Thickness(0);

            _scroll = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 20
            };
            Grid.SetColumn(_scroll, 0);
            Grid.SetRow(_scroll, 0);

            var introLayout = new StackLayout();
            introLayout.Children.Add(new Image
            {
                Source = "device_fvc_spiro",
                HeightRequest = 100
            });
            introLayout.Children.Add(new Label
            {
                Text = "Blow into your Spirometer @Home",
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = ResourceColor("PageTextColor")
            });
            _scroll.Children.Add(new Frame
            {
                HasShadow = false,
                BorderColor = ResourceColor("DashboardWidgetOutlineColor"),
                Padding = new Thickness(10, 10, 10, 10),
                BackgroundColor = ResourceColor("PageBGColor"),
                Content = introLayout
            });

            _activity_container = new Activ8ClickableStackLayout
            {
                Spacing = 20,
                VerticalOptions = LayoutOptions.Start
            };
            _activity_container.Children.Add(new Label
            {
                Text = "Blow as hard as you can for as long as you can in to the Spirometer @Home",
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = ResourceColor("PageTextColor")
            });
            _activity_container.Children.Add(new Label
            {
                Text = "Waiting for a reading...",
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = ResourceColor("PageTextColor")
            });
            _activity = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Color = Colors.A8_DARKGREY_X,
                IsRunning = true,
                Margin = new Thickness(0, 0, 0, 10),
                Scale = 2
            };
            _activity_container.Children.Add(_activity);
            _scroll.Children.Add(_activity_container);

            _fetching_container = new Activ8ClickableStackLayout
            {
                Spacing = 20,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false
            };
            _fetching_container.Children.Add(new Label
            {
                Text = "Fetching Data from your Spirometer @Home",
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = ResourceColor("PageTextColor")
            });
            _activityf = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Color = Colors.A8_DARKGREY_X,
                IsRunning = true,
                Margin = new Thickness(0, 0, 0, 10),
                Scale = 2
            };
            _fetching_container.Children.Add(_activityf);
            _scroll.Children.Add(_fetching_container);

            _results_outer = new StackLayout
            {
                IsVisible = false,
                Margin = new Thickness(0, -10, 0, 0)
            };

            _results_help = new Activ8ClickableStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 35
            };
            var resultsTitleLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            resultsTitleLayout.Children.Add(new Label
            {
                Text = "Your Session Results",
                TextColor = ResourceColor("PageTextColor"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Start
            });
            resultsTitleLayout.Children.Add(new Label
            {
                Text = "Tap the help (?) icon to learn what the different colours mean",
                TextColor = ResourceColor("PageTextColor"),
                FontSize = 11,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.EndAndExpand
            });
            _results_help.Children.Add(resultsTitleLayout);
            _results_help.Children.Add(new Image
            {
                Source = "qmark",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 25
            });
            _results_outer.Children.Add(_results_help);

            var helpLayout = new StackLayout { Spacing = 10 };

            var helpHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
            helpHeader.Children.Add(new Label
            {
                Text = "Understanding Your Session Results",
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = ResourceColor("PageTextColor"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand
            });
            _results_help_close = new NeutralActionButton
            {
                Text = "X",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 25,
                HeightRequest = 25,
                Padding = new Thickness(0)
            };
            helpHeader.Children.Add(_results_help_close);
            helpLayout.Children.Add(helpHeader);

            var chartGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            chartGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            chartGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var chartImage = new Image
            {
                Source = "spirometer_bars.gif",
                IsAnimationPlaying = true,
                HeightRequest = 125
            };
            Grid.SetColumn(chartImage, 0);
            Grid.SetRow(chartImage, 0);
            chartGrid.Children.Add(chartImage);
            var chartLabel = new Label
            {
                Text = "Example Chart",
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };
            Grid.SetColumn(chartLabel, 0);
            Grid.SetRow(chartLabel, 0);
            chartGrid.Children.Add(chartLabel);
            helpLayout.Children.Add(chartGrid);

            helpLayout.Children.Add(new Label
            {
                Text = "After each blow, a bar will be added to the chart.",
                TextColor = ResourceColor("PageTextColor"),
                FontSize = 16
            });

            var redHelp = new StackLayout { Orientation = StackOrientation.Horizontal };
            _red_box = new BoxView
            {
                HeightRequest = 25,
                WidthRequest = 20,
                Color = Color.Red,
                VerticalOptions = LayoutOptions.Center
            };
            redHelp.Children.Add(_red_box);
            redHelp.Children.Add(new Label
            {
                Text = "Red bar - Bad blow.",
                TextColor = ResourceColor("PageTextColor"),
                FontSize = 16
            });
            helpLayout.Children.Add(redHelp);

            var whiteHelp = new StackLayout { Orientation = StackOrientation.Horizontal };
            var whiteBoxGrid = new Grid { VerticalOptions = LayoutOptions.Center };
            whiteBoxGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            whiteBoxGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            var whiteBoxBorder = new BoxView
            {
                HeightRequest = 25,
                Color = Color.Black,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(whiteBoxBorder, 0);
            Grid.SetRow(whiteBoxBorder, 0);
            whiteBoxGrid.Children.Add(whiteBoxBorder);
            var whiteBox = new BoxView
            {
                Color = Color.White,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(1)
            };
            Grid.SetColumn(whiteBox, 0);
            Grid.SetRow(whiteBox, 0);
            whiteBoxGrid.Children.Add(whiteBox);
            whiteHelp.Children.Add(whiteBoxGrid);
            whiteHelp.Children.Add(new Label
            {
                Text = "White bar - Good blow.",
                TextColor = ResourceColor("PageTextColor"),
                FontSize = 16
            });
            helpLayout.Children.Add(whiteHelp);

            var amberHelp = new StackLayout { Orientation = StackOrientation.Horizontal };
            _amber_box = new BoxView
            {
                HeightRequest = 25,
                WidthRequest = 20,
                Color = Color.Yellow,
                VerticalOptions = LayoutOptions.Center
            };
            amberHelp.Children.Add(_amber_box);
            amberHelp.Children.Add(new Label
            {
                Text = "Amber bars - 2 best blows are similar enough.",
                TextColor = ResourceColor("PageTextColor"),
                FontSize = 16
            });
            helpLayout.Children.Add(amberHelp);

            var greenHelp = new StackLayout { Orientation = StackOrientation.Horizontal };
            _green_box = new BoxView
            {
                HeightRequest = 25,
                WidthRequest = 20,
                Color = Color.Green,
                VerticalOptions = LayoutOptions.Center
            };
            greenHelp.Children.Add(_green_box);
            greenHelp.Children.Add(new Label
            {
                Text = "Green bars - 3 best blows are similar enough.",
                TextColor = ResourceColor("PageTextColor"),
                FontSize = 16
            });
            helpLayout.Children.Add(greenHelp);

            helpLayout.Children.Add(new Label
            {
                Text = "Session ends if your 3 best blows are similar enough, or after 8 blows.",
                TextColor = ResourceColor("PageTextColor"),
                FontSize = 16
            });
            _results_help_dismiss = new NeutralActionButton { Text = "Dismiss" };
            helpLayout.Children.Add(_results_help_dismiss);

            _results_help_container = new Activ8ClickableFrame
            {
                IsVisible = false,
                HasShadow = false,
                BorderColor = ResourceColor("DashboardWidgetOutlineColor"),
                Padding = new Thickness(10),
                Margin = new Thickness(0),
                BackgroundColor = ResourceColor("PageBGColor"),
                Content = helpLayout
            };
            _results_outer.Children.Add(_results_help_container);

            _results = new StackLayout();
            _results_outer.Children.Add(_results);
            _scroll.Children.Add(_results_outer);

            _activity_container2 = new Activ8ClickableStackLayout
            {
                Spacing = 20,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false
            };
            _blow_text = new Label
            {
                Text = "Not enough blows yet. Blow again in to your Spirometer @Home",
                TextColor = ResourceColor("PageTextColor"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };
            _activity_container2.Children.Add(_blow_text);
            _activity_container2.Children.Add(new Label
            {
                Text = "Waiting for a reading...",
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = ResourceColor("PageTextColor")
            });
            _timer = new Label
            {
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = ResourceColor("PageTextColor")
            };
            _activity_container2.Children.Add(_timer);
            _activity2 = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Color = Colors.A8_DARKGREY_X,
                IsRunning = true,
                Margin = new Thickness(0, 0, 0, 10),
                Scale = 2
            };
            _activity_container2.Children.Add(_activity2);
            _cant_blow = new PinkButton { Text = "I can't blow any more" };
            _activity_container2.Children.Add(_cant_blow);
            _scroll.Children.Add(_activity_container2);

            _complete_container = new Activ8ClickableStackLayout
            {
                Spacing = 20,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false
            };
            _complete_blow_text = new Label
            {
                Text = "Excellent! You have captured enough data and completed your reading.",
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = ResourceColor("PageTextColor"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            _complete_container.Children.Add(_complete_blow_text);
            _done = new BlueButton { Text = "Done" };
            _complete_container.Children.Add(_done);
            _scroll.Children.Add(_complete_container);

            _results_container = new StackLayout();
            _scroll.Children.Add(_results_container);

            Children.Add(_scroll);

            _found = new StackLayout
            {
                IsVisible = false,
                Padding = new Thickness(20)
            };
            Grid.SetColumn(_found, 0);
            Grid.SetRow(_found, 0);
            var foundLayout = new StackLayout { Spacing = 10 };
            foundLayout.Children.Add(new Label
            {
                Text = "Found a Reading",
                TextColor = ResourceColor("PageTextColor"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            });
            foundLayout.Children.Add(new Label
            {
                Text = "Press the Fetch Reading button to download this reading from your Spirometer @Home now",
                TextColor = ResourceColor("PageTextColor"),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 16
            });
            _fetch = new BlueButton
            {
                Text = "Fetch Reading",
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 10, 0, 0)
            };
            foundLayout.Children.Add(_fetch);
            _found.Children.Add(new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BorderColor = ResourceColor("DashboardWidgetOutlineColor"),
                Content = foundLayout
            });
            Children.Add(_found);

            _scroll_help = new StackLayout
            {
                IsVisible = false,
                Padding = new Thickness(20)
            };
            Grid.SetColumn(_scroll_help, 0);
            Grid.SetRow(_scroll_help, 0);
            var scrollHelpLayout = new StackLayout { Spacing = 10 };
            Grid.SetRow(scrollHelpLayout, 0);
            Grid.SetColumn(scrollHelpLayout, 0);
            scrollHelpLayout.Children.Add(new Image
            {
                Source = "scroll_anim.gif",
                IsAnimationPlaying = true
            });
            scrollHelpLayout.Children.Add(new Label
            {
                Text = "Scroll to view more",
                TextColor = ResourceColor("PageTextColor"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            });
            _scroll_help_dismiss = new NeutralActionButton
            {
                Text = "Dismiss",
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 10, 0, 0)
            };
            scrollHelpLayout.Children.Add(_scroll_help_dismiss);
            _scroll_help.Children.Add(new Frame
            {
                BorderColor = ResourceColor("DashboardWidgetOutlineColor"),
                BackgroundColor = ResourceColor("PageBGColor"),
                Content = scrollHelpLayout
            });
            Children.Add(_scroll_help);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterName(nameScope, "_scroll", _scroll);
            RegisterName(nameScope, "_activity_container", _activity_container);
            RegisterName(nameScope, "_activity", _activity);
            RegisterName(nameScope, "_fetching_container", _fetching_container);
            RegisterName(nameScope, "_activityf", _activityf);
            RegisterName(nameScope, "_results_outer", _results_outer);
            RegisterName(nameScope, "_results_help", _results_help);
            RegisterName(nameScope, "_results_help_container", _results_help_container);
            RegisterName(nameScope, "_results_help_close", _results_help_close);
            RegisterName(nameScope, "_red_box", _red_box);
            RegisterName(nameScope, "_amber_box", _amber_box);
            RegisterName(nameScope, "_green_box", _green_box);
            RegisterName(nameScope, "_results_help_dismiss", _results_help_dismiss);
            RegisterName(nameScope, "_results", _results);
            RegisterName(nameScope, "_activity_container2", _activity_container2);
            RegisterName(nameScope, "_blow_text", _blow_text);
            RegisterName(nameScope, "_timer", _timer);
            RegisterName(nameScope, "_activity2", _activity2);
            RegisterName(nameScope, "_cant_blow", _cant_blow);
            RegisterName(nameScope, "_complete_container", _complete_container);
            RegisterName(nameScope, "_complete_blow_text", _complete_blow_text);
            RegisterName(nameScope, "_done", _done);
            RegisterName(nameScope, "_results_container", _results_container);
            RegisterName(nameScope, "_found", _found);
            RegisterName(nameScope, "_fetch", _fetch);
            RegisterName(nameScope, "_scroll_help", _scroll_help);
            RegisterName(nameScope, "_scroll_help_dismiss", _scroll_help_dismiss);
        }

        private static void RegisterName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // A StyleId set elsewhere is kept, and only an empty one takes the registered name.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        private static Color ResourceColor(string key)
        {
            // The cast throws if the key is missing or its value is not a Color.
            return (Color)Application.Current.Resources[key];
        }
    }
}
