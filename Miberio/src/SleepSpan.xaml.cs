/*
 * Shows one night's sleep figures and lets the user tap a figure to edit it. The constructor fills
 * six labels from display-ready strings. Four of the containers open an editor for this row's
 * date, which is pushed onto the current app from right to left.
 */
using Vernacular.Xaml;
using Xamarin.Forms;

namespace Miberio
{
	public partial class SleepSpan : StackLayout
	{
		public SleepSpan(System.DateTime _date, string start, string end, string deep, string disturbed, string awake, string quality)
		{
			// Assigned before InitializeComponent so the XAML's resource lookups can use the theme
			// dictionary.
			this.Resources = Theme.GetResourceDictionary ();

            InitializeComponent();

            // Text is shown as given, with no parsing or formatting here.
            _start_time.Text = start;
            _end_time.Text = end;
            _deep_sleep_time.Text = deep;
            _disturbed_sleep_time.Text = disturbed;
            _awake_time.Text = awake;
            _quality.Text = quality;

			// Each handler captures _date. The deep-sleep container uses the "Sleep-End-Good" key.
			_quality_container.OnClickEvent += (sender, e) => {
                var e1 = EditorFactory.CreateEditorFor("Sleep-End-Quality", _date);
				CommonApp.CurrentCommonApp.Push (e1, Direction.RightToLeft);
			};

            _deep_container.OnClickEvent += (sender, e) => {
	            var e1 = EditorFactory.CreateEditorFor("Sleep-End-Good", _date);
	            CommonApp.CurrentCommonApp.Push(e1, Direction.RightToLeft);
            };

            _disturbed_container.OnClickEvent += (sender, e) => {
	            var e1 = EditorFactory.CreateEditorFor("Sleep-End-Disturbed", _date);
	            CommonApp.CurrentCommonApp.Push(e1, Direction.RightToLeft);
            };

            _awake_container.OnClickEvent += (sender, e) => {
	            var e1 = EditorFactory.CreateEditorFor("Sleep-End-Awake", _date);
	            CommonApp.CurrentCommonApp.Push(e1, Direction.RightToLeft);
            };
        }
    }
}
