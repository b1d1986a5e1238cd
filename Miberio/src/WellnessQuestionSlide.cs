/*
 * Builds one wellness question as a vertical stack: title, question, a row of eleven equal-width
 * score buttons from 0 to 10, Poor and Good labels under the ends, then Done and Skip. The chosen
 * score lives in value_. A score button overwrites it, and ShowValue then repaints the whole row
 * so only that button is highlighted. Done reads value_ at the moment of the click, so the caller
 * gets the last score picked, or the starting one if none was.
 */
using System;
using Vernacular;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// One question of the wellness check-in: a 0-10 scale in the question's colour, the current
	/// answer picked, Done passing the picked value and Skip moving on without storing.
	/// </summary>
	public class WellnessQuestionSlide : StackLayout
	{
		private const int MAX_SCORE = 10;

		private Color color_;
		private Button[] buttons_ = new Button[MAX_SCORE + 1];
		private int value_;

		public WellnessQuestionSlide(string title, string question, Color color, Action<int> done, Action skip, double value)
		{
			Resources = Theme.GetResourceDictionary();
			color_ = color;
			// The cast truncates before clamping: 7.8 gives 7, -2 gives 0 and 14 gives 10, so
			// value_ always indexes one of the buttons.
			value_ = Math.Max(0, Math.Min(MAX_SCORE, (int)value));
			Spacing = 15;
			Padding = new Thickness(10);
			BackgroundColor = Theme.GetTheme().PageBGColor;

			Children.Add(new Label {
				Text = title,
				FontSize = 24,
				FontAttributes = FontAttributes.Bold,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Theme.GetTheme().PageHeaderTextColor,
			});
			Children.Add(new Label {
				Text = question,
				FontSize = 18,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Theme.GetTheme().PageTextColor,
			});

			var scale = new Grid { ColumnSpacing = 2, HorizontalOptions = LayoutOptions.FillAndExpand };
			for (int i = 0; i <= MAX_SCORE; ++i)
			{
				scale.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				// Each pass needs its own copy, because otherwise every handler would share i,
				// which ends the loop at 11.
				int score = i;
				var b = new Button { Text = score.ToString(), Padding = new Thickness(0) };
				b.Clicked += (sender, e) => { value_ = score; ShowValue(); };
				buttons_[i] = b;
				scale.Children.Add(b, i, 0);
			}
			Children.Add(scale);

			var ends = new StackLayout { Orientation = StackOrientation.Horizontal };
			ends.Children.Add(new Label { Text = Catalog.GetString("Poor"), TextColor = Theme.GetTheme().PageTextColor, HorizontalOptions = LayoutOptions.StartAndExpand });
			ends.Children.Add(new Label { Text = Catalog.GetString("Good"), TextColor = Theme.GetTheme().PageTextColor, HorizontalOptions = LayoutOptions.End });
			Children.Add(ends);

			var done_btn = new BlueButton { Text = Catalog.GetString("Done") };
			done_btn.Clicked += (sender, e) => done(value_);
			Children.Add(done_btn);

			var skip_btn = new PinkButton { Text = Catalog.GetString("Skip") };
			skip_btn.Clicked += (sender, e) => skip();
			Children.Add(skip_btn);

			// Paints the clamped starting score before any click.
			ShowValue();
		}

		private void ShowValue()
		{
			for (int i = 0; i <= MAX_SCORE; ++i)
			{
				buttons_[i].BackgroundColor = i == value_ ? color_ : Theme.GetTheme().PageLabelBGColor;
				buttons_[i].TextColor = i == value_ ? Color.White : Theme.GetTheme().PageTextColor;
			}
		}
	}
}
