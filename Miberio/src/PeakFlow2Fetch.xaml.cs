
/*
 * A XAML-backed StackLayout with a count label and a results container; callers set the label
 * text, append or clear result layouts, or take the container itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PeakFlow2Fetch : StackLayout
	{
	  public PeakFlow2Fetch()
	  {
	    // Set before InitializeComponent so resource references in the XAML can resolve.
	    this.Resources = Theme.GetResourceDictionary();
	    InitializeComponent();
	  }

		public void SetText(string t)
		{
		  _count_lbl.Text = t;
		}

    public void ClearResults()
    {
      _results_container.Children.Clear();
    }

    public void SetResultsContent(StackLayout r)
    {
      // Appends rather than replaces; call ClearResults first to swap content.
      _results_container.Children.Add(r);
    }

    public StackLayout GetResultsContainer()
    {
      return(_results_container);
    }

	}
}
