/*
 * Runs a multi-step weight-goal wizard inside a sliding view. It opens on an options page when the
 * owning page already has a goal, and on the measurement page otherwise. Each page calls back into
 * this class, which stores the entered values and slides the next or previous page in. The last
 * step builds a goal object and passes it, with start and end dates, to the owning page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SelviTro;

namespace Miberio
{
  public class WeightGoalSetup : SlidingView
  {
    WeightGoalPage main_page_;

    public WeightGoalSetup(
      WeightGoalPage main_page)
    {
      main_page_ = main_page;

      if(main_page_.CurrentObject != null)
      {
        // Top shows the first page, and its task goes to AsyncReport rather than being awaited
        // here in the constructor.
        CommonApp.CurrentCommonApp.AsyncReport(Top(new WeightGoalSetup0(this)));
      }
      else
      {
        CommonApp.CurrentCommonApp.AsyncReport(Top(new WeightGoalSetup1(this)));
      }

      // The start date is set when the wizard is created, not when it finishes.
      StartingDate = DateTime.Today;
    }

    public double StartingWeight
    { get; private set; }

    public double StartingHeight
    { get; private set; }

    public double EndingWeight
    { get; private set; }

    public DateTime StartingDate
    { get; private set; }

    public void Page0SetupNew()
    {
      CommonApp.CurrentCommonApp.AsyncReport(
        Replace(
          new WeightGoalSetup1(this),
          Direction.RightToLeft));
    }

    public void Page0Delete()
    {
      main_page_.GoalDelete();
    }

    public void Page1Finished(
      double current_height,
      double current_weight)
    {
      StartingWeight = current_weight;
      StartingHeight = current_height;

      CommonApp.CurrentCommonApp.AsyncReport(
        Replace(
          new WeightGoalSetup2(this),
          Direction.RightToLeft));
    }

    public void Page2Finished(
      double target_weight)
    {
      EndingWeight = target_weight;

      CommonApp.CurrentCommonApp.AsyncReport(
        Replace(
          new WeightGoalSetup3(this),
          Direction.RightToLeft));
    }

    public void Page2Back()
    {
      CommonApp.CurrentCommonApp.AsyncReport(
        Replace(
          new WeightGoalSetup1(this),
          Direction.LeftToRight));
    }

    public void Page3Back()
    {
      CommonApp.CurrentCommonApp.AsyncReport(
        Replace(
          new WeightGoalSetup2(this),
          Direction.LeftToRight));
    }

    public void Page3Finished(
      DateTime end_date)
    {
      WeightGoalObject wo = new WeightGoalObject();

      wo.start_weight = StartingWeight;
      wo.target_weight = EndingWeight;

      // Squares the stored height and divides by 10000, so a height of 180 gives 3.24 and a weight
      // of 81 gives start_bmi 25; Page1Finished must have run first to supply both values.
      double height_m = (StartingHeight * StartingHeight) / 10000.0;

      wo.start_bmi = StartingWeight / height_m;

      main_page_.GoalSetup(StartingDate, end_date, wo);
    }
  }
}
