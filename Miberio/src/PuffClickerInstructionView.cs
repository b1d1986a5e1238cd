/*
 * Four-slide PUFFClicker pairing walkthrough returned from CreateViews, with done_action handed
 * unchanged to the InstructionView base.
 */
using System;
using System.Collections.Generic;
using Vernacular;
using Xamarin.Forms;

namespace Miberio
{
	public class PuffClickerInstructionView : InstructionView
	{
		public PuffClickerInstructionView (Action done_action) : base (done_action)
		{
		}

		public override List<View> CreateViews ()
		{
			// Same slide layout as the BuddyBand2 walkthrough: index 1 holds 2 and 0, -1 marks no
			// neighbour, and the opening question pairs -1 with Yes; two slides reuse the
			// bb2_extra_setup images.
			return new List<View> {
				new InstructionSlide (-1, 1, this, "Tap the silver button on the PUFFClicker to wake it up", "Does the screen show a two-digit number?", "bb2_extra_setup8", "Yes", "No"),
				new InstructionSlide (2, 0, this, "Put your PUFFClicker into pairing mode", "Tap the silver button on the PUFFClicker until you reach the battery screen.", "puffclicker_setup_1", "Next", "Back"),
				new InstructionSlide (3, 1, this, "On the battery screen, press and hold the silver button on the PUFFClicker", "Keep holding for around 5 seconds, until you see the cogs screen.", "puffclicker_setup_2", "Next", "Back"),
				new InstructionSlide (-1, 2, this, "Double-tap the silver button on the PUFFClicker", "Before the progress bar empties, tap the silver button on the PUFFClicker twice quickly to put it in to pairing mode.", "bb2_extra_setup5", "Next", "Back")
			};
		}

		/// <summary>
		/// Only this title is localized through Catalog.
		/// </summary>
		public string Title {
			get {
				return Catalog.GetString ("PUFFClicker Pairing Instructions");
			}
		}
	}
}
