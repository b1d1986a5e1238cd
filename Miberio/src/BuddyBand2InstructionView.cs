/*
 * Pairing walkthrough for a BuddyBand2, supplied as four slides from CreateViews; done_action goes
 * unchanged to the InstructionView base.
 */
using System;
using System.Collections.Generic;
using Vernacular;
using Xamarin.Forms;

namespace Miberio
{
	public class BuddyBand2InstructionView : InstructionView
	{
		public BuddyBand2InstructionView (Action done_action) : base (done_action)
		{
		}

		public override List<View> CreateViews ()
		{
			// Each pair of numbers names neighbouring list positions (index 1 holds 2 and 0), with
			// -1 where none exists; the opening question pairs -1 with Yes and 1 with No.
			return new List<View> {
				new InstructionSlide (-1, 1, this, "Tap the silver button on the BuddyBand2 to wake it up", "Does the screen show a two-digit number?", "bb2_extra_setup8", "Yes", "No"),
				new InstructionSlide (2, 0, this, "Put your BuddyBand2 into pairing mode", "Tap the silver button on the BuddyBand2 until you reach the sleep screen", "bb2_extra_setup2", "Next", "Back"),
				new InstructionSlide (3, 1, this, "On the sleep screen, press and hold the silver button on the BuddyBand2", 
					"Keep holding when you see the bed screen and don't let go until you see the cogs screen.", "bb2_extra_setup3", "Next", "Back"),
				new InstructionSlide (-1, 2, this, "Double-tap the silver button on the BuddyBand2", "Before the progress bar empties, tap the silver button on the BuddyBand2 twice quickly to put your BuddyBand2 in to pairing mode.", "bb2_extra_setup5", "Next", "Back")
			};
		}

		/// <summary>
		/// Only this title goes through Catalog; slide texts stay plain literals.
		/// </summary>
		public string Title {
			get {
				return Catalog.GetString ("BuddyBand2 Pairing Instructions");
			}
		}
	}
}
