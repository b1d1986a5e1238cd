/*
 * Runs a five-question weekly asthma survey as a sequence of slides inside a sliding view. The
 * constructor fills a list of question-setup actions and shows a start slide holding the first
 * randomly drawn question. Each setup builds a slide whose save callback stores the answer and
 * then draws and runs the next action. The shrinking list is the shared state that both fixes the
 * order and numbers the questions. Once the list is empty, the draw yields the completion step,
 * which sums the answers, saves them to the app data model and shows a result slide.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using Miberio;
using Vernacular;

namespace Asthma
{
	public class Plus12SurveyPage : SlidingView
	{
		// This is a questionaire about asthma for those above the age of 12.
		// There are 5 questions total, rated on a likert scale.
		// It asks about the number of days of the last week that have been affected 
		// with asthma, the number of days with wheeze, cough or shortness of breath,
		// the number of days with disrupted sleep, the amount of times that the
		// reliever inhaler was used and how well the asthma has been controlled.
		// The score is the sum of the answers.

		// Note: Questions appear in a random order.

        public int q1_answer;
		public int q2_answer;
		public int q3_answer;
		public int q4_answer;
        public int q5_answer;

        /// <summary>
        /// Holds the setup actions not yet drawn; each draw removes one, so its count falls from
        /// five to zero as the survey advances.
        /// </summary>
        private List<Action> questions;
        /// <summary>
        /// Static, so it is shared by every instance and reassigned each time a new page runs
        /// InitialiseQuestions.
        /// </summary>
        private static Random rnd;

        public Plus12SurveyPage() : base()
        {
            // Must come before SelectQuestion below, which reads both the list and the random
            // generator that this call creates.
            InitialiseQuestions();

            // Start survey
            var surveyStart = new Plus12SurveyStart(this, this.SelectQuestion());
            CommonApp.CurrentCommonApp.AsyncReport(Top(surveyStart));
        }

		private void InitialiseQuestions()
        {
            // Rather than shuffle the questions, this simply picks a question at random.
            rnd = new Random();

            questions = new List<Action>();
            questions.Add(this.Q1SetupNew);
            questions.Add(this.Q2SetupNew);
            questions.Add(this.Q3SetupNew);
            questions.Add(this.Q4SetupNew);
            questions.Add(this.Q5SetupNew);
        }

        /// <summary>
        /// Draws a random remaining question and removes it so it cannot be drawn again. After all
        /// five have been drawn, every later call returns CompleteSurvey, so the sixth draw ends
        /// the survey.
        /// </summary>
        private Action SelectQuestion()
        {
            if (questions.Count < 1)
            {
                return this.CompleteSurvey;
            }
            // Next(Count) returns a value from 0 to Count - 1, so the index is always within the
            // list.
            int num = rnd.Next(questions.Count);
            Action nextAction = questions[num];

            questions.RemoveAt(num);
            return nextAction;
        }

        private string GetQuestionText()
        {
			// The question being set up was already removed when it was drawn. For example, the
			// first slide sees a count of 4 and shows 1, and the last slide sees 0 and shows 5.
			int remaining = 5 - questions.Count;

            return Catalog.GetString(string.Format("Question {0}", (remaining).ToString()));
        }

        public void Q1SetupNew()
        {
            // Each setup passes its own save method as the slide's callback, which ties the answer
            // to the right field whatever order the questions appear in.
            var slide = new Plus12SurveySlide(this, GetQuestionText(),
                Catalog.GetString("On how many days did your asthma interfere with your regular daily activites (school or home) this week?"),
                Catalog.GetString("0 days"),
                Catalog.GetString("1-2 days"),
                Catalog.GetString("3-4 days"),
                Catalog.GetString("5-6 days"),
                Catalog.GetString("Everyday"),
                Q1SaveAnswer);
            CommonApp.CurrentCommonApp.AsyncReport(Replace(slide));
        }

        public void Q1SaveAnswer(int _answer)
        {
            this.q1_answer = _answer;
            // Advancing from inside the answer callback means the next slide, or the completion
            // step after the fifth answer, follows straight from saving.
            Action nextQuestion = SelectQuestion();
            nextQuestion();
        }

        public void Q2SetupNew()
        {
            var slide = new Plus12SurveySlide(this, GetQuestionText(),
                Catalog.GetString("On how many days did you experience wheeze, cough or shortness of breath this week?"),
                Catalog.GetString("0 days"),
                Catalog.GetString("1-2 days"),
                Catalog.GetString("3-4 days"),
                Catalog.GetString("5-6 days"),
                Catalog.GetString("Everyday"),
                Q2SaveAnswer);
            CommonApp.CurrentCommonApp.AsyncReport(Replace(slide));
        }

        public void Q2SaveAnswer(int _answer)
        {
            this.q2_answer = _answer;
            Action nextQuestion = SelectQuestion();
            nextQuestion();
        }

        public void Q3SetupNew()
        {
            var slide = new Plus12SurveySlide(this, GetQuestionText(),
                Catalog.GetString("On how many days did your asthma disrupt your sleep this week?"),
                Catalog.GetString("0 days"),
                Catalog.GetString("1-2 days"),
                Catalog.GetString("3-4 days"),
                Catalog.GetString("5-6 days"),
                Catalog.GetString("Everyday"),
                Q3SaveAnswer);
            CommonApp.CurrentCommonApp.AsyncReport(Replace(slide));
        }

        public void Q3SaveAnswer(int _answer)
        {
            this.q3_answer = _answer;
            Action nextQuestion = SelectQuestion();
            nextQuestion();
        }

        public void Q4SetupNew()
        {
            var slide = new Plus12SurveySlide(this, GetQuestionText(),
                Catalog.GetString("Excluding puffs taken before sport, how many times have you used your reliever inhaler this week?"),
                Catalog.GetString("I've not used it"),
                Catalog.GetString("Only once"),
                Catalog.GetString("  2 or 3 times"),
                Catalog.GetString("Once or twice daily"),
                Catalog.GetString("More than twice daily"),
                Q4SaveAnswer);
            CommonApp.CurrentCommonApp.AsyncReport(Replace(slide));
        }

        public void Q4SaveAnswer(int _answer)
        {
            q4_answer = _answer;
            Action nextQuestion = SelectQuestion();
            nextQuestion();
        }

        public void Q5SetupNew()
        {
            var slide = new Plus12SurveySlide(this, GetQuestionText(),
                Catalog.GetString("How has your asthma control been this week?"),
                Catalog.GetString("Really good"),
                Catalog.GetString("Good"),
                Catalog.GetString("Ok"),
                Catalog.GetString("Bad"),
                Catalog.GetString("Really bad"),
                Q5SaveAnswer);
            CommonApp.CurrentCommonApp.AsyncReport(Replace(slide));
        }

        public void Q5SaveAnswer(int _answer)
        {
            q5_answer = _answer;
            Action nextQuestion = SelectQuestion();
            nextQuestion();
        }


        public void CompleteSurvey()
        {
            // The score is a plain sum of the five stored fields; a field never assigned keeps the
            // int default of zero.
            int score = q1_answer +
                        q2_answer +
                        q3_answer +  
                        q4_answer +
                        q5_answer;

            DateTime now = DateTime.Now;
            // Stores one record under a new Guid, passing the same timestamp for both time
            // arguments, with the score and each raw answer nested under a single survey key.
            CommonApp.CurrentCommonApp.getDataModel().SetData("app", Guid.NewGuid(), now, now, null, new Dictionary<string, object> {
				{ "Asthma-Over12-Survey", new Dictionary<string, int> { 
						{ "score", score }, 
                        { "q1_answer", q1_answer },
						{ "q2_answer", q2_answer  },
						{ "q3_answer", q3_answer  }, 
						{ "q4_answer", q4_answer  }, 
                        { "q5_answer", q5_answer }
					}
				}
			}, true);

            var surveyResult = new Plus12SurveyResult(this, score, Q1SetupNew);
            CommonApp.CurrentCommonApp.AsyncReport(Replace(surveyResult));
        }

        public override Action HelpAction
        {
			get
			{
				// Title is read when the help action runs rather than when the getter is called,
				// so the help heading follows the page's title at that moment.
				return () => {
					CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/plus12survey/", Catalog.GetString(string.Format("{0} Help", Title))));
				};
			}
        }
    }
}
