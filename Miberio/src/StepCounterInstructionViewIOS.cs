/*
 * Supplies the iOS version of the phone step counting walkthrough: four slides with no
 * notification slide, and the same catalog title as the Android view.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Xamarin.Forms;
using Xamarin.Essentials;

namespace Miberio
{
    /// <summary>
    /// Each CreateViews call builds new slide objects bound to this view.
    /// </summary>
    public class StepCounterInstructionViewIOS : InstructionView
    {
        public StepCounterInstructionViewIOS(Action done_action) : base(done_action)
        {
        }

        public override List<View> CreateViews()
        {
            // Indices run 0 to 3, so the final slide points back to 2 and the one before it, about
            // step updates, carries 3 and 1; inserting a slide means renumbering these pairs.
            return new List<View>
            {
                new InstructionSlide(1, -1, this,
                    title: "Learn About Phone Step Counting",
                    body: "View this instructional slideshow for details on phone step counting, or Skip to be taken to the step counter enable page",
                    forward: "Next",
                    back: "Skip"),
                new InstructionSlide(2, 0, this,
                    title: "Phone Accelerometer",
                    body: "Use your phone's accelerometer to track your steps as you carry it round in your pocket.\n\nWhen enabling this fetaure for the first time you may have to allow the app permission.",
                    forward: "Next",
                    back: "Back"),
                new InstructionSlide(3, 1, this,
                    title: "Steps automatically update",
                    body: "When you next launch the app your steps will be updated in the step widget. You may have to give it a few minutes to update.",
                    forward: "Next",
                    back: "Back"),
                new InstructionSlide(-1, 2, this,
                    title: "Disable at any time",
                    body: "You can disable the phone step counting by visiting this page and toggling the step counting off",
                    forward: "Next",
                    back: "Back")
            };
        }

        /// <summary>
        /// Same catalog key as the Android title, so both platforms show one translation.
        /// </summary>
        public string Title { get { return Vernacular.Catalog.GetString("Activity Tracking (phone) Instructions"); } }
    }
}
