/*
 * Builds a fixed, hard-coded yes/no survey of five categories and twenty questions, and lays it
 * out in code rather than XAML. Each question becomes a horizontal row with a running number, its
 * text and a tappable image. Tapping the image flips the answer held on that question's object and
 * swaps the image to match. The finished vertical stack is then added to the container that the
 * XAML defines. The Title property supplies the survey's heading, passed through the translation
 * catalog.
 */
using Xamarin.Forms;
using System;
using Miberio;
using Vernacular;

namespace Asthma
{	
	public partial class QuickSurvey : ScrollView
	{
		public QuickSurvey ()
		{
            // The theme dictionary is assigned before InitializeComponent, so it is already in
            // place while the XAML is loaded.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            // Category and question order here sets both the display order and the numbering shown
            // on screen.
            QuestionCategory[] questionCategories = new QuestionCategory[] 
            {
                new QuestionCategory() 
                { 
                    category_title="Medical Contact", 
                    questions=new Question[]
                    {
                        new Question()  {question_text="I have had contact with medical staff about my asthma"},
                        new Question()  {question_text="I have had contact with medical staff about something else"},
                    },
                },
                new QuestionCategory()
                {
                    category_title="Medication and Physio",
                    questions=new Question[]
                    {
                        new Question()  {question_text="I have started a course of antibiotics or increased the dose of an existing course"},
                        new Question()  {question_text="I have started taking steroids, or increased the dose of my existing steroids"},
                        new Question()  {question_text="I have used an EpiPen"},
                        new Question()  {question_text="I have done my physio exercises"},
                    }
                },
                new QuestionCategory()
                {
                    category_title="Today",
                    questions=new Question[]
                    {
                        new Question()  {question_text="I am at school"},
                        new Question()  {question_text="I am not at school because I am unwell due to my asthma"},
                        new Question()  {question_text="I am not at school because I am unwell due to something else"},
                        new Question()  {question_text="I am at home"},
                        new Question()  {question_text="I am on holiday or visiting somewhere for the day"},
                    }
                },
                new QuestionCategory()
                {
                    category_title="Symptoms",
                    questions=new Question[]
                    {
                        new Question()  {question_text="I have had an asthma attack"},
                        new Question()  {question_text="I have a wet cough"},
                        new Question()  {question_text="I have a dry cough"},
                        new Question()  {question_text="I am wheezing"},
                    }
                },
                new QuestionCategory()
                {
                    category_title="About your asthma attack",
                    questions=new Question[]
                    {
                        new Question()  {question_text="I had to go to hospital because of this attack"},
                        new Question()  {question_text="This attack was caused by one of my usual triggers"},
                        new Question()  {question_text="This attack was caused by something different"},
                        new Question()  {question_text="I don't know what caused this attack"},
                        new Question()  {question_text="I've been unable to go about my normal routine because of this attack"},
                    }
                }
            };

            StackLayout stkLayout = new StackLayout() { Orientation = StackOrientation.Vertical };
            // Numbering runs on across categories rather than restarting. Medical Contact gets
            // 1–2, Medication and Physio 3–6, Today 7–11, Symptoms 12–15, and the attack section
            // 16–20.
            int question_index = 1;
            foreach (QuestionCategory q_c in questionCategories)
            {
                // Category heading, bold and larger than the question text, with a margin of 10 on
                // every side.
                Label lblCategoryLabel = new Label() { Text = q_c.category_title, FontSize = 18, FontAttributes = FontAttributes.Bold, TextColor = Theme.GetTheme().PageTextColor };
                lblCategoryLabel.Margin = 10;
                stkLayout.Children.Add(lblCategoryLabel);

                foreach (Question q in q_c.questions)
                {
                    // The fixed width of 40 keeps the question texts aligned whether the number
                    // has one digit or two.
                    Label lblIndex = new Label()
                    {
                        Text = (question_index++).ToString() + ".",
                        TextColor = Theme.GetTheme().PageTextColor,
                        FontSize = 16,
                        FontAttributes = FontAttributes.Bold,
                        WidthRequest = 40,
                        VerticalOptions = LayoutOptions.Center,
                    };
                    Label lblQuestion = new Label()
                    {
                        Text = q.question_text,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Theme.GetTheme().PageTextColor,
                        FontSize = 16
                    };
                    // Starts on the "accept_n" image, which matches answer's default of false, so
                    // every question begins unanswered.
                    Activ8ClickableImage imgBtnAnswer = new Activ8ClickableImage
                    {
                        HeightRequest = 40,
                        Source = "accept_n",
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                    };
                    // A divider is built for every question, but it is only added to the stack
                    // when the question is not the last in its category.
                    BoxView div = new BoxView()
                    {
                        Color = Theme.GetTheme().DividingBarColor,
                        WidthRequest = 340,
                        HeightRequest = 1,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                    };
                    Question _q = q;//create a local reference to the question
                    // The handler closes over _q, so each image toggles only its own Question.
                    // Question is a class, so the change lands on the object held in the
                    // category's array.
                    imgBtnAnswer.OnClickEvent += (sender, e) =>
                    {
                        // Flip first, then pick the image from the new value. The first tap sets
                        // true and shows "accept_y", and a second tap returns to false and
                        // "accept_n".
                        _q.answer = !_q.answer;
                        if (_q.answer)
                        {
                            ((Activ8ClickableImage)sender).Source = "accept_y";
                        }
                        else
                        {
                            ((Activ8ClickableImage)sender).Source = "accept_n";
                        }
                    };

                    // EndAndExpand on the image pushes it to the right edge of the row, after the
                    // number and text.
                    StackLayout questionLine=new StackLayout()
                    {
                        Orientation=StackOrientation.Horizontal,
                        Children=
                        {
                            lblIndex,
                            lblQuestion,
                            imgBtnAnswer
                        }
                    };
                    stkLayout.Children.Add(questionLine);

                    // Question does not override equality, so IndexOf finds this exact object's
                    // position. For Medical Contact (two questions), only the row at index 0 gets
                    // a divider, so no bar follows the last row before the next heading.
                    if (Array.IndexOf(q_c.questions, q) < q_c.questions.Length - 1)
                    {
                        stkLayout.Children.Add(div);
                    }



                }
            }
            // _survey_container comes from the XAML, so this relies on InitializeComponent having
            // run above.
            _survey_container.Children.Add(stkLayout);
		}

        public String Title
        {
            // The English text is the catalog key, and it is looked up again on every read.
            get { return Catalog.GetString("Quick Asthma Survey"); }
        }

        /// <summary>
        /// Holds one question's text and the answer the user has toggled. answer starts false.
        /// </summary>
        private class Question
        {
            public string question_text;
            public bool answer;
        }

        /// <summary>
        /// Groups the questions shown under one heading. The array order is the row order.
        /// </summary>
        private class QuestionCategory
        {
            public string category_title;
            public Question[] questions;
        }
	}
}
