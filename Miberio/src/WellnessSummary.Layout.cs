/*
 * Builds the wellness summary view in code: a date bar with "-" and "+" buttons around a date
 * picker, then a scrollable three-column grid of eight metric tiles separated by thin divider
 * lines. The constructor runs InitializeComponent, which builds the date bar, then the grid, then
 * places tiles with CreateTile and dividers with AddDivider. CreateTile returns each tile's value
 * label and indicator image through out parameters, so they stay in fields after layout. Every
 * color is read by key from the application resources through GetResourceColor.
 */
using System;

using Vernacular.Xaml;
using Xamarin.Forms;

namespace Miberio
{
    public partial class WellnessSummary : StackLayout, IDataSubscriber
    {
        private Activ8ClickableLabel _prev;
        private Activ8DatePicker _date;
        private Activ8ClickableLabel _next;

        /// <summary>
        /// Each metric has three fields: the clickable tile, its value label (_v) and its indicator
        /// image (_t). CreateTile fills all three in one call.
        /// </summary>
        private Activ8ClickableStackLayout _wellness;
        private Label _wellness_v;
        private Image _wellness_t;

        private Activ8ClickableStackLayout _cough;
        private Label _cough_v;
        private Image _cough_t;

        private Activ8ClickableStackLayout _appetite;
        private Label _appetite_v;
        private Image _appetite_t;

        private Activ8ClickableStackLayout _breathing;
        private Label _breathing_v;
        private Image _breathing_t;

        private Activ8ClickableStackLayout _energy;
        private Label _energy_v;
        private Image _energy_t;

        private Activ8ClickableStackLayout _pain;
        private Label _pain_v;
        private Image _pain_t;

        private Activ8ClickableStackLayout _inspo2;
        private Label _inspo2_v;
        private Image _inspo2_t;

        private Activ8ClickableStackLayout _consciousness;
        private Label _consciousness_v;
        private Image _consciousness_t;

        private DateTime workingDate;
        
        public WellnessSummary ()
        {
            

            InitializeComponent ();

        }

        private void InitializeComponent ()
        {
            // Zero spacing keeps the date bar and the scroll view flush against each other.
            Spacing = 0;
            BackgroundColor = GetResourceColor ("PageBGColor");

            var dateBar = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = GetResourceColor ("DatePickerFrameColor"),
                Padding = new Thickness (5, 5, 5, 5)
            };

            _prev = CreateDateButton ("-");
            dateBar.Children.Add (_prev);

