/*
 * Builds one survey question slide with five answer rows. The constructor fills the labels from
 * its arguments and wires each row so that the first tap fades the other rows, waits a fixed
 * delay, then passes a score to the caller's callback on the main thread. Scores run opposite to
 * row order, from 4 for row one down to 0 for row five.
 */
using System;
using Xamarin.Forms;
using Miberio;
using System.Threading.Tasks;

namespace Asthma
{
	public partial class Plus12SurveySlide : RelativeLayout
	{
		public string Title {
			get {
				// Looked up in the localization catalog on every read.
				return Vernacular.Catalog.GetString ("Are you in control of your asthma?");
			}
		}

		public Plus12SurveySlide (Plus12SurveyPage _main_page, string _qnum, string _q,  string _a1,
			string _a2, 
			string _a3, string _a4, string _a5, Action<int> _next_action){
			// The theme dictionary is set before InitializeComponent so that resource lookups in
			// the markup can find it.
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent ();

			// Every click handler shares this flag, so only the first tap on any row does
			// anything, and the callback fires at most once per slide.
			bool _question_answered = false;

			_question_num.Text = _qnum;
			_question.Text = _q;
			_answer1.Text = _a1;
			_answer2.Text = _a2;
			_answer3.Text = _a3;
			_answer4.Text = _a4;
			_answer5.Text = _a5;

			// Fades every row except the chosen one to quarter opacity over 150 ms; for example,
			// passing 3 dims rows 1, 2, 4 and 5.
			Action<int> Slide1ButtonAnimation = (which_is_not_animated) => {
				if (which_is_not_animated != 1) {
					_answer1stack.FadeTo (0.25, 150);
				}
				if (which_is_not_animated != 2) {
					_answer2stack.FadeTo (0.25, 150);
				}
				if (which_is_not_animated != 3) {
					_answer3stack.FadeTo (0.25, 150);
				}
				if (which_is_not_animated != 4) {
					_answer4stack.FadeTo (0.25, 150);
				}
				if (which_is_not_animated != 5) {
					_answer5stack.FadeTo (0.25, 150);
				}
			};

			//Now assigning click responses.

			_answer1stack.OnClickEvent += (sender, e) => {
				if(!_question_answered){
					Slide1ButtonAnimation(1);
					// The continuation runs off the UI thread, so the callback is sent back to the
					// main thread.
					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => 
						Device.BeginInvokeOnMainThread (() => _next_action(4)));
					_question_answered=true;
				}
			};

			_answer2stack.OnClickEvent += (sender, e) => {
				if(!_question_answered){
					Slide1ButtonAnimation(2);
					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => 
						Device.BeginInvokeOnMainThread (() => _next_action(3)));
					_question_answered=true;
				}
			};

			_answer3stack.OnClickEvent += (sender, e) => {
				if(!_question_answered){
					Slide1ButtonAnimation(3);
					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => 
						Device.BeginInvokeOnMainThread (() => _next_action(2)));
					_question_answered=true;
				}
			};

			_answer4stack.OnClickEvent += (sender, e) => {
				if(!_question_answered){
					Slide1ButtonAnimation(4);
					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => 
						Device.BeginInvokeOnMainThread (() => _next_action(1)));
					_question_answered=true;
				}
			};

			_answer5stack.OnClickEvent += (sender, e) => {
				if(!_question_answered){
					Slide1ButtonAnimation(5);
					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => 
						Device.BeginInvokeOnMainThread (() => _next_action(0)));
					_question_answered=true;
				}
			};
		}
	}
}
