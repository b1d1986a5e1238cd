/*
 * Seven-slide introduction to Custom Trackers returned from CreateViews, with done_action passed
 * unchanged to the InstructionView base.
 */
using System;
using System.Collections.Generic;
using Vernacular;
using Xamarin.Forms;

namespace Miberio
{
	public class CustomTrackersInstructionView : InstructionView
	{

		public CustomTrackersInstructionView (Action done_action) : base (done_action)
		{
		}

		public override List<View> CreateViews ()
		{
			// Slides chain in order: slide n holds n+1 and n-1, so index 3 holds 4 and 2; -1 marks
			// the missing neighbour at each end, so the first slide's Skip button and the last
			// slide's Next button both carry -1.
			return new List<View> {
				new InstructionSlide (1, -1, this, "Learn About Custom Trackers", "View this instructional slideshow for details on the Custom Trackers, or Skip to be taken to Your Custom Trackers", "", "Next", "Skip"),
				new InstructionSlide (2, 0, this, "Custom Trackers", "Custom Trackers are created to represent health trackers which are personal to you (e.g. consumption of chocolate)\n\nThese parameters can be viewed in graph form via the app\n\nAny Custom Trackers created can be used in conjunction with your BuddyBand2", "", "Next", "Back"),
				new InstructionSlide (3, 1, this, "New Feature", "Widgets are now automatically added to your dashboard", "custom_trackers_widget", "Next", "Back"),
				new InstructionSlide (4, 2, this, "Custom Tracker Create", "Choose tracker details to suit your needs", "custom_trackers_create", "Next", "Back"),
				new InstructionSlide (5, 3, this, "Use a Custom Tracker", "Record via the Manual Data Entry page", "custom_trackers_manual_data", "Next", "Back"),
				new InstructionSlide (6, 4, this, "Use with BuddyBand2", "Assign to a BuddyBand2 and track when double tapped", "custom_trackers_bb2_settings", "Next", "Back"),
				new InstructionSlide (-1, 5, this, "Graphing", "Observe your data as a chart", "custom_trackers_chart", "Next", "Back")
			};
		}

		/// <summary>
		/// Only this title passes through Catalog; the slide texts, including the line breaks in
		/// the second slide, are plain literals.
		/// </summary>
		public string Title {
			get {
				return Catalog.GetString ("Custom Trackers Instructions");
			}
		}
	}
}
