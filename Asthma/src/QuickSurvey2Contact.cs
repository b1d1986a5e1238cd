using System;
using Xamarin.Forms;
using Miberio;

namespace Asthma
{
	/// <summary>
	/// The follow-up of the daily survey when "contact with medical staff" was ticked: asks whether
	/// the contact was about asthma (respiratory, type 0) or something else (type 1) and what it was,
	/// records it through the page's AddMedicalContact, then finishes the survey.
	/// </summary>
	public class QuickSurvey2Contact : StackLayout
	{
		QuickSurvey2Page _main;

		public QuickSurvey2Contact (QuickSurvey2Page main_)
		{
			_main = main_;
			Resources = Theme.GetResourceDictionary ();
			Padding = new Thickness (20);
			Spacing = 15;

			var kind = new Picker { Title = "What was the contact about?" };
			kind.Items.Add (_main.my_child_mode ? "My child's asthma" : "My asthma");
			kind.Items.Add ("Something else");
			var details = new Entry { Placeholder = "Who did you see, and why?" };
			var next = new Button { Text = "Next", IsEnabled = false };

			kind.SelectedIndexChanged += (sender, e) => next.IsEnabled = kind.SelectedIndex != -1;
			next.Clicked += (sender, e) => {
				_main.AddMedicalContact (DateTime.Now, kind.SelectedIndex, details.Text ?? "");
				_main.CompleteMainSurvey ();
			};

			Children.Add (new Label { Text = "Contact with medical staff", FontSize = 20, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center });
			Children.Add (kind);
			Children.Add (details);
			Children.Add (next);
		}
	}
}
