namespace Miberio.Entities
{
    /// <summary>
    /// Every statistic is held as text, so values arrive ready to display and are not used for
    /// arithmetic here.
    /// </summary>
    public class GroupSummary
    {
        /// <summary>
        /// Item identifier
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Member count
        /// </summary>
        public string Members { get; set; }
        /// <summary>
        /// How many steps the group has walked
        /// </summary>
        public string TotalSteps { get; set; }
        /// <summary>
        /// total Calories burned
        /// </summary>
        public string CaloriesBurned { get; set; }

        /// <summary>
        /// Miles walked
        /// </summary>
        public string Mileswalked { get; set; }
        /// <summary>
        /// KMs walked
        /// </summary>
        public string KMsWalked { get; set; }
        /// <summary>
        /// Normalised steps
        /// </summary>
        public string NormalisedSteps { get; set; }
        /// <summary>
        /// Donated points
        /// </summary>
        public string DonatedPoints { get; set; }
    }
}
