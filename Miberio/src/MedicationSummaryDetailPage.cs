/*
 * Shows one prescription as two tabs, batches and schedule management, whose views come from
 * lambdas capturing the summary page and prescription, then passes them to the inherited SetTabs.
 */
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using SelviTro;

namespace Miberio
{
	public class MedicationSummaryDetailPage : TabLayout
	{
		private List<TabDefinition> tabs;

		public MedicationSummaryDetailPage(MedicationSummaryPage _main_page, PrescriptionObject _pr_obj)
		{
			tabs = new List<TabDefinition>
			{
				new TabDefinition
				{
					Label = Vernacular.Catalog.GetString("Batches"),
					Factory = () =>
					{
					// Runs only when the factory is invoked, so this constructor builds no tab
					// content itself.
					return new MedicationSummaryDetailBatches(_main_page, _pr_obj);
					}
				},
				new TabDefinition
				{
					Label = Vernacular.Catalog.GetString("Manage"),
					Factory = () =>
					{
					return new MedicationSummaryDetailSchedules(_main_page, _pr_obj);
					}
				}
			};
			
			SetTabs(tabs, 0);
		}
	}
}
