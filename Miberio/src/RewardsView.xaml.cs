/*
 * Shows reward progress on one large medal, three text lines and rows of small medals. A box
 * covers the top of the big medal, sized to the share of gold points still needed. When the view
 * model raises "Rewards", the medal, the text and the small-medal rows are all rebuilt from
 * _vm.Rewards. The medal is also redrawn on appearing, because its size depends on the overlay
 * image's current height.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Miberio.Controls;
using Miberio.Helpers;
using System.ComponentModel;
using Miberio.Entities;
using Miberio.ViewModels;

namespace Miberio
{
  public partial class RewardsView : Activ8ContentPage
  {
    RewardsViewModel _vm;
    /// <summary>
    /// Points for one gold medal; the progress label shows points earned as this minus the points
    /// still needed.
    /// </summary>
    const int POINTS_GOLD = 175;
    const int POINTS_SILVER = 35;
    const int POINTS_BRONZE = 7;
    BoxView _myMedalCover;
    Image _myMedalOverlay;
    Label _myGoldProgressLabel;
    Label _myGoldText;
    Label _mySilverText;
    Label _myBronzeText;
    StackLayout _myGoldMedalsContainer;
    StackLayout _mySilverMedalsContainer;
    StackLayout _myBronzeMedalsContainer;
    bool _refreshMedal = true;

    public RewardsView ()
    {
      InitializeComponent ();
      _myMedalCover = this.Content.FindByName<BoxView> ("_medalCover");
      _myMedalOverlay = this.Content.FindByName<Image> ("_medalOverlay");
      _myGoldProgressLabel = this.Content.FindByName<Label> ("_goldProgressLabel");
      _myGoldText = this.Content.FindByName<Label> ("_goldText");
      _mySilverText = this.Content.FindByName<Label> ("_silverText");
      _myBronzeText = this.Content.FindByName<Label> ("_bronzeText");
      _myGoldMedalsContainer = this.Content.FindByName<StackLayout> ("_goldMedals");
      _mySilverMedalsContainer = this.Content.FindByName<StackLayout> ("_silverMedals");
      _myBronzeMedalsContainer = this.Content.FindByName<StackLayout> ("_bronzeMedals");

      Controls.Activ8ClickableStackLayout sl = this.Content.FindByName<Controls.Activ8ClickableStackLayout> ("_donatePoints");
      sl.ClickAction = OnDonatePoints;
    }

    public void OnDonatePoints (string action, string [] args)
    {
      _vm.DonatePointsCommand.Execute (null);
    }

    protected override void OnAppearing ()
    {
      // The cover height is taken from the overlay's Height, so it is recalculated each time the
      // page appears.
      RefreshMedal ();
      base.OnAppearing ();
    }

    protected async override void OnBindingContextChanged ()
    {
      _vm = BindingContext as RewardsViewModel;
      // The null check keeps a non-rewards or cleared context from throwing here.
      if (_vm != null)
        _vm.PropertyChanged += HandlePropertyChanged;
      base.OnBindingContextChanged ();
    }

    void HandlePropertyChanged (object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
      case "Rewards":
        RefreshMedal ();
        RefreshText ();
        RefreshSmallMedals ();
        break;
      }
    }

    void RefreshSmallMedals ()
    {
      // Each tier uses its own container, image and medal count.
      RefreshSmallMedals (_myGoldMedalsContainer, "medal_gold_small.png", _vm.Rewards.MedalsGold);
      RefreshSmallMedals (_mySilverMedalsContainer, "medal_silver_small.png", _vm.Rewards.MedalsSilver);
      RefreshSmallMedals (_myBronzeMedalsContainer, "medal_bronze_small.png", _vm.Rewards.MedalsBronze);
    }

    /// <summary>
    /// Rebuilds a container as rows of up to 16 images; for example, 20 medals give a row of 16 and
    /// then a row of 4, and 0 leaves the container empty.
    /// </summary>
    void RefreshSmallMedals (StackLayout container, string image_name, int n_medals)
    {
      container.Children.Clear ();
      int MEDALS_PER_ROW = 16;
      while (n_medals > 0)
      {
        var i = 0;
        StackLayout sl = new StackLayout ();
        sl.Orientation = StackOrientation.Horizontal;
        sl.Spacing = UI.Scale (2);
        // The inner loop decrements n_medals, which is what ends the outer while loop.
        for (; i < MEDALS_PER_ROW && n_medals > 0; n_medals--, i++)
        {
          Activ8Image im = new Activ8Image ();
          im.RawSource = image_name;
          sl.Children.Add (im);
        }
        container.Children.Add (sl);
      }
    }

    void RefreshText ()
    {
      // Example: with 40 points still needed, the label reads "135/175 points".
      _myGoldProgressLabel.Text = (POINTS_GOLD - _vm.Rewards.PointsNeededGold) + 
      "/" + POINTS_GOLD + " points";

      // Each tier line is a bold number followed by plain text, built from two separate spans.
      FormattedString fs = new FormattedString ();
      fs.Spans.Add (BoldText (_vm.Rewards.PointsNeededGold.ToString ()));
      fs.Spans.Add (PlainText (" points needed for next gold medal."));
      _myGoldText.FormattedText = fs;
    
      fs = new FormattedString ();
      fs.Spans.Add (BoldText (_vm.Rewards.PointsNeededSilver.ToString ()));
      fs.Spans.Add (PlainText (" points needed for next silver medal."));
      _mySilverText.FormattedText = fs;
    
      fs = new FormattedString ();
      fs.Spans.Add (BoldText (_vm.Rewards.PointsNeededBronze.ToString ()));
      fs.Spans.Add (PlainText (" points needed for next bronze medal."));
      _myBronzeText.FormattedText = fs;
    }

    /// <summary>
    /// BoldText and PlainText differ only in font, so both parts of a line share one colour.
    /// </summary>
    Span BoldText (string s)
    {
      return new Span () 
      {
        Font = UI.FontMediumBold,
        ForegroundColor = UI.ColorDarkGrey,
        Text = s
      };
    }

    Span PlainText (string s)
    {
      return new Span () 
      {
        Font = UI.FontMediumPlain,
        ForegroundColor = UI.ColorDarkGrey,
        Text = s
      };
    }

    void RefreshMedal ()
    {
      double medal_height = _myMedalOverlay.Height;
      // Matches POINTS_GOLD, so the fraction is the share of a gold medal still to earn.
      float POINTS_TOTAL = 175f;
      float POINTS_LEFT = _vm.Rewards.PointsNeededGold;
      float PERCENT_LEFT = POINTS_LEFT / POINTS_TOTAL;
      // Example: an overlay 200 high with 35 points left gives 35/175 = 0.2, so the cover is 40
      // high; the cast truncates toward zero.
      int visible_height = (int) (medal_height * PERCENT_LEFT);

      // A height that truncates to 0 hides the cover entirely, showing the whole medal.
      if (visible_height == 0)
      {
        _myMedalCover.IsVisible = false;
      }
      else
      {
        _myMedalCover.IsVisible = true;
        _myMedalCover.HeightRequest = visible_height;
      }
    }
  }
}
