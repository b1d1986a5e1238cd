/*
 * Runs a daily asthma questionnaire as a chain of slides, where each answer callback records data
 * if needed and then shows the next slide. Answers arrive as the index of the chosen option, so 0
 * is the first option (Yes) and 1 the second (No). Branches skip follow-up questions: a No to
 * medical contact jumps to antibiotics, a No to cough or attack skips their details, and stored
 * preferences can skip the EpiPen and physio questions. Each recorded fact is written through
 * SetData as its own entry with a new Guid and the current time. The run ends on a
 * QuickSurveyResult slide.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Exc = System.Exception;
using Miberio;

using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular;
using SelviTro;

namespace Asthma{
			public class QuickSurveyPage : SlidingView {
				/// <summary>
				/// Per-user flags, persisted as the "user-asthma-survey-prefs" object parameter,
				/// that are set when the user picks "No, don't ask me again"; both default to
				/// false.
				/// </summary>
				public class UserAsthmaSurveyPreferences {
				    public bool SkipEpiPen { get; set; }
				    public bool SkipPhysio { get; set; }

				    public UserAsthmaSurveyPreferences() {
				        SkipEpiPen = SkipPhysio = false;
				    }
				}

        DataModel data_model;

				/// <summary>
				/// Attack details gathered across Q8bSetupNew, Q8cSetupNew and Q8cAnswerSetupNew.
				/// Each starts at 0, becomes 1 on a Yes, and the three are stored together in one
				/// Asthma-Attack entry.
				/// </summary>
				int asthma_attack_hospital     = 0;
    		int asthma_attack_trigger      = 0;
    		int asthma_attack_break_routine = 0;

				/// <summary>
				/// Details of one medical contact, -1 until answered. Q1aSetupNew resets them to -1
				/// before each contact is asked about, so a second contact starts fresh.
				/// </summary>
				int contact_type = -1;
				int contact_person = -1;
				int contact_method = -1;

				public  QuickSurveyPage () {

					// The data model is fetched once here and used for every record and for the
					// survey preferences.
					data_model = CommonApp.CurrentCommonApp.getDataModel();

					// The run begins on a start slide, which is handed Q1SetupNew as the step that
					// opens question 1.
					CommonApp.CurrentCommonApp.AsyncReport(Top(new QuickSurveyStart(this, Q1SetupNew)));
				}

						public void Q1SetupNew() {
					      CommonApp.CurrentCommonApp.AsyncReport(Top(
					        new QuickSurveySlide(Catalog.GetString("Question 1"), "Have you had contact with medical staff recently?", new string[] { "Yes", "No" },
					           this.Q1aSetupNew)));
					  }

						/// <summary>
						/// Answer 1 (No) skips all contact questions and goes to the antibiotics
						/// question. Any other answer, including the 0 passed back from
						/// Q2bSetupNew, clears the previous contact details and asks whether the
						/// contact concerned asthma.
						/// </summary>
						public void Q1aSetupNew(int _answer) {
					      if (_answer == 1) {
					          Q2aSetupNew();
					      } else {

					          contact_type = -1;
					          contact_person = -1;
					          contact_method = -1;
					          CommonApp.CurrentCommonApp.AsyncReport(Top(new QuickSurveySlide(Catalog.GetString("Question 1a"), "Was it about your asthma?", 
					                                                           new string[] { "Yes", "No" }, Q1bSetupNew)));
					      }
					  }

						public void Q1bSetupNew(int _answer) {
								  // 0 means the contact was about asthma, which Q2SetupNew turns
								  // into the Resp-Contact key.
								  contact_type = _answer;

					      CommonApp.CurrentCommonApp.AsyncReport(Top(
					        new QuickSurveySlide(Catalog.GetString("Question 1b"), "Who did you see?", new string[] { "GP", "Asthma nurse", "Hospital doctor", "Hospital nurse", "Paramedic" },
					                                                            Q1cSetupNew)));
					  }
						public void Q1cSetupNew(int _answer) {
						    contact_person = _answer;
					      CommonApp.CurrentCommonApp.AsyncReport(Top(new QuickSurveySlide(Catalog.GetString("Question 1b"), "Where did you see them?", new string[] { "Home", "Surgery", "Phone" }, Q2SetupNew)));
					  }
					  public void Q2SetupNew(int _answer) {
								contact_method = _answer;

					     // Builds a short label from person and method; for example,
					     // contact_person 1 and contact_method 2 give "Nurse/Ph". A value outside
					     // the cases adds nothing, so an unmatched person leaves only the method
					     // part.
					     string str = "";
								switch (contact_person) {
					          case 0: str += "GP/";   break;
					          case 1: str += "Nurse/"; break;
					          case 2: str += "Doc/";  break;
					          case 3: str += "Hosp Nurse/";  break;
					          case 4: str += "Para/"; break;
					      }

								switch (contact_method) {
					          case 0: str += "Home"; break;
					          case 1: str += "Sur";  break;
					          case 2: str += "Ph";   break;
					      }

						      // Only 0 (Yes, about asthma) gives Resp-Contact; 1 gives
						      // Other-Contact.
						      string type_str = (contact_type == 0) ? "Resp-Contact" : "Other-Contact";
						      DateTime now = DateTime.Now;

						      // The entry maps the contact key to a one-element string array
						      // holding the label, for example Resp-Contact to ["Nurse/Ph"].
						      data_model.SetData("app", Guid.NewGuid(), now, now, null, new Dictionary<string, object>() { { type_str, new string[] { str } } }, true);

					      // Asking about other staff lets the user record several contacts, one
					      // entry at a time, before moving on.
					      CommonApp.CurrentCommonApp.AsyncReport(Replace(
					        new QuickSurveySlide(Catalog.GetString("Question 1c"), "Have you seen any other medical staff?", new string[] { "Yes", "No" },
					        Q2bSetupNew), Direction.None));
					  }

					  /// <summary>
					  /// Reached directly from a No to question 1, so no contact entry is written
					  /// on this path.
					  /// </summary>
					  public void Q2aSetupNew() {
						      CommonApp.CurrentCommonApp.AsyncReport(Replace(new QuickSurveySlide(Catalog.GetString("Question 2"), "Have you started a course of antibiotics or increased the dose of an existing course?", new string[] { "Yes", "No" },
						                                                     Q3SetupNew), Direction.None));
					  }

					  public void Q2bSetupNew(int _answer) {
					       // Yes loops back through Q1aSetupNew to record another contact; No
					       // shows the same antibiotics slide that Q2aSetupNew shows.
					       if (_answer == 0) {
					           Q1aSetupNew(0);
					       } else {
					           CommonApp.CurrentCommonApp.AsyncReport(Replace(
					             new QuickSurveySlide(Catalog.GetString("Question 2"), "Have you started a course of antibiotics or increased the dose of an existing course?", new string[] { "Yes", "No" },
					                                                              Q3SetupNew), Direction.None));
					       }
					   }

					public void Q3SetupNew(int _answer) {
					        if (_answer == 0) {

						          DateTime now = DateTime.Now;

						          data_model.SetData("app",Guid.NewGuid(), now, now, null, new Dictionary<string, object>() { { "Antibiotic", new string[] { "Unknown" } } }, true); // We don't know what kind it was

					        }
					        CommonApp.CurrentCommonApp.AsyncReport(Replace(new QuickSurveySlide(Catalog.GetString("Question 3"), "Have you started taking steroids, or increased the dose of your existing steroids?", new string[] { "Yes", "No" },
					          Q4SetupNew), Direction.None));
					  }

					  /// <summary>
					  /// A Yes writes a Steroid entry; the EpiPen step is then either shown or
					  /// skipped by preference.
					  /// </summary>
					  public void Q4SetupNew(int _answer) {
					       if (_answer == 0) {

						          DateTime now = DateTime.Now;

						          data_model.SetData("app",Guid.NewGuid(), now, now, null, new Dictionary<string, object>() { { "Steroid", new string[] { "Unknown" } } }, true); // We don't know what kind it was

					        }

					      // When the EpiPen question is turned off, Q5SetupNew is called with 2,
					      // the "don't ask again" index. That writes no EpiPen entry and stores
					      // SkipEpiPen as true again before moving on.
					      if (GetSurveyPreferences().SkipEpiPen) {
					          Q5SetupNew(2);
					      } else {
						      	CommonApp.CurrentCommonApp.AsyncReport(Replace(
						            new QuickSurveySlide(Catalog.GetString("Question 4"), "Have you used an EpiPen?", new string[] { "Yes", "No", "No, don't ask me again" },
						                                                              Q5SetupNew), Direction.None));
					      }
					  }

					  public void Q5SetupNew(int _answer) {
				        if (_answer == 0) {

						          DateTime now = DateTime.Now;

						          // This entry is written only for answer 0, so used_epipen is
						          // true whenever it is stored.
						          data_model.SetData("app",Guid.NewGuid(), now, now, null, new Dictionary<string, object>() { { "Epipen", new Dictionary<string, bool>() { { "used_epipen", _answer == 0 ? true : false } } } }, true);
				        }

				        // Preferences are read, changed and written back as a whole object, so the
				        // stored SkipPhysio flag is kept.
				        if (_answer == 2) {
					          UserAsthmaSurveyPreferences prefs = GetSurveyPreferences();
					          prefs.SkipEpiPen = true;
					          SetSurveyPreferences(prefs);
				        }

				        // Follows the same skip pattern as the EpiPen step: a stored SkipPhysio
				        // calls Q6SetupNew with 2 instead of showing the slide.
				        if (GetSurveyPreferences().SkipPhysio) {
				            Q6SetupNew(2);
				        } else {
							      	CommonApp.CurrentCommonApp.AsyncReport(Replace(
							            new QuickSurveySlide(Catalog.GetString("Question 5"), "Have you done your physio exercises?", new string[] { "Yes", "No", "No, don't ask me again" },
							                                                              Q6SetupNew), Direction.None));
				        }
					  }
					  public void Q6SetupNew(int _answer) {
				        if (_answer == 0) {

						          DateTime now = DateTime.Now;

						          data_model.SetData("app",Guid.NewGuid(), now, now, null, new Dictionary<string, object>() { { "Asthma-Physio", new Dictionary<string, bool>() { { "done_physio", _answer == 0 ? true : false } } } }, true);
				        }

				        if (_answer == 2) {
					          UserAsthmaSurveyPreferences prefs = GetSurveyPreferences();
					          prefs.SkipPhysio = true;
					          SetSurveyPreferences(prefs);
				        }

					      CommonApp.CurrentCommonApp.AsyncReport(Replace(new QuickSurveySlide(Catalog.GetString("Question 6"), "Are you wheezing?", new string[] { "Yes", "No" },
					        Q7SetupNew), Direction.None));
					  }

					  public void Q7SetupNew(int _answer) {
				        if (_answer == 0) {

						          DateTime now = DateTime.Now;

						          // Wheeze is stored as the integer 1 under Asthma-Wheeze, and
						          // nothing is written for No.
						          data_model.SetData("app",Guid.NewGuid(), now, now, null, new Dictionary<string, object>() { { "Asthma-Wheeze", 1 } }, true);
				        }

					      CommonApp.CurrentCommonApp.AsyncReport(Replace(new QuickSurveySlide(Catalog.GetString("Question 7"), "Do you have a cough?", new string[] { "Yes", "No" },
					        Q7aSetupNew), Direction.None));
					  }

						public void Q7aSetupNew(int _answer) {
					    	  // No cough skips the cough-type question; the -1 passed to
					    	  // Q8SetupNew is not read there.
					    	  if (_answer == 1) {
					         		Q8SetupNew(-1);
					      } else {
					          CommonApp.CurrentCommonApp.AsyncReport(Replace(
					             new QuickSurveySlide(Catalog.GetString("Question 7a"), "What kind of cough do you have?", new string[] { "Wet", "Dry" },
					                                                        Q7aAnswerSetup), Direction.None));
					        }
					  }

						public void Q7aAnswerSetup(int _answer) {

				            DateTime now = DateTime.Now;

				            // Both flags are written and exactly one is true: answer 0 (Wet) gives
				            // wet true and dry false, and answer 1 (Dry) gives the reverse.
				            data_model.SetData("app",Guid.NewGuid(), now, now, null, new Dictionary<string, object>() { { "Asthma-Cough", new Dictionary<string, bool>() { { "asthma-cough-dry", _answer == 1 ? true : false }, { "asthma-cough-wet", _answer == 0 ? true : false } } } }, true);
					  			Q8SetupNew(-1);
					  }
						public void Q8SetupNew(int _answer) {
					      CommonApp.CurrentCommonApp.AsyncReport(Replace(new QuickSurveySlide(Catalog.GetString("Question 8"), "Have you had an asthma attack?", new string[] { "Yes", "No" },
					        Q8aSetupNew), Direction.None));
					  }

						public void Q8aSetupNew(int _answer) {
					        // No attack skips all attack details and goes to question 9, so no
					        // Asthma-Attack entry is written.
					        if (_answer == 1) {
					            Q9SetupNew(-1);
					        } else {
					            CommonApp.CurrentCommonApp.AsyncReport(Replace(
					              new QuickSurveySlide(Catalog.GetString("Question 8a"), "Did you have to go to hospital because of this attack?", new string[] { "Yes", "No" },
					                                                               Q8bSetupNew), Direction.None));
					      }
					  }

						public void Q8bSetupNew(int _answer) {
					        // Each attack answer only raises its flag; a No leaves the field at
					        // its initial 0.
					        if (_answer == 0) asthma_attack_hospital = 1;
					        CommonApp.CurrentCommonApp.AsyncReport(Replace(new QuickSurveySlide(Catalog.GetString("Question 8b"), "Was this attack caused by one of your usual triggers?", 
					                                                              new string[] { "Yes", "No" }, Q8cSetupNew), Direction.None));

					  }
						public void Q8cSetupNew(int _answer) {
					      if (_answer == 0) asthma_attack_trigger = 1;
					      CommonApp.CurrentCommonApp.AsyncReport(Replace(
					        new QuickSurveySlide(Catalog.GetString("Question 8c"), "Have you been unable to go about your normal routine because of this attack?",
					                                                          new string[] { "Yes", "No" }, Q8cAnswerSetupNew), Direction.None));

					  }

						public void Q8cAnswerSetupNew(int _answer) {
					        if (_answer == 0) asthma_attack_break_routine = 1;

						        DateTime now = DateTime.Now;

						        // All three attack answers go into one entry; for example,
						        // hospital Yes, trigger No and routine Yes give hospitalised 1,
						        // trigger 0, break-routine 1.
						        data_model.SetData("app", Guid.NewGuid(), now, now, null, new Dictionary<string, object>() {
						          { "Asthma-Attack", new Dictionary<string, int>() {
						              { "hospitalised", asthma_attack_hospital },
						              { "trigger", asthma_attack_trigger },
						              { "break-routine", asthma_attack_break_routine }
						            }
						          }
						        }, true);

					        Q9SetupNew(-1);
					  }

						public void Q9SetupNew(int _answer) {
					      CommonApp.CurrentCommonApp.AsyncReport(Replace(new QuickSurveySlide(Catalog.GetString("Question 9"), "Are you missing school or work today because of your asthma?", new string[] { "Yes", "No" },
					                                                       CompleteSetupNew), Direction.None));
					  }

						public void CompleteSetupNew(int _answer) {
				        // Missed school or work is recorded only on Yes; the result slide follows
				        // either way.
				        if (_answer == 0) {

						        DateTime now = DateTime.Now;

						        data_model.SetData("app", Guid.NewGuid(), now, now, null, new Dictionary<string, object>() {
						          { "Missed-School-Work", new Dictionary<string, bool>() {
						              { "missed_school_work", _answer == 0 ? true : false }
						            }
						          }
						        }, true);
				        }
					      CommonApp.CurrentCommonApp.AsyncReport(Replace(new QuickSurveyResult(), Direction.None));
					  }

					  public override Action HelpAction
					    {
					        get
					        {
					            // Help opens a web page for the daily survey, titled with the
					            // page's Title plus " Help" and passed through Catalog.GetString.
					            return () => CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/daily_survey", Catalog.GetString(Title + " Help")), Direction.None);
					        }
					    }

					public UserAsthmaSurveyPreferences GetSurveyPreferences() {
				    // A missing parameter yields a fresh object with both skips false, so callers
				    // never get null.
				    UserAsthmaSurveyPreferences prefs = data_model.GetObjectParameter<UserAsthmaSurveyPreferences>("user-asthma-survey-prefs");
				    if (prefs == null) { prefs = new UserAsthmaSurveyPreferences(); }
				    return prefs;
					}

					public void SetSurveyPreferences(UserAsthmaSurveyPreferences prefs) {
				    data_model.SetObjectParameter<UserAsthmaSurveyPreferences>("user-asthma-survey-prefs", prefs);
					}
		  }

}
