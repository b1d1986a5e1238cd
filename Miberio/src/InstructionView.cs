/*
 * Shows a sequence of instruction slides, supplied by a subclass, inside a SlidingView, with
 * buttons that move between slides by index or end the sequence. InstructionView calls CreateViews
 * from its own constructor and shows the first slide. GoButton and BackButton wrap GoToView: a
 * negative index instead calls Finish, which runs the done action given to the constructor.
 * InstructionSlide builds one slide as a themed card holding a title and body text, an optional
 * image, and a bottom row with the back and forward buttons.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using System;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	public abstract class InstructionView : StackLayout
	{

		private List<View> _views;
		private Action _done_action;
		SlidingView _sv;

		public string detail_text;

		public string button_1_text;

		public string button_2_text;

		public abstract List<View> CreateViews ();

		public InstructionView (Action done_action)
		{
			_done_action = done_action;
			// CreateViews runs before any subclass constructor body, so it cannot rely on fields
			// set there, and it must return at least one view because index 0 is read next.
			_views = CreateViews ();
			_sv = new SlidingView ();
			_sv.VerticalOptions = LayoutOptions.FillAndExpand;
			_sv.HorizontalOptions = LayoutOptions.FillAndExpand;
			// Constructors cannot await, so the task from Top is handed to AsyncReport instead.
			CommonApp.CurrentCommonApp.AsyncReport (_sv.Top (_views [0]));
			this.Children.Add (_sv);
		}

		public void GoToView (int index, Direction _direction)
		{
			// Out-of-range indices are ignored; with three slides, index 3 or -1 does nothing
			// here.
			if (index >= 0 && index < _views.Count) {
				CommonApp.CurrentCommonApp.AsyncReport (_sv.Replace (_views [index], _direction));
			}
		}

		public void Finish ()
		{
			_done_action ();
		}
	}

	public class GoButton : BlueButton
	{

		public GoButton (int next_index, InstructionView i_view)
		{
			this.Clicked += (object sender, EventArgs e) => {
				// A negative index marks the last step: pressing the button ends the sequence
				// instead of navigating.
				if (next_index < 0) {
					i_view.Finish ();
					return;
				}
				i_view.GoToView (next_index, Direction.RightToLeft);
			};
		}
	}

	public class BackButton : PinkButton
	{

		public BackButton (int next_index, InstructionView i_view) 
		{
			this.Clicked += (object sender, EventArgs e) => {
				if (next_index < 0) {
					i_view.Finish ();
					return;
				}
				// Going back slides left-to-right, the opposite of GoButton's direction.
				i_view.GoToView (next_index, Direction.LeftToRight);
			};
		}
	}

	public class InstructionSlide : StackLayout
	{
		/// <summary>
		/// This overload passes a null image, so the slide has no picture.
		/// </summary>
		public InstructionSlide (int success_index, int fail_index, InstructionView i_view, string title, string body, string forward, string back)
			: this (success_index, fail_index, i_view, title, body, null, forward, back)
		{
		}

		public InstructionSlide (int success_index, int fail_index, InstructionView i_view, string instruction1_text, string instruction2_text, string image, string button1_text, string button2_text)
		{
			this.Padding = new Thickness (10);
			this.BackgroundColor = Theme.GetTheme ().PageBGColor;
			var scroller = new ScrollView ();
			var main_body = new StackLayout ();
			var frame = new Frame {
				BackgroundColor = Theme.GetTheme ().DashboardWidgetBGColor,
				BorderColor = Theme.GetTheme ().DashboardWidgetOutlineColor,
				HasShadow = false,
				Padding = 10,
				CornerRadius = 6,
				Margin = new Thickness (0, 0,	0, 15)				
			};
			var internal_body = new StackLayout{ Padding = 10 };
			var instruction_1 = new Label {
				Text = instruction1_text,
				FontSize = 20,
				TextColor = Theme.GetTheme ().PageTextColor,
				FontAttributes = FontAttributes.Bold,
				HorizontalTextAlignment = TextAlignment.Center
			};
			var instruction_2 = new Label {
				Text = instruction2_text,
				FontSize = 18,
				TextColor = Theme.GetTheme ().PageTextColor
			};
			internal_body.Children.Add (instruction_1);
			internal_body.Children.Add (instruction_2);
			frame.Content = internal_body;

			var image_view = new Image {
				Source = image,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Margin = new Thickness(0,15,0,0)
			};

			// EndAndExpand pushes the button row below the scrolling content, to the bottom of the
			// slide.
			StackLayout	lower_body = new StackLayout{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.EndAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			var button_1 = new GoButton (success_index, i_view) {
				Text = button1_text,
				FontSize = 16,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			var button_2 = new BackButton (fail_index, i_view) {
				Text = button2_text,
				FontSize = 16,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			main_body.Children.Add (frame);
			main_body.Children.Add (image_view);
			scroller.Content = main_body;
			this.Children.Add (scroller);
			// Adding the back button first places it on the left and the forward button on the
			// right.
			lower_body.Children.Add (button_2);
			lower_body.Children.Add (button_1);
			this.Children.Add (lower_body);

		}

	}
}
