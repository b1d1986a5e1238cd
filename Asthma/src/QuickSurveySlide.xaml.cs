/*
 * Builds one survey question slide: the numbered question text plus one tappable colored panel per
 * answer, stacked in the answers container. The first tap dims every other panel, locks the slide
 * against more taps, and after a fixed delay calls the supplied callback on the main thread with
 * the tapped panel's index.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Miberio;
using System.Threading.Tasks;

namespace Asthma
{
	public partial class QuickSurveySlide : StackLayout
	{
		public QuickSurveySlide (string _qnum, string question_text, String[] answers, Action<int> _next_action)
		{
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();

			// Captured by every tap handler, so one flag covers the whole slide.
			Boolean _question_answered = false;

			// set question text
			_question_text.Text = question_text;
			_question_num.Text = _qnum;

			// Each panel's color is taken by answer index, so answers may hold at most five
			// entries.
			Color[] colors = new Color[] {
				Color.FromHex("#ff7f7f"),
				Color.FromHex("#ffd27f"),
				Color.FromHex("#cce698"),
				Color.FromHex("#99cc99"),
				Color.White, 
			};

			// create the answer views
			for (int i = 0; i < answers.Length; i++) {
				var _answer_container = new Activ8ClickableStackLayout ();
				var _answer_label = new Activ8ChildLabel ();

				_answer_container.BackgroundColor = colors [i];

				_answer_container.Padding = new Thickness (15);
				_answer_label.Text = answers [i];
				_answer_label.FontSize = 24;
				_answer_label.TextColor = Theme.GetTheme().PageTextColor;
				_answer_label.HorizontalTextAlignment = TextAlignment.Center;
				_answer_label.VerticalTextAlignment = TextAlignment.Center;

				_answer_container.Children.Add (_answer_label);

				_answer_container.OnClickEvent += (object sender, EventArgs e) => {
					if(! _question_answered){

						// fade out the other answers
						int _index = _answers_container.Children.IndexOf ((View)sender);

						for (int x = 0; x < _answers_container.Children.Count; x++) {
							if (x != _index) {
								var _el = _answers_container.Children [x];
								_el.FadeTo (0.25, 150);
							}
						}


						// The continuation runs off the UI thread, so the callback is sent back to
						// the main thread.
						Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith( t => {
							Device.BeginInvokeOnMainThread( () => { 
								_next_action(_index);
							});
						});

						// Set at once, not after the delay, so taps during the wait are ignored.
						_question_answered = true;
					}
				};

				_answers_container.Children.Add (_answer_container);

			}
		}

		public string Title {
			get {
				// The title goes through the localization catalog.
				return Vernacular.Catalog.GetString ("Daily Asthma Survey");
			}
		}
	}
}
