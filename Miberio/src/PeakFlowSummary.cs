/*
 * Builds a summary screen entirely in code. A top bar holds "-" and "+" labels on either side of a
 * date picker. Below it, a scrollable column holds a peak flow tile, a forced exhalation volume
 * tile, and two lists of three date/value rows. InitializeComponent creates every control and
 * keeps the ones that show data in fields, so other code can fill them in later. All colours come
 * from application resources through StaticColor.
 */
using Xamarin.Forms;
using Newtonsoft.Json.Linq;

using System.Net.Http;

using Xamarin.Forms.Xaml;
using SelviTro;
using Vernacular.Xaml;

namespace Miberio
{
    [XamlFilePath("Modules/PeakFlow/PeakFlowSummary.xaml")]

    public partial class PeakFlowSummary : StackLayout, IDataSubscriber
    {
        Activ8ClickableLabel _prev, _next;
        Activ8DatePicker _date;
        /// <summary>
        /// Each tile holds three children in order: an icon column, a value label (_pef_v or
        /// _fev_v) and a trend image (_pef_t or _fev_t).
        /// </summary>
        Activ8ClickableStackLayout _pef, _fev;
        Label _pef_v, _fev_v;
        Image _pef_t, _fev_t;
        /// <summary>
        /// These are the date/value label pairs for each measure, numbered by their row position
        /// from the top of the list.
        /// </summary>
        Label _pef1_d, _pef1_v, _pef2_d, _pef2_v, _pef3_d, _pef3_v;
        Label _fev1_d, _fev1_v, _fev2_d, _fev2_v, _fev3_d, _fev3_v;
        StackLayout _last3_pef, _last3_fev;

        /// <summary>
        /// Every field stays null until this runs. Children are added in display order, so
        /// reordering the Add calls moves the controls on screen.
        /// </summary>
        private void InitializeComponent()
        {
            Spacing = 0;
            BackgroundColor = Color.White;

            // Date bar with previous / next buttons
            _prev = CreateDateButton("-");
            _date = new Activ8DatePicker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = StaticColor("DatePickerBGColor"),
                TextColor = StaticColor("DatePickerTextColor")
            };
            _next = CreateDateButton("+");

            var dateBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = StaticColor("DatePickerFrameColor"),
                Padding = new Thickness(5, 5, 5, 5)
            };
            dateBar.Children.Add(_prev);
            dateBar.Children.Add(_date);
            dateBar.Children.Add(_next);
            Children.Add(dateBar);