            _date = new Activ8DatePicker {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            _date.BackgroundColor = GetResourceColor ("DatePickerBGColor");
            _date.TextColor = GetResourceColor ("DatePickerTextColor");
            dateBar.Children.Add (_date);

            _next = CreateDateButton ("+");
            dateBar.Children.Add (_next);

            Children.Add (dateBar);

            var scroll = new ScrollView ();
            var grid = new Grid {
                Padding = new Thickness (10, 10, 10, 10)
            };

            // Four passes give eight rows. Even rows 0, 2, 4 and 6 are auto-sized to fit tiles.
            // Odd rows 1, 3, 5 and 7 are one unit tall and hold the horizontal divider lines.
            for (int i = 0; i < 4; i++) {
                grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1) });
            }

            // The two star columns, 0 and 2, split the free width equally. Column 1 is one unit
            // wide and holds the vertical divider between them.
            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1) });
            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });

            // Tiles sit only on even rows and in columns 0 and 2, giving four rows of two. For
            // example, Appetite goes at row 2, column 0, left of Breathing. Each call also sets
            // that metric's _v and _t fields.
            _wellness = CreateTile (grid, scroll, 0, 0, "tracker_icon_wellness", "Wellness", out _wellness_v, out _wellness_t);
            _cough = CreateTile (grid, scroll, 0, 2, "tracker_icon_wellness", "Cough", out _cough_v, out _cough_t);
            _appetite = CreateTile (grid, scroll, 2, 0, "tracker_icon_wellness", "Appetite", out _appetite_v, out _appetite_t);
            _breathing = CreateTile (grid, scroll, 2, 2, "tracker_icon_wellness", "Breathing", out _breathing_v, out _breathing_t);
            _energy = CreateTile (grid, scroll, 4, 0, "tracker_icon_wellness", "Energy", out _energy_v, out _energy_t);
            _pain = CreateTile (grid, scroll, 4, 2, "tracker_icon_wellness", "Pain Score", out _pain_v, out _pain_t);
            _inspo2 = CreateTile (grid, scroll, 6, 0, "tracker_icon_lungs", "Inspired O₂", out _inspo2_v, out _inspo2_t);
            _consciousness = CreateTile (grid, scroll, 6, 2, "tracker_icon_bmi", "Consciousness", out _consciousness_v, out _consciousness_t);

            // The first four calls draw the vertical line in column 1 beside each tile row. The
            // last four draw horizontal lines spanning all three columns (start 0, span 3) under
            // each tile row, including one after the last row.
            AddDivider (grid, 0, 1, 1);
            AddDivider (grid, 2, 1, 1);
            AddDivider (grid, 4, 1, 1);
            AddDivider (grid, 6, 1, 1);
            AddDivider (grid, 1, 0, 3);
            AddDivider (grid, 3, 0, 3);
            AddDivider (grid, 5, 0, 3);
            AddDivider (grid, 7, 0, 3);

            // The scroll view is added after the date bar, so it sits below it in this stack.
            scroll.Content = grid;
            Children.Add (scroll);
        }

        private Activ8ClickableLabel CreateDateButton (string text)
        {
            // Gives a 32 by 32 square with bold, centered text, so the "-" and "+" buttons match
            // in size.
            var button = new Activ8ClickableLabel {
                Text = text,
                HeightRequest = 32,
                WidthRequest = 32,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            button.TextColor = GetResourceColor ("DatePickerButtonsColor");
            return button;
        }

        private Activ8ClickableStackLayout CreateTile (Grid grid, ScrollView scroll, int row, int column, string icon, string title, out Label valueLabel, out Image indicator)
        {
            // The tile's row and column are set before it joins the grid. Inside the tile,
            // children stack top to bottom: icon, title, then the row with the value and the
            // indicator.
            var tile = new Activ8ClickableStackLayout {
                Padding = new Thickness (0, 10, 0, 10)
            };
            Grid.SetRow (tile, row);
            Grid.SetColumn (tile, column);

            tile.Children.Add (new Image {
                Source = ImageSource.FromFile (icon),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 36
            });

            var titleLabel = new Label {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                TextColor = GetResourceColor ("PageTextColor"),
                Margin = new Thickness (0, 0, 0, 0)
            };
            // The title is set through the Vernacular Catalog.MessageProperty rather than Text, so
            // the catalog supplies the displayed string.
            titleLabel.SetValue (Catalog.MessageProperty, title);
            tile.Children.Add (titleLabel);

            var valueRow = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };

            // The value label starts with no text. C# requires this out parameter to be assigned
            // before the method returns.
            valueLabel = new Label {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 26,
                FontAttributes = FontAttributes.Bold,
                TextColor = GetResourceColor ("PageHeaderTextColor"),
                Margin = new Thickness (0, 0, 0, 0)
            };
            valueRow.Children.Add (valueLabel);

            indicator = new Image {
                HeightRequest = 34
            };
            valueRow.Children.Add (indicator);

            tile.Children.Add (valueRow);
            grid.Children.Add (tile);
            return tile;
        }

        /// <summary>
        /// Places a filled BoxView in the given cell. The column span lets one divider cross
        /// several columns.
        /// </summary>
        private void AddDivider (Grid grid, int row, int column, int columnSpan)
        {
            var divider = new BoxView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Color = GetResourceColor ("DividingBarColor")
            };
            Grid.SetRow (divider, row);
            Grid.SetColumn (divider, column);
            Grid.SetColumnSpan (divider, columnSpan);
            grid.Children.Add (divider);
        }

        private static Color GetResourceColor (string key)
        {
            // The key must exist in Application.Current.Resources and hold a Color, or the lookup
            // or the cast throws. The application must therefore be created before this view.
            return (Color)Application.Current.Resources [key];
        }
    }
}
