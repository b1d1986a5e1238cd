/*
 * Groups two subscription records with the app configuration in one object.
 */
namespace SelviTro
{
    public class SummaryData
    {
		public SubscriptionData asthmasub { get; set; }
		public SubscriptionData activesub { get; set; }
        public ClinicalAppConfig appconfig { get; set; }
    }
}
