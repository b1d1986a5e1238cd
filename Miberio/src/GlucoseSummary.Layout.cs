/*
 * Builds the summary screen's view tree in code rather than XAML: a top bar with "-" and "+"
 * labels around a date picker, then a scrollable column. The column holds a glucose row and a
 * ketone row, each with a latest value and a trend image, followed by two lists of the last three
 * readings. The static helpers return styled controls that InitializeComponent assembles and keeps
 * in fields. Every color is read by key from the application's resource dictionary, so
 * Application.Current and those keys must exist before the layout is built.
 */
using Newtonsoft.Json.Linq;
using Vernacular.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
    public partial class GlucoseSummary : StackLayout, IDataSubscriber
    {
        /// <summary>
        /// These fields keep references to the created controls so their text, images and clicks
        /// can be reached after layout; none of them is set until InitializeComponent runs.
        /// </summary>
        Activ8ClickableLabel _prev, _next;
        Activ8DatePicker _date;
        Activ8ClickableStackLayout _glucose, _ketone;
        Label _glucose_v, _ketone_v;
        Image _glucose_t, _ketone_t;
        /// <summary>
        /// The labels are paired by number: a date label and a value label for each of the three
        /// glucose readings, in display order.
        /// </summary>
        Label _glucose1_d, _glucose1_v, _glucose2_d, _glucose2_v, _glucose3_d, _glucose3_v;
        Label _ketone1_d, _ketone1_v, _ketone2_d, _ketone2_v, _ketone3_d, _ketone3_v;
        StackLayout _last3_glucose, _last3_ketone;

        /// <summary>
        /// The order of the Children.Add calls sets the vertical order on screen, so the date bar
        /// stays fixed above the scroller that holds everything else.
        /// </summary>
        private void InitializeComponent()
        {
            Spacing = 0d;
            BackgroundColor = Color.White;

            _prev = new Activ8ClickableLabel { Text = "-" };
            StyleDateButton(_prev);
            _date = new Activ8DatePicker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ResourceColor("DatePickerBGColor"),
                TextColor = ResourceColor("DatePickerTextColor")
            };
            _next = new Activ8ClickableLabel { Text = "+" };
            StyleDateButton(_next);

            var dateBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ResourceColor("DatePickerFrameColor"),
                Padding = new Thickness(5d)
            };
            dateBar.Children.Add(_prev);
            dateBar.Children.Add(_date);
            dateBar.Children.Add(_next);
            Children.Add(dateBar);

            var content = new StackLayout { Padding = new Thickness(10d, 0d, 10d, 10d) };

            _glucose_v = CreateLatestValueLabel();
            _glucose_t = new Image { HeightRequest = 40d };
            _glucose = CreateSummaryRow("Glucose", _glucose_v, _glucose_t);
            content.Children.Add(_glucose);
            content.Children.Add(CreateDivider(new Thickness(0d)));

            _ketone_v = CreateLatestValueLabel();
            _ketone_t = new Image { HeightRequest = 40d };
            _ketone = CreateSummaryRow("Ketone", _ketone_v, _ketone_t);
            content.Children.Add(_ketone);
            content.Children.Add(CreateDivider(new Thickness(0d)));

            _glucose1_d = CreateReadingDateLabel();
            _glucose1_v = CreateReadingValueLabel();
            _glucose2_d = CreateReadingDateLabel();
            _glucose2_v = CreateReadingValueLabel();
            _glucose3_d = CreateReadingDateLabel();
            _glucose3_v = CreateReadingValueLabel();
            _last3_glucose = CreateLastReadings("Your Last 3 Blood Glucose Readings",
                new[] { _glucose1_d, _glucose2_d, _glucose3_d },
                new[] { _glucose1_v, _glucose2_v, _glucose3_v });
            _last3_glucose.Children.Add(CreateDivider(new Thickness(10d, 0d, 10d, 0d)));
            content.Children.Add(_last3_glucose);

            _ketone1_d = CreateReadingDateLabel();
            _ketone1_v = CreateReadingValueLabel();
            _ketone2_d = CreateReadingDateLabel();
            _ketone2_v = CreateReadingValueLabel();
            _ketone3_d = CreateReadingDateLabel();
            _ketone3_v = CreateReadingValueLabel();
            _last3_ketone = CreateLastReadings("Your Last 3 Blood Ketone Readings",
                new[] { _ketone1_d, _ketone2_d, _ketone3_d },
                new[] { _ketone1_v, _ketone2_v, _ketone3_v });
            content.Children.Add(_last3_ketone);

            var scroller = new ScrollView { Content = content };
            Children.Add(scroller);
        }

        /// <summary>
        /// The key must be present in the resources and hold a Color, or the lookup or the cast
        /// fails.
        /// </summary>
        private static Color ResourceColor(string key)
        {
            return (Color)Application.Current.Resources[key];
        }

        /// <summary>
        /// Both date buttons become fixed 32 by 32 bold labels with their text centered in both
        /// directions.
        /// </summary>
        private static void StyleDateButton(Label button)
        {
            button.TextColor = ResourceColor("DatePickerButtonsColor");
            button.HeightRequest = 32d;
            button.WidthRequest = 32d;
            button.FontAttributes = FontAttributes.Bold;
            button.VerticalTextAlignment = TextAlignment.Center;
            button.HorizontalTextAlignment = TextAlignment.Center;
        }

        /// <summary>
        /// The row is a horizontal clickable layout: a 90-wide header with icon and title, then the
        /// value label, then the trend image.
        /// </summary>
        private static Activ8ClickableStackLayout CreateSummaryRow(string title, Label value, Image trend)
        {
            var row = new Activ8ClickableStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0d, 5d, 10d, 5d)
            };

            var header = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Start,
                Spacing = 0d,
                WidthRequest = 90d
            };
            header.Children.Add(new Image
            {
                Source = ImageSource.FromFile("tracker_icon_glucose"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 46d
            });

            var titleLabel = new Label();
            // The title is assigned through Catalog.MessageProperty instead of Text.
            titleLabel.SetValue(Catalog.MessageProperty, title);
            titleLabel.HorizontalOptions = LayoutOptions.Center;
            titleLabel.HorizontalTextAlignment = TextAlignment.Center;
            titleLabel.VerticalOptions = LayoutOptions.Start;
            titleLabel.FontSize = 16d;
            titleLabel.TextColor = ResourceColor("PageTextColor");
            header.Children.Add(titleLabel);

            row.Children.Add(header);
            // The value label uses EndAndExpand, so it takes the spare width and pushes itself and
            // the trend image to the right.
            row.Children.Add(value);
            row.Children.Add(trend);
            return row;
        }

        private static Label CreateLatestValueLabel()
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 32d,
                FontAttributes = FontAttributes.Bold,
                TextColor = ResourceColor("PageHeaderTextColor")
            };
        }

        private static Label CreateReadingDateLabel()
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18d,
                TextColor = ResourceColor("PageTextColor")
            };
        }

        private static Label CreateReadingValueLabel()
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 24d,
                FontAttributes = FontAttributes.Bold,
                TextColor = ResourceColor("PageHeaderTextColor")
            };
        }

        private static BoxView CreateDivider(Thickness margin)
        {
            return new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1d,
                Color = ResourceColor("DividingBarColor"),
                Margin = margin
            };
        }

        /// <summary>
        /// The dates and values arrays are paired by index, so values needs at least as many
        /// entries as dates.
        /// </summary>
        private static StackLayout CreateLastReadings(string title, Label[] dates, Label[] values)
        {
            var list = new StackLayout();

            var titleLabel = new Label();
            titleLabel.SetValue(Catalog.MessageProperty, title);
            titleLabel.HorizontalOptions = LayoutOptions.Start;
            titleLabel.VerticalOptions = LayoutOptions.Center;
            titleLabel.FontSize = 18d;
            titleLabel.TextColor = ResourceColor("PageHeaderTextColor");
            titleLabel.Margin = new Thickness(0d, 20d, 0d, 0d);
            list.Children.Add(titleLabel);

            for (int index = 0; index < dates.Length; index++)
            {
                // Dividers go only between readings, so three readings give two dividers and a
                // single reading gives none.
                if (index > 0)
                {
                    list.Children.Add(CreateDivider(new Thickness(10d, 0d, 10d, 0d)));
                }

                var reading = new StackLayout { Padding = new Thickness(10d) };
                reading.Children.Add(dates[index]);
                reading.Children.Add(values[index]);
                list.Children.Add(reading);
            }

            return list;
        }
    }
}
