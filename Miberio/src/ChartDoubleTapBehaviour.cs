/*
 * Turns a chart double-tap into a BehaviourHandler event with null event args, without running the
 * base zoom-pan double-tap handling.
 */
using Syncfusion.SfChart.XForms;
using System;

namespace Miberio
{
    public class ChartDoubleTapBehaviour : ChartZoomPanBehavior
    {
        public ChartDoubleTapBehaviour()
        {
        }

        public event EventHandler BehaviourHandler;
        protected override void DoubleTap(float x, float y)
        {
            if (this.BehaviourHandler != null)
            {
                this.BehaviourHandler(this, null);
            }
        }
    }
}
