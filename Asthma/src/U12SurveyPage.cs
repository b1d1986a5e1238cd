/*
 * Runs a seven-question asthma survey as a chain of slides: four child questions in random order,
 * then an adult intro slide, then three parent questions in random order, then a scored result.
 * Each setup method replaces the current slide with a question slide that holds a save callback.
 * Each save callback stores its answer and at once invokes the next action returned by
 * SelectChildQuestion or SelectParentQuestion, which remove the chosen entry from the shared
 * question lists. When a list is empty, the chain moves on to AdultSurveySetup or CompleteSurvey,
 * and CompleteSurvey sums, stores and shows the answers.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Asthma
{
	public class U12SurveyPage : Miberio.SlidingView
	{
		//page variables
		Assembly assembly_;

		//question variables
		public int q1_answer;
		/// <summary>
		/// The answer fields are written only by their matching save callbacks and read by
		/// CompleteSurvey; an unanswered field keeps its default of 0.
		/// </summary>
		public int q2_answer;
		public int q3_answer;
		public int q4_answer;
		public int q5_answer;
		public int q6_answer;
		public int q7_answer;

		/// <summary>
		/// The lists hold the questions not yet shown; because selection removes entries, their
		/// combined count also gives GetQuestionText the question number.
		/// </summary>
		List<Action> child_questions;
		List<Action> parent_questions;


		/// <summary>
		/// Static, so it is shared by every instance and reassigned whenever InitialiseQuestions
		/// runs.
		/// </summary>
		static Random rnd;

		public U12SurveyPage()
		{
			InitialiseQuestions();

			// The first child question is chosen here and handed to the start slide, so one child
			// entry is already removed before any question slide appears.
			Miberio.CommonApp.CurrentCommonApp.AsyncReport(Top(new U12SurveyStart(this, SelectChildQuestion())));
		}

		private void InitialiseQuestions()
		{
			rnd = new Random();

			//reset any questions remaining
			child_questions = new List<Action>();
			parent_questions = new List<Action>();

			// The order of the Add calls has no effect on what the user sees, because the
			// selectors pick by random index.
			child_questions.Add(Q1SetupNew);
			child_questions.Add(Q2SetupNew);
			child_questions.Add(Q3SetupNew);
			child_questions.Add(Q4SetupNew);

			parent_questions.Add(Q5SetupNew);
			parent_questions.Add(Q6SetupNew);
			parent_questions.Add(Q7SetupNew);

		}

		//selects the next child question in the list, removing it from the list, or continues to the adult questions ifthere are no more questions
		private Action SelectChildQuestion()
		{
			// An empty child list hands control to the adult intro slide instead of a question,
			// which ends the child section.
			if (child_questions.Count < 1)
			{
				return AdultSurveySetup;
			}
			else
			{
				// Next(Count) returns 0 to Count-1; for example, with three questions left it
				// picks index 0, 1 or 2.
				int rint = rnd.Next(child_questions.Count);
				Action question = child_questions[rint];
				child_questions.RemoveAt(rint);
				return question;
			}
		}

		//selects the next question in the parent list, removing it from the list, or completes the survey if there are no more questions
		private Action SelectParentQuestion()
		{
			if (parent_questions.Count < 1)
			{
				// An empty parent list ends the survey by returning CompleteSurvey.
				return CompleteSurvey;
			}
			else
			{
				int rint = rnd.Next(parent_questions.Count);
				Action question = parent_questions[rint];
				parent_questions.RemoveAt(rint);
				return question;
			}
		}

		private string GetQuestionText()
		{
			// Questions are removed before their slide is built, so the remaining count already
			// excludes the current one. For the first slide, 3 child + 3 parent remain, so 7-6
			// gives "Question 1"; the last parent question sees 0 remaining and gets "Question 7".
			int questions_answered = parent_questions.Count + child_questions.Count;
			return Vernacular.Catalog.GetString("Question " + (7 - questions_answered));
		}

		public void Q1SetupNew()
		{
			// The five option labels and Q1SaveAnswer go to the slide, which reports the chosen
			// option back as an int.
			Miberio.CommonApp.CurrentCommonApp.AsyncReport(Replace(new U12SurveySlide(this, GetQuestionText(), Vernacular.Catalog.GetString("How well have you been with your asthma?"),
			                                  														Vernacular.Catalog.GetString("Really well"),
			                                                                                   			Vernacular.Catalog.GetString("Well"),
			                                                                                   			Vernacular.Catalog.GetString("Ok"),
			                                                                                   			Vernacular.Catalog.GetString("Unwell"),
			                                                                                   			Vernacular.Catalog.GetString("Really unwell"),
			                                                                                   			Q1SaveAnswer), Miberio.Direction.Left));
		}

		public void Q1SaveAnswer(int _answer)
		{
			q1_answer = _answer;
			// Invoking the returned Action at once shows the next child question, or the adult
			// intro once all four child questions are done.
			SelectChildQuestion()();
		}

		public void Q2SetupNew()
		{
			Miberio.CommonApp.CurrentCommonApp.AsyncReport(Replace(new U12SurveySlide(this, GetQuestionText(), Vernacular.Catalog.GetString("How has your asthma been while you were running or playing sports?"),
				Vernacular.Catalog.GetString("It's been good"),
				Vernacular.Catalog.GetString("It's been fine"),
				Vernacular.Catalog.GetString("It's been ok"),
				Vernacular.Catalog.GetString("It's been bad"),
				Vernacular.Catalog.GetString("It's been really bad"),
				Q2SaveAnswer), Miberio.Direction.Left));
		}

		public void Q2SaveAnswer(int _answer)
		{
			q2_answer = _answer;
			SelectChildQuestion()();
		}

		public void Q3SetupNew()
		{
			Miberio.CommonApp.CurrentCommonApp.AsyncReport(Replace(new U12SurveySlide(this, GetQuestionText(), Vernacular.Catalog.GetString("Has your asthma made you cough, wheeze or have shortness of breath?"),
				Vernacular.Catalog.GetString("Not at all"),
				Vernacular.Catalog.GetString("Not much"),
				Vernacular.Catalog.GetString("Yes, a bit"),
				Vernacular.Catalog.GetString("Yes, a lot"),
				Vernacular.Catalog.GetString("Yes, all the time"),
				Q3SaveAnswer), Miberio.Direction.Left));
		}

		public void Q3SaveAnswer(int _answer)
		{
			q3_answer = _answer;
			SelectChildQuestion()();
		}

		public void Q4SetupNew()
		{
			Miberio.CommonApp.CurrentCommonApp.AsyncReport(Replace(new U12SurveySlide(this, GetQuestionText(), Vernacular.Catalog.GetString("Did your asthma wake you up at night this week?"),
				Vernacular.Catalog.GetString("Not at all"),
				Vernacular.Catalog.GetString("Not much"),
				Vernacular.Catalog.GetString("Yes, a bit"),
				Vernacular.Catalog.GetString("Yes, a lot"),
				Vernacular.Catalog.GetString("Yes, all the time"),
				Q4SaveAnswer), Miberio.Direction.Left));
		}

		public void Q4SaveAnswer(int _answer)
		{
			q4_answer = _answer;
			SelectChildQuestion()();
		}

		public void AdultSurveySetup()
		{
			// The parent questions start only when the intro slide calls StartAdultSurvey back.
			Miberio.CommonApp.CurrentCommonApp.AsyncReport(Replace(new AdultSurveyStart(this, StartAdultSurvey), Miberio.Direction.Left));
		}

		public void StartAdultSurvey()
		{
			SelectParentQuestion()(); // start the first parent question
		}

		public void Q5SetupNew()
		{
			Miberio.CommonApp.CurrentCommonApp.AsyncReport(Replace(new U12SurveySlide(this, GetQuestionText(), Vernacular.Catalog.GetString("How often was your child unwell with their asthma?"),
				Vernacular.Catalog.GetString("0 days"),
				Vernacular.Catalog.GetString("1-2 days"),
				Vernacular.Catalog.GetString("3-4 days"),
				Vernacular.Catalog.GetString("5-6 days"),
				Vernacular.Catalog.GetString("Everyday"),
				Q5SaveAnswer), Miberio.Direction.Left));
		}

		public void Q5SaveAnswer(int _answer)
		{
			q5_answer = _answer;
			// Parent save callbacks use SelectParentQuestion, so after the last parent answer
			// CompleteSurvey runs.
			SelectParentQuestion()();
		}

		public void Q6SetupNew()
		{
			Miberio.CommonApp.CurrentCommonApp.AsyncReport(Replace(new U12SurveySlide(this, GetQuestionText(), Vernacular.Catalog.GetString("How often did your child wheeze, cough or have shortness of breath during the day because of their asthma?"),
				Vernacular.Catalog.GetString("0 days"),
				Vernacular.Catalog.GetString("1-2 days"),
				Vernacular.Catalog.GetString("3-4 days"),
				Vernacular.Catalog.GetString("5-6 days"),
				Vernacular.Catalog.GetString("Everyday"),
				Q6SaveAnswer), Miberio.Direction.Left));
		}

		public void Q6SaveAnswer(int _answer)
		{
			q6_answer = _answer;
			SelectParentQuestion()();
		}

		public void Q7SetupNew()
		{
			Miberio.CommonApp.CurrentCommonApp.AsyncReport(Replace(new U12SurveySlide(this, GetQuestionText(), Vernacular.Catalog.GetString("How often did your child wake up at night because of their asthma?"),
				Vernacular.Catalog.GetString("0 days"),
				Vernacular.Catalog.GetString("1-2 days"),
				Vernacular.Catalog.GetString("3-4 days"),
				Vernacular.Catalog.GetString("5-6 days"),
				Vernacular.Catalog.GetString("Everyday"),
				Q7SaveAnswer), Miberio.Direction.Left));
		}

		public void Q7SaveAnswer(int _answer)
		{
			q7_answer = _answer;

			SelectParentQuestion()();
		}

		//score calcualtes the final score and sets the questionnaire restults into the database
		public void CompleteSurvey()
		{
			// A plain sum of all seven stored answers; for example, answers 1, 2, 3, 4, 0, 1 and 2
			// give 13.
			int score = q1_answer + q2_answer + q3_answer + q4_answer + q5_answer + q6_answer + q7_answer;

			//setup datamodel
			var data = Miberio.CommonApp.CurrentCommonApp.getDataModel();
			DateTime time = DateTime.Now;
			Guid guid = Guid.NewGuid();

			// Parent answers are stored under parent_q1 to parent_q3 keys, which map from fields
			// q5 to q7.
			Dictionary<string, object> details = new Dictionary<string, object>
			{
				{"Asthma-Under12-Survey",
					new Dictionary<string, int>
						{
							{"score", score},
							{"child_q1_answer", (q1_answer)},
							{"child_q2_answer", (q2_answer)},
							{"child_q3_answer", (q3_answer)},
							{"child_q4_answer", (q4_answer)},
							{"parent_q1_answer", (q5_answer)},
							{"parent_q2_answer", (q6_answer)},
							{"parent_q3_answer", (q7_answer)}
						}
				}
			};

			// Each completion writes a record under a fresh Guid and passes the same timestamp in
			// both time arguments.
			data.SetData("app", guid, time, time, null, details);

			// The result slide gets the score and CompleteSetupNew as its continuation.
			Miberio.CommonApp.CurrentCommonApp.AsyncReport(Replace(new U12SurveyResult(this, score, CompleteSetupNew), Miberio.Direction.Left));
		}

		public void CompleteSetupNew()
		{
			assembly_ = typeof(AsthmaApp).GetTypeInfo().Assembly;

			// Signal completion:
			Miberio.CommonApp.CurrentCommonApp.PopDirect();
		}

		public override Action HelpAction
		{
			get
			{
				return () =>
				{
					// Title and " Help" are joined before the catalog lookup, so the lookup key
					// includes the page title.
					Miberio.CommonApp.CurrentCommonApp.PushDirect(Miberio.WebFactory.MakeWebPage("help/#/asthma/u12survey",
					                                                                                       Vernacular.Catalog.GetString(Title + " Help")));
				};
			}
		}
	}
}
