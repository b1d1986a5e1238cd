/*
 * Displays the recorded weight and hands the retry and weight button clicks back to the owning
 * no-analysis state object.
 */
namespace Miberio
{
	using System;

	using Xamarin.Forms;

	using Vernacular;

	public partial class ScalesNoAnalysisPage: StackLayout
	{
		public ScalesNoAnalysisPage (ScalesState_NoAnalysis error_page, double weight)
		{
			// The theme dictionary is assigned before InitializeComponent, so it is in place when
			// the XAML-defined controls are built.
			Resources = Theme.GetResourceDictionary();

			InitializeComponent ();

			this._weight.Text = String.Format ("Weight was recorded as {0}", MetaData.WEIGHT.ToHumanString(weight));

			this._retry_btn.Clicked +=  (object sender, EventArgs e) =>
			{
				error_page.OnButton1 ();
			};

			this._weight_btn.Clicked +=  (object sender, EventArgs e) =>
			{
				error_page.OnButton2 ();
			};
		}
	}
}
