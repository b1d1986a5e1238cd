/*
 * Shows a tappable card for one education lesson chosen by LessonKey, and opens that lesson as a
 * web page when tapped. The lessons table maps each key to a syllabus id, a lesson uuid, an image
 * name and a display title. The constructor posts the build to the main thread so that LessonKey
 * and ReturnRoute, set after construction, are in place when the card's content and click handler
 * are created. The click handler combines the chosen lesson's ids with ReturnRoute into a route
 * and pushes the resulting page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Vernacular;

namespace Miberio
{
	public class Activ8LessonFrame : Activ8ClickableFrame
	{

		/// <summary>
		/// Key into lessons; a blank or whitespace value leaves the card empty.
		/// </summary>
		public static readonly BindableProperty LessonKeyProperty =
			BindableProperty.Create("LessonKey", typeof(string), typeof(Activ8LessonFrame), "");

		/// <summary>
		/// Appended as the last segment of the lesson route; it is read when the card is tapped,
		/// not when it is built.
		/// </summary>
		public static readonly BindableProperty ReturnRouteProperty =
			BindableProperty.Create("ReturnRoute", typeof(string), typeof(Activ8LessonFrame), "");

		public string LessonKey
		{
			get { return (string)GetValue(LessonKeyProperty); }
			set { SetValue(LessonKeyProperty, value); }
		}

		public string ReturnRoute
		{
			get { return (string)GetValue(ReturnRouteProperty); }
			set { SetValue(ReturnRouteProperty, value); }
		}

		/// <summary>
		/// Every entry shares the same syllabus_id and differs by uuid and title; these keys are
		/// the only LessonKey values the constructor can look up.
		/// </summary>
		internal Dictionary<string, Dictionary<string, string>> lessons = new Dictionary<string, Dictionary<string, string>> {
			{"adherence", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72679344"}, {"image", "" }, {"title", "Adherence" }}},
			{"action_plan", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72678923"}, {"image", "" }, {"title", "Action Plan" }}},
			{"technique", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72773755"}, {"image", "" }, {"title", "Inhaler Technique" }}},
			{"symptoms", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72679304"}, {"image", "" }, {"title", "Symptoms" }}},
			{"school", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72679665"}, {"image", "" }, {"title", "School" }}},
			{"peak_flow", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72679367"}, {"image", "" }, {"title", "Peak Flow/FEV1" }}},
			{"reliever", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72678909"}, {"image", "" }, {"title", "Reliever (Rescue) Inhaler" }}},
			{"pollution", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72773599"}, {"image", "" }, {"title", "Pollution" }}},
			{"pollen", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72773574"}, {"image", "" }, {"title", "Pollen" }}},
			{"triggers", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72679676"}, {"image", "" }, {"title", "Triggers" }}},
			{"cold_flu", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72679678"}, {"image", "" }, {"title", "Cold, Flu and Viruses" }}},
			{"cough", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72678968"}, {"image", "" }, {"title", "Cough" }}},
			{"wheeze", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72773626"}, {"image", "" }, {"title", "Wheeze" }}},
			{"ooh", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72679391"}, {"image", "" }, {"title", "Urgent/Out of Hours Support" }}},
			{"warm_weather", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72681013"}, {"image", "" }, {"title", "Warm Weather" }}},
			{"cold_weather", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72679681"}, {"image", "" }, {"title", "Cold Weather" }}},
			{"being_active", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72773620"}, {"image", "" }, {"title", "Being Active" }}},
			{"preventer", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72773756"}, {"image", "preventer" }, {"title", "Preventer (Controller) Inhalers" }}},
			{"steroid", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72773623"}, {"image", "" }, {"title", "Steroids" }}},
			{"antibiotic", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72564924"}, {"image", "" }, {"title", "Infections and antibiotics" }}},
			{"asthma_attack", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72773627"}, {"image", "" }, {"title", "Asthma Attack" }}},
			{"asthma_review", new Dictionary<string, string> {{"syllabus_id", "61466"}, {"uuid", "72679359"}, {"image", "" }, {"title", "Asthma Review" }}}
		};

		public Activ8LessonFrame()
		{
			// Deferred so the check below sees property values assigned after the constructor
			// returns, such as from an object initializer or XAML. The content is built once, and
			// nothing in this class rebuilds it if LessonKey changes later.
			Device.BeginInvokeOnMainThread(() =>
			{
				if (string.IsNullOrWhiteSpace(LessonKey))
				{
					// Returning here leaves the frame without content, colours or a click handler.
					return;
				}

				BackgroundColor = Color.White;
				BorderColor = Color.Black;

				// Indexing throws KeyNotFoundException inside the posted action for any key not in
				// the table.
				var lesson = lessons[LessonKey];

				Content = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Horizontal,
					Padding = new Thickness(10.0),
					Margin = new Thickness(0, 0, 0, 0),
					Spacing = 10.0,
					Children =
					{
						new Image
						{
							Source = ImageSource.FromFile("menu_learn"),
							HeightRequest = 40.0
						},
						new StackLayout
						{
							Spacing = 2,
							VerticalOptions = LayoutOptions.Center,
							Children =
							{
								new Label
								{
                                    // The title goes through Catalog.Format with a single
                                    // placeholder, so the displayed result is the title text
                                    // itself.
                                    Text = Catalog.Format("{0}", lesson["title"]),
									FontSize = 14,
									FontAttributes = FontAttributes.Bold,
									VerticalOptions = LayoutOptions.Center,
									HorizontalOptions = LayoutOptions.Fill,
									VerticalTextAlignment = TextAlignment.Center,
									TextColor = Color.Black
								},
								new Label
								{
									Text = Catalog.GetString("Find out more"),
									FontSize = 14,
									VerticalOptions = LayoutOptions.Center,
									HorizontalOptions = LayoutOptions.Fill,
									VerticalTextAlignment = TextAlignment.Center,
									TextColor = Color.Black
								}
							}
						},
						new StackLayout
						{
							HorizontalOptions = LayoutOptions.EndAndExpand,
							Orientation = StackOrientation.Horizontal,
							Margin = new Thickness(0, 0, 0, -5.0),
							VerticalOptions = LayoutOptions.End,
							Children =
							{
								new Image()
								{
									Source = ImageSource.FromFile ("tap"),
									HeightRequest = 25.0,
									Opacity = 0.6,
									VerticalOptions = LayoutOptions.Center
								},
								new Label
								{
									Text = "Read now",
									TextColor = Color.Black,
									HorizontalOptions = LayoutOptions.EndAndExpand,
									HorizontalTextAlignment = TextAlignment.End,
									VerticalOptions = LayoutOptions.Fill,
									VerticalTextAlignment = TextAlignment.Center,
									FontSize = 12,
									WidthRequest = 70.0,
									LineBreakMode = LineBreakMode.NoWrap
								}
							}
						}
					}
				};

				// Subscribed once per build; the lambda captures lesson from this build and reads
				// ReturnRoute each time it runs.
				OnClickEvent += (sender, e) =>
				{
					// For key "cough" and ReturnRoute "home", the route is
					// "edu/#/view_lesson/61466/72678968/home"; the page is pushed with a
					// right-to-left transition.
					CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage($"edu/#/view_lesson/{lesson["syllabus_id"]}/{lesson["uuid"]}/{ReturnRoute}", Catalog.GetString("Learn"), null, null, null, null, null), Direction.RightToLeft);
				};
			});			
		}
	}
}
