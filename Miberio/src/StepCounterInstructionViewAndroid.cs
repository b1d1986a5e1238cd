/*
 * Supplies the five slides of the Android phone step counting walkthrough, built fresh on each
 * CreateViews call and each bound to this view, plus a title taken from the translation catalog.
 * The slides cover the opening choice, accelerometer and permission use, the live step
 * notification, delayed step updates and turning the feature off.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Essentials;

using SelviTro;

namespace Miberio
{
    public class StepCounterInstructionViewAndroid : InstructionView
    {
        public StepCounterInstructionViewAndroid(Action done_action) : base(done_action)
        {
        }

        public override List<View> CreateViews()
        {
            // The two leading numbers on each slide follow its list position: the first equals the
            // index of the slide after it and the second the index of the slide before it, with -1
            // where there is none. So slide 0 reads 1, -1 and the last reads -1, 3. Adding or
            // removing a slide means renumbering its neighbours.
            return new List<View>
            {
                new InstructionSlide(1, -1, this,
                    title: "Learn About Phone Step Counting", 
                    body: "View this instructional slideshow for details on phone step counting, or Skip to be taken to the step counter enable page", 
                    forward: "Next", 
                    back: "Skip"),
                new InstructionSlide(2, 0, this, 
                    title: "Phone Accelerometer", 
                    body: "Use your phone's accelerometer to track your steps as you carry it around in your pocket.\n\nWhen enabling this fetaure for the first time you may have to allow the app permission.",
                    forward: "Next",
                    back: "Back"),
                new InstructionSlide(3, 1, this,
                    title: "Notification",
                    body: "Once enabled a notification will appear in the notification dock. You will be able to see your steps update in real time on this notification.\n\nIf you have the phone step counter enabled, yet you don't see a notification, enable the notification permissions for the app in your phone's settings",
                    forward: "Next",
                    back: "Back"),
                new InstructionSlide(4, 2, this, 
                    title: "Steps automatically update", 
                    body: "When you next launch the app your steps will be updated in the step widget. You may have to give it a few minutes to update.",
                    forward: "Next",
                    back: "Back"),
                new InstructionSlide(-1, 3, this, 
                    title: "Disable at any time", 
                    body: "You can disable the phone step counting by visiting this page and toggling the step counting off. The notification will disappear from the notification dock.",
                    forward: "Next",
                    back: "Back")
            };
        }

        /// <summary>
        /// Only this title is looked up in the catalog; the slide texts are passed as written.
        /// </summary>
        public string Title { get { return Vernacular.Catalog.GetString("Activity Tracking (phone) Instructions"); } }
    }
}
