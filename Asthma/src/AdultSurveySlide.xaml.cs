/*
 * Shows one survey question with five tappable answers and reports the chosen answer as a score
 * through a callback. The constructor fills in the texts and wires each answer stack to a shared
 * click handler pattern. Only the first tap counts: it dims the other answers, waits, then calls
 * the callback on the main thread.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;

using Vernacular;

using Miberio;

namespace Asthma
{
    public partial class AdultSurveySlide : RelativeLayout
    {
        /// <summary>
        /// _next_action receives the score for the tapped answer, counted down from 4 for the first
        /// answer to 0 for the fifth.
        /// </summary>
        public AdultSurveySlide(

                        U12SurveyPage _main_page, 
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
            // The resource dictionary is assigned before InitializeComponent so the XAML can
            // resolve theme resources while it loads.
            this.Resources = Theme.GetResourceDictionary();

            InitializeComponent();

            // All five handlers capture this one local, so _next_action fires at most once per
            // slide even if the user taps several answers.
            bool _question_answered = false;

            #region populate the text

            this._question.Text = _q;

            this._question_num.Text = _qnum;
            
            this._question.Text = _q;

            this._answer1.Text = _a1;
            this._answer2.Text = _a2;
            this._answer3.Text = _a3;
            this._answer4.Text = _a4;
            this._answer5.Text = _a5;

            #endregion

            #region enable clicking on the answers
            // Each answer n reports 5 - n; for example, answer 2 sends 3 and answer 5 sends 0.
            this._answer1stack.OnClickEvent += (sender, e) =>
            {
                if (!_question_answered)
                {
                    this.FlaggAllAnswersButOne(1);

                    // The continuation runs off the UI thread, so the callback is marshalled back
                    // to the main thread after the TOTALDELAY wait.
                    Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => Device.BeginInvokeOnMainThread(() => { _next_action(4); }));

                    _question_answered = true;
                }
            };

            this._answer2stack.OnClickEvent += (sender, e) =>
            {
                if (!_question_answered)
                {
                    this.FlaggAllAnswersButOne(2);

                    Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => Device.BeginInvokeOnMainThread(() => { _next_action(3); }));

                    _question_answered = true;
                }
            };

            this._answer3stack.OnClickEvent += (sender, e) =>
            {
                if (!_question_answered)
                {
                    this.FlaggAllAnswersButOne(3);

                    Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => Device.BeginInvokeOnMainThread(() => { _next_action(2); }));

                    _question_answered = true;
                }
            };

            this._answer4stack.OnClickEvent += (sender, e) =>
            {
                if (!_question_answered)
                {
                    this.FlaggAllAnswersButOne(4);

                    Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => Device.BeginInvokeOnMainThread(() =>
                    {
                        _next_action(1);
                    }));

                    _question_answered = true;
                }
            };

            this._answer5stack.OnClickEvent += (sender, e) =>
            {
                if (!_question_answered)
                {
                    this.FlaggAllAnswersButOne(5);

                    Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => Device.BeginInvokeOnMainThread(() => { _next_action(0); }));

                    _question_answered = true;
                }
            };
            #endregion

        }

        public string Title
        {
            // Looked up through Catalog on every read, so it follows the current translation.
            get { return Catalog.GetString("Weekly Asthma Survey"); }
        }
        
        /// <summary>
        /// Fades every answer stack except number _n to 25% opacity over 150 ms without awaiting
        /// it. A value outside 1–5 would dim all five.
        /// </summary>
        private void FlaggAllAnswersButOne(int _n)
        {
            if (_n != 1) this._answer1stack.FadeTo(.25, 150);
            if (_n != 2) this._answer2stack.FadeTo(.25, 150);
            if (_n != 3) this._answer3stack.FadeTo(.25, 150);
            if (_n != 4) this._answer4stack.FadeTo(.25, 150);
            if (_n != 5) this._answer5stack.FadeTo(.25, 150);
        }
    }
}
