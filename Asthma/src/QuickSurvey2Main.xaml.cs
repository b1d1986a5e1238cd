/*
 * Builds the main step of a quick symptom survey as a stack layout. Its wording switches between
 * first-person and child phrasing based on the owning page's child mode. Tapping a row toggles its
 * check mark, whose visibility is the selected state; three rows also copy that state into fields
 * on the page straight away. When Next is pressed, each checked item is reported to the page with
 * one shared timestamp, and the page is then told the main survey is complete.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

using Miberio;
using Vernacular;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Asthma
{
	public partial class QuickSurvey2Main : StackLayout
	{
                /// <summary>
                /// The owning page. Every phrasing choice, recorded answer and completion call goes
                /// through it.
                /// </summary>
                private QuickSurvey2Page _main;

		public QuickSurvey2Main(QuickSurvey2Page main_)
                {
                        _main = main_;

                        // Resources are set before InitializeComponent so that resource lookups
                        // made while the XAML loads can find the theme dictionary.
                        Resources = Theme.GetResourceDictionary();

                        // InitializeComponent creates the named controls used below, so label text
                        // and handlers must be set after it.
                        InitializeComponent();

			// Formatting with "{0}" only inserts the chosen sentence. Child mode selects the "my
			// child" wording for every label.
			_lbl_title.Text = Catalog.Format("{0}",
                                _main.my_child_mode ? "Select all that apply to your child today and in the last 24 hours" : "Select all that apply to you today and in the last 24 hours");

			_lbl_contact.Text = Catalog.Format("{0}",
				_main.my_child_mode ? "I have had contact with medical staff about my child" : "I have had contact with medical staff");
			_lbl_antibiotics.Text = Catalog.Format("{0}",
				_main.my_child_mode ? "My child has started antibiotics" : "I have started antibiotics");
			_lbl_steroids.Text = Catalog.Format("{0}",
				_main.my_child_mode ? "My child has started steroids" : "I have started steroids");
                        _lbl_wheeze.Text = Catalog.Format("{0}",
				_main.my_child_mode ? "My child is wheezing" : "I am wheezing");
			_lbl_cough.Text = Catalog.Format("{0}",
				_main.my_child_mode ? "My child has a cough" : "I have a cough");
			_lbl_attack.Text = Catalog.Format("{0}",
				_main.my_child_mode ? "My child has had an asthma attack" : "I have had an asthma attack");
			_lbl_school.Text = Catalog.Format("{0}",
				_main.my_child_mode ? "My child is missing school" : "I am missing school or work");
		
                        // A first tap shows the check mark (selected) and a second hides it. For
                        // contact, cough and attack, the same boolean is also written to the page
                        // at once. The other rows are read only when Next is pressed.
                        _container_contact.OnClickEvent += (object sender, EventArgs args) =>
                        {
                                _main.contact = _check_contact.IsVisible = !_check_contact.IsVisible;
                        };

                        _container_antibiotics.OnClickEvent += (object sender, EventArgs args) =>
                        {
                                _check_antibiotics.IsVisible = !_check_antibiotics.IsVisible;
                        };

                        _container_steroids.OnClickEvent += (object sender, EventArgs args) =>
                        {
                                _check_steroids.IsVisible = !_check_steroids.IsVisible;
                        };

                        _container_wheeze.OnClickEvent += (object sender, EventArgs args) =>
                        {
                                _check_wheeze.IsVisible = !_check_wheeze.IsVisible;
                        };

                        _container_cough.OnClickEvent += (object sender, EventArgs args) =>
                        {
                                _main.cough = _check_cough.IsVisible = !_check_cough.IsVisible;
                        };

                        _container_attack.OnClickEvent += (object sender, EventArgs args) =>
                        {
                                _main.asthma_attack = _check_attack.IsVisible = !_check_attack.IsVisible;
                        };

                        _container_school.OnClickEvent += (object sender, EventArgs args) =>
                        {
                                _check_school.IsVisible = !_check_school.IsVisible;
                        };
                
                        // The time is taken once here, so every answer from a single submission
                        // carries the same timestamp.
                        _next.Clicked += (object sender, EventArgs e) =>
                        {
                                DateTime t = DateTime.Now;

                                // Contact is not reported in this handler. Its state reaches the
                                // page only through the field set when its row is tapped.
                                if(_check_antibiotics.IsVisible)
                                {
                                        _main.StartedAntibiotics(t);
                                }

                                if(_check_steroids.IsVisible)
                                {
                                        _main.StartedSteroids(t);
                                }

                                if(_check_attack.IsVisible)
                                {
                                        _main.HasAsthmaAttack(t);
                                }

                                if(_check_wheeze.IsVisible)
                                {
                                        _main.HasWheeze(t);
                                }

                                if(_check_cough.IsVisible)
                                {
                                        _main.HasCough(t);
                                }

                                if(_check_school.IsVisible)
                                {
                                        // This is the only report that passes an extra argument,
                                        // true, along with the timestamp.
                                        _main.MissedSchool(t, true);
                                }

                                // Completion is signalled after all reports, including when no row
                                // is checked.
                                _main.CompleteMainSurvey();
                        };
                }

		/// <summary>
		/// Forwards a medical contact record to the owning page with its arguments unchanged.
		/// </summary>
		public void AddMedicalContact(DateTime t,
                        int contact_type,
                        string contact_string)
		{
                        _main.AddMedicalContact(t, contact_type, contact_string);
		}

		public string Title
		{
			// The title is a fixed localized string that does not depend on child mode.
			get { return Catalog.GetString("Complete Asthma Diary"); }
		}
	}
}
