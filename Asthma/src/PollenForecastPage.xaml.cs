/*
 * Shows a pollen forecast of up to five days for one region and lets the user switch region from a
 * picker. The constructor first draws the supplied forecast, then fills the picker and selects the
 * region whose text matches the region recorded from the first forecast entry. When the picker
 * loses focus, a new forecast is requested for the chosen region and drawn by the same update
 * method. That method sets `regionstr` before the constructor reads it and caches the grid's
 * original row heights on its first call.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Miberio;

namespace Asthma
{
	public class RegionInfo {
		public string regionText { get; set; }
		public string regionId { get; set; }
	}

	public partial class PollenForecastPage : ScrollView
	{
		/// <summary>
		/// Picker items are added in this order and `regionSelected` indexes this list with the
		/// picker's `SelectedIndex`, so the two must stay in the same order.
		/// </summary>
		private List<RegionInfo> regionList = new List<RegionInfo> {
			new RegionInfo { regionText = "Orkney and Shetland", regionId = "OS" },
			new RegionInfo { regionText = "Highlands and Eilean Siar", regionId = "HE" },
			new RegionInfo { regionText = "Grampian", regionId = "GR" },
			new RegionInfo { regionText = "Strathclyde", regionId = "ST" },
			new RegionInfo { regionText = "Central Tayside and Fife", regionId = "TA" },
			new RegionInfo { regionText = "SW Scotland, Lothian Borders", regionId = "DG" },
			new RegionInfo { regionText = "N Ireland", regionId = "NI" },
			new RegionInfo { regionText = "Wales", regionId = "WL" },
			new RegionInfo { regionText = "NW England", regionId = "NW" },
			new RegionInfo { regionText = "NE England", regionId = "NE" },
			new RegionInfo { regionText = "Yorks & Humber", regionId = "YH" },
			new RegionInfo { regionText = "E Midlands", regionId = "EM" },
			new RegionInfo { regionText = "W Midlands", regionId = "WM" },
			new RegionInfo { regionText = "E of England", regionId = "EE" },
			new RegionInfo { regionText = "SW England", regionId = "SW" },
			new RegionInfo { regionText = "London and SE England", regionId = "SE" }
		};

		/// <summary>
		/// Taken from the first forecast entry's region; the constructor reads it once to choose
		/// the initial picker entry.
		/// </summary>
		private string regionstr;

		/// <summary>
		/// Original heights of the five forecast rows, so rows collapsed for a short forecast can
		/// be restored when a later region has more days.
		/// </summary>
		private GridLength[] rowHeights;

		public PollenForecastPage (IEnumerable<RawPollen> pollen)
		{
			Resources = Theme.GetResourceDictionary();
			InitializeComponent ();

			// Must run before the loop below, because it sets `regionstr`.
			updateForecast (pollen);

			int index = 0;
			int idx = 0;
			foreach (var r in regionList) {
				_regions.Items.Add (NiceLocation (r.regionId));

				// Matches on `regionText`. If nothing matches, or there was no data and
				// `regionstr` is still null, `index` stays 0 and the first region is shown.
				if (regionstr == r.regionText) {
					index = idx;
				}
				idx++;
			}

			_location_text.Text = NiceLocation(regionList [index].regionId);
			_regions.SelectedIndex = index;
			// The handler does not compare with the previous selection, so each loss of focus
			// fetches a forecast again.
			_regions.Unfocused += regionSelected;
		}

		/// <summary>
		/// Entries are placed by position: 0 fills the header and today, 1 tomorrow, 2 to 4 rows
		/// labelled with weekday names. Later entries are not drawn but are still counted, so
		/// `index` ends as the entry count.
		/// </summary>
		private void updateForecast(IEnumerable<RawPollen> pollen) {
			int index = 0;
			foreach (var p in pollen) {
					switch (index) {
					case 0:
						today_date.Text = "Today";
						header_level.Text = p.level;
						header_outer.BackgroundColor = GetBGColor (p.level);
						header_level.TextColor = GetTextColor(p.level);
						// Drops trailing full stops and spaces, so "Pollen is high. " becomes
						// "Pollen is high".
						header_description.Text = p.para.TrimEnd(new char[]{'.', ' '});

						today_level.Text = p.level;
						today_outer.BackgroundColor = GetBGColor (p.level);
						today_level.TextColor = GetTextColor(p.level);

						regionstr = p.region;

						break;
					case 1:
						tomorrow_date.Text = "Tomorrow";
						tomorrow_level.Text = p.level;
						tomorrow_outer.BackgroundColor = GetBGColor (p.level);
						tomorrow_level.TextColor = GetTextColor(p.level);
						break;
					case 2:
						day2_date.Text = p.date.Date.ToString("dddd");
						day2_level.Text = p.level;
						day2_outer.BackgroundColor = GetBGColor (p.level);
						day2_level.TextColor = GetTextColor(p.level);
						break;
					case 3:
						day3_date.Text = p.date.Date.ToString("dddd");
						day3_level.Text = p.level;
						day3_outer.BackgroundColor = GetBGColor (p.level);
						day3_level.TextColor = GetTextColor(p.level);
						break;
					case 4:
						day4_date.Text = p.date.Date.ToString("dddd");
						day4_level.Text = p.level;
						day4_outer.BackgroundColor = GetBGColor (p.level);
						day4_level.TextColor = GetTextColor(p.level);
						break;
				}
				index++;
			}
			// This collapses the unused rows from the bottom up and gives the used rows their
			// original height. With three entries (index 3),
			// rows 4 and 3 get height 0. With five or more entries, index is at least 5, so no row
			// is collapsed.
			if (rowHeights == null) {
				// Captured only once, because later calls would otherwise record heights already
				// set to 0.
				rowHeights = new GridLength[5];
				for (int i = 0; i < 5; i++) {
					rowHeights [i] = pollen_five_day_grid.RowDefinitions [i].Height;
				}
			}
			for (int i = 4; i >= 0; i--) {
				// For example, with two entries `index` is 2, so rows 4, 3 and 2 get height 0 and
				// rows 1 and 0 get back their stored heights.
				pollen_five_day_grid.RowDefinitions [i].Height = i >= index ? new GridLength (0) : rowHeights [i];
			}
			var period = "five days";
			pollen_data.IsVisible = true;
			pollen_today.IsVisible = true;
			no_pollen_data.IsVisible = false;
			// A count of five or more matches no case and keeps "five days"; zero hides both data
			// sections and shows the no-data view.
			switch (index) {
			case 4:
				period = "four days";
				break;
			case 3:
				period = "three days";
				break;
			case 2:
				period = "two days";
				break;
			case 1:
				period = "day";
				break;
			case 0:
				pollen_data.IsVisible = false;
				pollen_today.IsVisible = false;
				no_pollen_data.IsVisible = true;
				break;
			}

			pollen_data_text.Text = String.Format ("The pollen count forecast for next {0} is listed below.", period);
		}

		/// <summary>
		/// Fetches the forecast for the id at the selected position in `regionList`, then redraws
		/// the rows and the location label.
		/// </summary>
		async void regionSelected(object sender, EventArgs e) {
			var r = _regions.SelectedIndex;

			var pollen = await CommonApp.CurrentCommonApp.getDataModel().RequestPollen (regionList [r].regionId);

			updateForecast (pollen);
			_location_text.Text = NiceLocation(regionList [r].regionId);
		}

		/// <summary>
		/// Compares case-insensitively; a level outside the four known ones keeps the theme's page
		/// text colour as the background.
		/// </summary>
		private Color GetBGColor(string level) {
			var color = Theme.GetTheme ().PageTextColor;
			switch (level.ToLower ()) {
			case "low":
				color = Color.FromHex ("#F8F926");
				break;
			case "moderate":
				color = Color.FromHex ("#F5C327");
				break;
			case "high":
				color = Color.FromHex ("#E65F28");
				break;
			case "very high":
				color = Color.FromHex ("#E12727");
				break;
			}

			return color;
		}

		/// <summary>
		/// White text goes on the two darker backgrounds and black on the two lighter ones; other
		/// levels keep the theme's page text colour.
		/// </summary>
		private Color GetTextColor(string level) {
			var color = Theme.GetTheme ().PageTextColor;
			switch (level.ToLower ()) {
			case "high":
			case "very high":
				color = Color.White;
				break;
			case "low":
			case "moderate":
				color = Color.Black;
				break;
			}

			return color;
		}

		/// <summary>
		/// Gives the name shown in the picker and the location label, which for some ids is longer
		/// than `regionText` (for example "NI" gives "Northern Ireland"). An id not listed gives an
		/// empty string.
		/// </summary>
		private string NiceLocation(string region_id) {
			var location = "";

			switch(region_id) {
			case "OS":
				location = "Orkney and Shetland";
				break;
			case "HE":
				location = "Highlands and Eilean Siar";
				break;
			case "GR":
				location = "Grampian";
				break;
			case "ST":
				location = "Strathclyde";
				break;
			case "TA":
				location = "Central Tayside and Fife";
				break;
			case "DG":
				location = "SW Scotland, Lothian Borders";
				break;
			case "NI":
				location = "Northern Ireland";
				break;
			case "WL":
				location = "Wales";
				break;
			case "NW":
				location = "North West England";
				break;
			case "NE":
				location = "North East England";
				break;
			case "YH":
				location = "Yorks & Humber";
				break;
			case "EM":
				location = "East Midlands";
				break;
			case "WM":
				location = "West Midlands";
				break;
			case "EE":
				location = "East of England";
				break;
			case "SW":
				location = "South West England";
				break;
			case "SE":
				location = "London and South East England";
				break;
			}

			return location;
		}
	}
}