            var content = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 10)
            };

            // Latest peak flow
            _pef_v = CreateTileValue();
            _pef_t = new Image { HeightRequest = 40 };
            _pef = CreateTile("Peak Flow", 70, _pef_v, _pef_t);
            content.Children.Add(_pef);
            content.Children.Add(CreateDivider(new Thickness(0)));

            // Latest forced exhalation volume
            _fev_v = CreateTileValue();
            _fev_t = new Image { HeightRequest = 40 };
            _fev = CreateTile("Forced Exhalation Volume", 80, _fev_v, _fev_t);
            content.Children.Add(_fev);
            content.Children.Add(CreateDivider(new Thickness(0)));

            // Last three peak flow readings
            _pef1_d = CreateReadingDate();
            _pef1_v = CreateReadingValue();
            _pef2_d = CreateReadingDate();
            _pef2_v = CreateReadingValue();
            _pef3_d = CreateReadingDate();
            _pef3_v = CreateReadingValue();

            _last3_pef = new StackLayout();
            _last3_pef.Children.Add(CreateSectionHeader("Your Last 3 Peak Flow Readings"));
            _last3_pef.Children.Add(CreateReadingRow(_pef1_d, _pef1_v));
            _last3_pef.Children.Add(CreateDivider(new Thickness(10, 0, 10, 0)));
            _last3_pef.Children.Add(CreateReadingRow(_pef2_d, _pef2_v));
            _last3_pef.Children.Add(CreateDivider(new Thickness(10, 0, 10, 0)));
            _last3_pef.Children.Add(CreateReadingRow(_pef3_d, _pef3_v));
            _last3_pef.Children.Add(CreateDivider(new Thickness(0)));
            content.Children.Add(_last3_pef);

            // Last three forced exhalation volume readings
            _fev1_d = CreateReadingDate();
            _fev1_v = CreateReadingValue();
            _fev2_d = CreateReadingDate();
            _fev2_v = CreateReadingValue();
            _fev3_d = CreateReadingDate();
            _fev3_v = CreateReadingValue();

            _last3_fev = new StackLayout();
            _last3_fev.Children.Add(CreateSectionHeader("Your Last 3 Forced Exhalation Volume Readings"));
            _last3_fev.Children.Add(CreateReadingRow(_fev1_d, _fev1_v));
            _last3_fev.Children.Add(CreateDivider(new Thickness(10, 0, 10, 0)));
            _last3_fev.Children.Add(CreateReadingRow(_fev2_d, _fev2_v));
            _last3_fev.Children.Add(CreateDivider(new Thickness(10, 0, 10, 0)));
            _last3_fev.Children.Add(CreateReadingRow(_fev3_d, _fev3_v));
            content.Children.Add(_last3_fev);

            var scroll = new ScrollView
            {
                Content = content
            };
            Children.Add(scroll);
        }

        private static Color StaticColor(string key)
        {
            // This throws if Application.Current is null, if the key is missing, or if the stored
            // value is not a Color. Every factory depends on it, so each key must be defined
            // before the page is built.
            return (Color)Application.Current.Resources[key];
        }

        private static Activ8ClickableLabel CreateDateButton(string text)
        {
            return new Activ8ClickableLabel
            {
                Text = text,
                TextColor = StaticColor("DatePickerButtonsColor"),
                HeightRequest = 32,
                WidthRequest = 32,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
        }

        private static Label CreateTileValue()
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 32,
                FontAttributes = FontAttributes.Bold,
                TextColor = StaticColor("PageHeaderTextColor")
            };
        }

        /// <summary>
        /// Both tiles use the same icon file. Only the title and the icon column width differ: 70
        /// for peak flow and 80 for the forced exhalation volume tile.
        /// </summary>
        private static Activ8ClickableStackLayout CreateTile(string title, double iconWidth, Label value, Image trend)
        {
            var icon = new Image
            {
                Source = ImageSource.FromFile("tracker_icon_peak_flow"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 46
            };

            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                FontSize = 16,
                TextColor = StaticColor("PageTextColor")
            };
            // The title is set through Catalog.MessageProperty, and Text is never set here.
            titleLabel.SetValue(Catalog.MessageProperty, title);

            var iconColumn = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Start,
                Spacing = 0,
                WidthRequest = iconWidth
            };
            iconColumn.Children.Add(icon);
            iconColumn.Children.Add(titleLabel);

            var tile = new Activ8ClickableStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 5, 10, 5)
            };
            tile.Children.Add(iconColumn);
            tile.Children.Add(value);
            tile.Children.Add(trend);
            return tile;
        }

        /// <summary>
        /// The margin decides the inset. Dividers between rows use 10 on the left and right, while
        /// the dividers after the tiles and after the peak flow list use zero and span the full
        /// width.
        /// </summary>
        private static BoxView CreateDivider(Thickness margin)
        {
            return new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                Color = StaticColor("DividingBarColor"),
                Margin = margin
            };
        }

        private static Label CreateSectionHeader(string message)
        {
            var header = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18,
                TextColor = StaticColor("PageHeaderTextColor"),
                Margin = new Thickness(0, 20, 0, 0)
            };
            header.SetValue(Catalog.MessageProperty, message);
            return header;
        }

        private static Label CreateReadingDate()
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18,
                TextColor = StaticColor("PageTextColor")
            };
        }

        private static Label CreateReadingValue()
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 24,
                FontAttributes = FontAttributes.Bold,
                TextColor = StaticColor("PageHeaderTextColor")
            };
        }

        /// <summary>
        /// Orientation is left at its default, so the date sits above the value, with padding of 10
        /// on every side.
        /// </summary>
        private static StackLayout CreateReadingRow(Label dateLabel, Label valueLabel)
        {
            var row = new StackLayout
            {
                Padding = new Thickness(10)
            };
            row.Children.Add(dateLabel);
            row.Children.Add(valueLabel);
            return row;
        }

    }
}
