/*
 * Shows a dashboard tile with today's pollen level for the UK region nearest the device. The
 * constructor registers for data updates and starts an Updater with UpdateInner as its callback.
 * While the level is still "unset", UpdateInner reads the current location and starts
 * RequestPollen. RequestPollen picks the nearest of 16 fixed region points, fetches that region's
 * readings and keeps the first level. It stores a record in the data model unless today's data
 * already holds that region, then reruns the updater. The action UpdateInner returns rebuilds the
 * tile from env_pollen and the static region_id, and CloseDown removes the constructor's
 * registration.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SelviTro;
using Miberio;
using Newtonsoft.Json;
using Vernacular;

/// <summary>
/// Pollen widget
/// </summary>

namespace Miberio.Widgets
{
    [WidgetDef]
    public class Pollen : Frame, IWidget, IDataSubscriber
    {
        static public string Category   = WidgetCategory.ASTHMA;
        /// <summary>
        /// Title and Description are wrapped in Catalog.MarkString, the Vernacular marker for
        /// translatable text.
        /// </summary>
        static public string Title      = Catalog.MarkString("Pollen", null);
        static public string Description= Catalog.MarkString("Show current pollen information", null);
        /// <summary>
        /// Static, so the last region resolved by any Pollen instance is shared by all of them. It
        /// is set by getRegionIdFromLocation and read when the tile is drawn. It stays null until
        /// the first lookup, and NiceLocation turns that null into an empty label.
        /// </summary>
        private static string region_id;

        public Pollen(WidgetServices factory)
        {
            Factory             = factory;
            // The updater is created before registering for data updates, because DataUpdated
            // calls updater_.Run as soon as a notification arrives.
            updater_            = new Updater( "Pollen Widget", 20, UpdateInner );
            MessageCenterUtils.DataUpdated(this);               //register for data updates
            model               = CommonApp.CurrentCommonApp.getDataModel();
            // Setting the level to the "unset" sentinel before the first Run(0) makes UpdateInner
            // start a fetch. The other branches in this class test the same string.
            env_pollen.level     = "unset";

            updater_.Run(0);
        }

        public void DataUpdated(ISet<String> names, ISet<String> sources, DateTime min_date, DateTime max_date)
        { if (names != null)  return; //only subscribing to whole data sets
            updater_.Run(0);
        }

        ~Pollen()
        {

        }

        /// <summary>
        /// Undoes the MessageCenterUtils.DataUpdated registration made in the constructor.
        /// </summary>
        public void CloseDown()
        {
            MessageCenterUtils.Unsubscribe(this);
        }

        public int GetSpan()
        {
            return 4;
        }

        /// <summary>
        /// A date change only reruns the updater. Once a fetch has set the level away from "unset",
        /// UpdateInner does not request pollen again.
        /// </summary>
        public void DateChanged()
        {
            updater_.Run(0);
        }

        protected WidgetServices Factory { get; private set; }
        /// <summary>
        /// Width of the last layout pass. NaN means none yet, and because NaN never compares equal,
        /// the next LayoutIfNecessary call always lays out.
        /// </summary>
        private double layout_       = double.NaN;
        /// <summary>
        /// level holds "unset", "unavailable" or the fetched level text, and para is copied from
        /// the same reading.
        /// </summary>
        private RawPollen env_pollen = new RawPollen();
        private int height;
        private Updater updater_;
        private DataModel model;
        /// <summary>
        /// Full result of the last fetch, kept so that a tap on the tile can open the forecast page
        /// with every reading, not just the first.
        /// </summary>
        private IEnumerable<RawPollen> new_pollen;
        private bool requestingPollen = false;
        private static double DegreesToRadians(double degrees)
        {
            return (degrees * Math.PI) / 180;
        }

        /// <summary>
        /// Returns the great-circle distance in kilometres between two points given in degrees. For
        /// example, two equator points 90° of longitude apart give a central angle of π/2, and
        /// 40000·(π/2)/(2π) = 10000.
        /// </summary>
        public static double CalculateDistance(double lat1, double lng1, double lat2, double lng2)
        {
            const double radiusOfEarthInKilometer = 40000.0;
            var dLat = DegreesToRadians(lat1);
            var dLon = DegreesToRadians(lng1);
            var dLat2 = DegreesToRadians(lat2);
            var dLon2 = DegreesToRadians(lng2);

            // Folds the longitude gap into 0..π so points across the antimeridian are handled. For
            // example, 170° and -170° give 340°, which becomes 20°.
            var deltaLon = Math.Abs(dLon - dLon2);
            if (deltaLon > Math.PI)
            {
                deltaLon = 2 * Math.PI - deltaLon;
            }

            // Spherical law of cosines: the angle at the Earth's centre between the two points, in
            // radians.
            var centralAngle = Math.Acos((Math.Sin(dLat2) * Math.Sin(dLat)) + (Math.Cos(dLat2) * Math.Cos(dLat) * Math.Cos(deltaLon)));

            // The constant is used as a full circumference, so dividing the angle by 2π gives the
            // arc's share of 40000 km.
            return radiusOfEarthInKilometer * centralAngle / (2 * Math.PI);

        }

        private void checkCloserRegion(string regionid, double region_lat, double region_lng, double[] latlng, string current_regionid, double current_distance, out string new_regionid, out double new_distance) {
            var dist = CalculateDistance(latlng[0], latlng[1], region_lat, region_lng);
            // Strict less-than means a tie keeps the region already chosen, so the earlier one in
            // the caller's order wins.
            if (dist < current_distance) {
                new_regionid = regionid;
                new_distance = dist;
            } else {
                new_regionid = current_regionid;
                new_distance = current_distance;
            }
        }
        private string getRegionIdFromLocation(double[] latlng) {

            // Seeds the search with the Orkney and Shetland point. The 15 calls below each replace
            // it only with a strictly nearer point, so the result is the nearest of 16 fixed
            // centres.
            var current_distance = CalculateDistance(latlng[0], latlng[1], 59.778943, -2.451570);
            var current_regionid = "OS";

            checkCloserRegion("HE", 57.468504, -4.857711, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("GR", 56.672298, -3.885552, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("ST", 55.907685, -4.223446, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("TA", 56.500277, -3.739263, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("DG", 55.854088, -3.186738, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("NI", 54.622095, -6.817732, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("WL", 52.218254, -3.680452, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("NW", 54.333225, -2.800734, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("NE", 54.742746, -1.703516, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("YH", 54.108320, -1.498354, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("EM", 52.936900, -1.592090, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("WM", 52.327870, -1.837853, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("EE", 52.369634, 0.356244, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("SW", 51.023748, -2.925679, latlng, current_regionid, current_distance, out current_regionid, out current_distance);
            checkCloserRegion("SE", 51.141977, 0.398822, latlng, current_regionid, current_distance, out current_regionid, out current_distance);

            // Also stored in the shared static field, which the tile's region label reads.
            region_id = current_regionid;
            return current_regionid;
        }

        /// <summary>
        /// async void, so callers cannot await it or see its exceptions. Any failure is caught
        /// below and ends in the catch blocks.
        /// </summary>
        private async void RequestPollen(double[] latlng)
        {
            // Guards against overlapping fetches while one is still awaiting. The flag is cleared
            // once the fetch completes or fails.
            if (requestingPollen)
                return;
            requestingPollen = true;

            try
            {
                string regionid = getRegionIdFromLocation(latlng);

                // The method suspends here, so a second call arriving during the fetch is turned
                // away by requestingPollen.
                new_pollen = await CommonApp.CurrentCommonApp.getDataModel().RequestPollen(regionid);

                // Null or empty results mark the level "unavailable", which the tile shows as
                // "Unavailable" in a smaller font.
                if (new_pollen == null || (new_pollen as List<RawPollen>).Count < 1)
                {
                    env_pollen.level = "unavailable";
                    return;
                }

                foreach (RawPollen p in new_pollen)
                {
                    // Only the first reading fills env_pollen, because after that assignment the
                    // level is no longer "unset".
                    if (env_pollen.level == "unset") // just get first one
                    {
                        env_pollen.level = p.level;
                        env_pollen.para = p.para;
                    }
                }
                requestingPollen = false;
                DateTime today = DateTime.Now;
                // Midnight at the start of today, local time, so the lookup below covers only
                // today's stored readings.
                DateTime daybegin = new DateTime(today.Year, today.Month, today.Day);
                bool sendevent = true;
                // Visits the stored "Weather-Pollen" readings from today. A reading for the same
                // region clears sendevent, so at most one record per region is added each day.
                model.GetLatestJsonWeatherType("Weather-Pollen", daybegin, (i) => {
                    if (sendevent)
                    {
                        WeatherPollenObject reading = JsonConvert.DeserializeObject<WeatherPollenObject>(i.Value);
                        if (regionid == reading.regionid)
                            sendevent = false;
                    }
                });
                // Stores regionid, level and para under "Weather-Pollen" with signal set, so other
                // consumers of the data model can see the new reading.
                if (sendevent)
                    model.SetData("app", Guid.NewGuid(), today, today, null,
                        new Dictionary<string, object> { { "Weather-Pollen", new Dictionary<string, string> { { "regionid", regionid }, { "level", env_pollen.level }, { "para", env_pollen.para } } } },
                        signal: true);
                // Redraws the tile now that env_pollen holds the fetched values.
                updater_.Run(0);

            }
            catch (NetworkException)
            { requestingPollen = false; }
            catch (Exception)
            { requestingPollen = false; }
        }

        /// <summary>
        /// The part before return runs when UpdateInner is called. The returned action rebuilds the
        /// whole tile each time it is invoked.
        /// </summary>
        private Action UpdateInner()
        {
            if (env_pollen.level == "unset")
            {
                double[] latlng = CommonApp.CurrentCommonApp.getCurrentLocation();
                // A request is made only if both coordinates are non-zero. A location with
                // longitude exactly 0.0 and latitude 51.5 therefore starts no fetch.
                if (!latlng[0].Equals(0.0) && !latlng[1].Equals(0.0))
                {
                    RequestPollen(latlng);
                }
            }
            return () =>
            {
                HasShadow = false;
                CornerRadius = 6;
                BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor;
                BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor;

                this.VerticalOptions = LayoutOptions.FillAndExpand;
                this.Padding = new Thickness(2);
                this.CornerRadius = 6;

                StackLayout rootLayout = new Activ8ClickableStackLayout
                {
                    BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
                    Padding = new Thickness(5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                };


                StackLayout valueHolder = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 10
                };


                Image pollenIcon = new Image
                {
                    Source = "tracker_icon_pollen",
                    HorizontalOptions = LayoutOptions.Start,
                    HeightRequest = 40
                };

                // The Activ8ChildLabel type is used for the labels inside the clickable layout.
                Asthma.Activ8ChildLabel pollenCount = new Asthma.Activ8ChildLabel
                {
                    Text = "Pollen count",
                    TextColor = Theme.GetTheme().PageTextColor,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 20
                };

                // Starts as "Checking...", which stays while the level is "unset". GetColor gives
                // that state the hint colour.
                Asthma.Activ8ChildLabel pollenValue = new Asthma.Activ8ChildLabel
                {
                    Text = "Checking...",
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = GetColor(env_pollen.level),
                    FontSize = 28
                };
                // "unavailable" shows fixed text at 20pt. Any fetched level is shown as received
                // at 28pt, coloured by GetColor.
                if (env_pollen.level == "unavailable") {
                    pollenValue.Text = "Unavailable";
                    pollenValue.FontSize = 20;
                } else {
                    if (env_pollen.level != "unset") {
                        pollenValue.Text = env_pollen.level;
                    }
                }

                StackLayout forecastLine = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    Spacing = 3
                };

                // Hidden until a fetch has set the level, so no "Forecast for" caption appears
                // beside an empty region name.
                Label forecastFor = new Label
                {
                    Text = "Forecast for",
                    FontSize = 12,
                    TextColor = Theme.GetTheme().HintTextColor,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    IsVisible = (env_pollen.level == "unset") ? false : true
                };
                Label region = new Label
                {
                    Text = String.Format("{0}", NiceLocation(region_id)),
                    FontSize = 12,
                    TextColor = Theme.GetTheme().PageTextColor,
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };

                forecastLine.Children.Add(forecastFor);
                forecastLine.Children.Add(region);

                valueHolder.Children.Add(pollenIcon);
                valueHolder.Children.Add(pollenCount);
                valueHolder.Children.Add(pollenValue);

                rootLayout.Children.Add(valueHolder);
                rootLayout.Children.Add(forecastLine);

                // The fixed height that OnMeasure reports. It is 0 until this action first runs.
                height = 66;

                ((Activ8ClickableStackLayout)rootLayout).OnClickEvent += delegate (object sender, EventArgs e)
                {
                    // Taps are ignored until a level exists. After that, the page receives
                    // new_pollen, which may be null when the level is "unavailable".
                    if (env_pollen.level != "unset") {
                        CommonApp.CurrentCommonApp.PushDirect(new Asthma.PollenForecastPage(new_pollen));
                    }
                };

                this.Content = rootLayout;

                // Forces a new layout and clears layout_ so the next measure pass lays out again.
                InvalidateWidget();
            };
        }

        /// <summary>
        /// Maps each of the 16 region codes used by getRegionIdFromLocation to a display name. Null
        /// or unknown codes give an empty string.
        /// </summary>
        private string NiceLocation(string region_id)
        {
            string niceRegionId = "";
            switch (region_id)
            {
                case "OS":
                    niceRegionId = "Orkney and Shetland";
                    break;
                case "HE":
                    niceRegionId = "Highlands and Eilean Siar";
                    break;
                case "GR":
                    niceRegionId = "Grampian";
                    break;
                case "ST":
                    niceRegionId = "Strathclyde";
                    break;
                case "TA":
                    niceRegionId = "Central Tayside and Fife";
                    break;
                case "DG":
                    niceRegionId = "SW Scotland, Lothian Borders";
                    break;
                case "NI":
                    niceRegionId = "Northern Ireland";
                    break;
                case "WL":
                    niceRegionId = "Wales";
                    break;
                case "NW":
                    niceRegionId = "North West England";
                    break;
                case "NE":
                    niceRegionId = "North East England";
                    break;
                case "YH":
                    niceRegionId = "Yorks & Humber";
                    break;
                case "EM":
                    niceRegionId = "East Midlands";
                    break;
                case "WM":
                    niceRegionId = "West Midlands";
                    break;
                case "EE":
                    niceRegionId = "East of England";
                    break;
                case "SW":
                    niceRegionId = "South West England";
                    break;
                case "SE":
                    niceRegionId = "London and South East England";
                    break;
                default:
                    niceRegionId = "";
                    break;
            }

            return niceRegionId;
        }

        private void Layout(Double width)
        {
        }

        public void InvalidateWidget()
        {
            this.ForceLayout();
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            if (width != layout_)
            {
                layout_ = width;
                Layout(width);
            }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Always measures at a fixed width of 60 and the stored height, whatever constraints
            // the caller passes.
            LayoutIfNecessary(60);

            return new SizeRequest(new Xamarin.Forms.Size(60, this.height));
        }

        /// <summary>
        /// Matching is case-insensitive through ToLower. Levels not listed, including
        /// "unavailable", keep the page text colour, and "unset" gets the hint colour.
        /// </summary>
        private Color GetColor(string level)
        {
            Color color = Theme.GetTheme().PageTextColor;
            switch (level.ToLower())
            {
                case "low":
                    color = Color.FromHex("#F8F926");
                    break;
                case "moderate":
                    color = Color.FromHex("#F5C327");
                    break;
                case "high":
                    color = Color.FromHex("#E65F28");
                    break;
                case "very high":
                    color = Color.FromHex("#E12727");
                    break;
                case "unset":
                    color = Theme.GetTheme().HintTextColor;
                    break;

            }

            return color;
        }
    }
}
