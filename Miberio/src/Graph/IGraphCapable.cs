using Xamarin.Forms;
using System;

namespace Miberio.Graph
{
    /// <summary>
    /// Which side of a tapped point a seek or pan applies to.
    /// </summary>
    public enum SIDE { Left, Right}
}

namespace Miberio
{
    /// <summary>
    /// Used for graph searches, changes & manipulations. If you add methods here get methd missing errors.
    /// </summary>
    public interface IGraphCapable {
        /// <summary>
        /// Access to the graph Factory used by the graph and its helpers
        /// </summary>
        Graph.Factory Factory { get; }
        /// <summary>
        /// access to the graph settings used by the graph. do not persist, its reset on app start.
        /// </summary>
        GraphSettings MainSettings { get; }
        /// <summary>
        /// called when the user is editing a dose to edit give that dose, I think
        /// </summary>
        /// <param name="date"></param>
        void EditDose(String prescriptionType, DateTime? date);
        /// <summary>
        /// Navigates to editor with both edit the particular tracker and date of tap. If date is null we wont seek so no DeltaX side should be set.
        /// </summary>
        /// <param name="trackerName"></param>
        /// <param name="date"></param>
        void Edit(String trackerName, DateTime? date);
        /// <summary>
        /// Average bucket size. Assume all buckets of the same size. this is width of me.
        /// </summary>
        double AvgSize { get; }
        /// <summary>
        /// bucket size
        /// </summary>
        double BucketSize { get; }

        /// <summary>
        /// Two toned background, two rectangle heights
        /// </summary>
        double BucketVisibility { get; }

        /// <summary>
        /// The heights of the two background rectangles that BucketVisibility switches between.
        /// </summary>
        double LargeHeight { get; }
        double SmallHeight { get; }

        /// <summary>
        /// The graph's gesture handlers take the sender untyped, so implementations have to cast it
        /// to the control they expect.
        /// </summary>
        void graphPan(Object sender);
        /// <summary>
        /// Called once a pan is over, so work held back during the drag can be done here.
        /// </summary>
        void graphPanEnd(Object sender);
        /// <summary>
        /// A tap with no drag, which usually leads on to Edit or EditDose at the tapped date.
        /// </summary>
        void graphTap(Object sender);
    }
}
