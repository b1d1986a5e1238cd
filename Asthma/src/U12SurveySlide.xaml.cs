/*
 * Shows one survey question with five answer rows and turns the first tapped answer into a score
 * for the caller. The constructor fills the labels from its arguments and wires a tap handler to
 * each row. All five handlers share one local flag, so only the first tap counts. That tap dims
 * the other rows through handleAnswer, waits a fixed delay, then passes the score to the supplied
 * callback on the UI thread.
 */
using System;
using Xamarin.Forms;
using Vernacular;
using Miberio;
using System.Threading.Tasks;

namespace Asthma
{
	public partial class U12SurveySlide : RelativeLayout
	{
		public U12SurveySlide ( 	U12SurveyPage _main_page, 
								string _qnum, 
								string _q,
								string _a1,
								string _a2,
								string _a3,
								string _a4,
								string _a5,
								Action<int> _next_action
							)
		{
			// Need to define "PageBGColor" search order locally because loaded containers won't find it naturally 
			// because they don't live in/under the main App content tree.
			this.Resources = Theme.GetResourceDictionary();

			InitializeComponent ();

			// Captured by all five handlers, so after the first tap any later tap on any row does
			// nothing.
			bool _question_answered = false;
			
			_question.Text = _q;
			_question_num.Text = _qnum;

			_question.Text = _q;

			_answer1.Text = _a1;
			_answer2.Text = _a2;
			_answer3.Text = _a3;
			_answer4.Text = _a4;
			_answer5.Text = _a5;

			_answer1stack.OnClickEvent += (object sender, EventArgs e) => 
			{
				if(!_question_answered) 
				{ 
					handleAnswer(1);

					// Waits TOTALDELAY milliseconds so the fade is visible before moving on; the
					// continuation may run off the UI thread, hence BeginInvokeOnMainThread.
					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith( t =>
					{ 
						Device.BeginInvokeOnMainThread(() => 
						{
							// The score is five minus the answer number: the first answer gives 4
							// and the fifth gives 0.
							_next_action(4);
						});
					});
					_question_answered = true;
				}
			};

			_answer2stack.OnClickEvent += (object sender, EventArgs e) => 
			{
				if(!_question_answered) 
				{ 
					handleAnswer(2);

					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith( t =>
					{ 
						Device.BeginInvokeOnMainThread(() => 
						{
							_next_action(3);
						});
					});
					_question_answered = true;
				}
			};

			_answer3stack.OnClickEvent += (object sender, EventArgs e) => 
			{
				if(!_question_answered) 
				{ 
					handleAnswer(3);

					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith( t =>
					{ 
						Device.BeginInvokeOnMainThread(() => 
						{
							_next_action(2);
						});
					});
					_question_answered = true;
				}
			};

			_answer4stack.OnClickEvent += (object sender, EventArgs e) => 
			{
				if(!_question_answered) 
				{ 
					handleAnswer(4);

					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith( t =>
					{ 
						Device.BeginInvokeOnMainThread(() => 
						{
							_next_action(1);
						});
					});
					_question_answered = true;
				}
			};

			_answer5stack.OnClickEvent += (object sender, EventArgs e) => 
			{
				if(!_question_answered) 
				{ 
					handleAnswer(5);

					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith( t =>
					{ 
						Device.BeginInvokeOnMainThread(() => 
						{
							_next_action(0);
						});
					});
					_question_answered = true;
				}
			};
		}

		public string Title
		{
			get
			{
				// Passed through Vernacular's Catalog so the title can be localized.
				return ("Are you in control of your asthma?".Catalog ());
			}
		}

		/// <summary>
		/// Fades every row except the chosen one to 25% opacity over 150 ms; the FadeTo tasks are
		/// not awaited, so the fades run together.
		/// </summary>
		void handleAnswer(int num){

			if(num != 1) {
				_answer1stack.FadeTo(0.25, 150, null);
			}

			if(num != 2) { 
				_answer2stack.FadeTo(0.25, 150, null);
			}

			if(num != 3) { 
				_answer3stack.FadeTo(0.25, 150, null);
			}

			if(num != 4) { 
				_answer4stack.FadeTo(0.25, 150, null);
			}

			if(num != 5) { 
				_answer5stack.FadeTo(0.25, 150, null);
			}
		}
	}
}
