/*
 * Connects the buttons on the wizard's options page: one restarts setup at the measurement page,
 * the other deletes the current goal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Miberio
{
  public partial class WeightGoalSetup0 : ScrollView
  {
    public WeightGoalSetup0(
      WeightGoalSetup main_page)
    {
      this.InitializeComponent();

      _next.Clicked += (sender, e) =>
      {
        main_page.Page0SetupNew();
      };

      _delete.Clicked += (sender, e) =>
      {
        main_page.Page0Delete();
      };
    }
  }
}
