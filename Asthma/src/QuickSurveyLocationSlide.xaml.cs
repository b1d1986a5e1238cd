/*
 * Shows one survey question with four answers. The constructor fills in the question and answer
 * labels and wires a click handler on each answer. A click dims the other three answers, then,
 * after the shared animation delay, calls the supplied callback on the main thread with the
 * answer's 1-based index. All four handlers share one local flag, so only the first click counts.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Miberio;
using Newtonsoft.Json.Linq;

namespace Asthma
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class QuickSurveyLocationSlide : StackLayout
	{
		public QuickSurveyLocationSlide (string question_text, string a1_text, string a2_text, string a3_text, string a4_text, Action<int> _next_action)
		{
			// Resources are assigned before InitializeComponent, which loads the XAML that may
			// refer to them.
			this.Resources = Theme.GetResourceDictionary();
			InitializeComponent ();

			bool _question_answered = false;

			_question_text.Text = question_text;
			_answer1.Text = a1_text;
			_answer2.Text = a2_text;
			_answer3.Text = a3_text;
			_answer4.Text = a4_text;

			_answer1stack.OnClickEvent += (sender, e) => 
			{
				if(!_question_answered)
				{
					changeScreen(1);
					// The delay continuation runs off the UI thread, so the callback is marshalled
					// back with BeginInvokeOnMainThread.
					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => Device.BeginInvokeOnMainThread(() => _next_action(1)));
					_question_answered = true;
				}
			};

			_answer2stack.OnClickEvent += (sender, e) => 
			{
				if(!_question_answered)
				{
					changeScreen(2);
					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => Device.BeginInvokeOnMainThread(() => _next_action(2)));

					_question_answered = true;
				}
			};

			_answer3stack.OnClickEvent += (sender, e) => 
			{
				if(!_question_answered)
				{
					changeScreen(3);
					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => Device.BeginInvokeOnMainThread(() => _next_action(3)));

					_question_answered = true;
				}
			};

			_answer4stack.OnClickEvent += (sender, e) => 
			{
				if(!_question_answered)
				{
					changeScreen(4);
					Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => Device.BeginInvokeOnMainThread(() => _next_action(4)));

					_question_answered = true;
				}
			};
		}
		
		public string Title
		{
			get
			{
				// The title is looked up through the localisation catalog each time it is read.
				return Vernacular.Catalog.GetString ("Daily Asthma Survey");
			}
		}

		/// <summary>
		/// h is the chosen answer (1 to 4); for example, h = 2 fades answers 1, 3 and 4 to 25%
		/// opacity over 150 ms and leaves answer 2 unchanged.
		/// </summary>
		void changeScreen(int h)
		{
			if(h != 1) _answer1stack.FadeTo(0.25, 150);
			if(h != 2) _answer2stack.FadeTo(0.25, 150);
			if(h != 3) _answer3stack.FadeTo(0.25, 150);
			if(h != 4) _answer4stack.FadeTo(0.25, 150);
		}
	}
}
