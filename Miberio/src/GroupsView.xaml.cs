/*
 * Code-behind for the groups page. Two clickable layouts run the view model's find-group and
 * add-group commands, and the groups container is shown only while the view model holds at least
 * one group. Between OnAppearing and OnDisappearing the page listens for an alert message from a
 * GroupsViewModel and shows the bound view model's first exception.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Miberio.Controls;
using Miberio.Helpers;
using Miberio.Entities;
using Miberio.ViewModels;
using System.ComponentModel;
using Miberio.Core;
using Miberio.Core.ViewModels;

namespace Miberio
{
  public partial class GroupsView : Activ8ContentPage
  {
    /// <summary>
    /// Cached from BindingContext in OnBindingContextChanged; the click handlers and the property
    /// handler read it, so a GroupsViewModel must be bound before they run.
    /// </summary>
    GroupsViewModel _binding;
    StackLayout _myGroupsContainer;

    public GroupsView ()
    {
      InitializeComponent ();
      Controls.Activ8ClickableStackLayout sl = this.Content.FindByName<Controls.Activ8ClickableStackLayout> ("_findGroup");
      sl.ClickAction = OnFindGroup;
      sl = this.Content.FindByName<Controls.Activ8ClickableStackLayout> ("_createGroup");
      sl.ClickAction = OnCreateGroup;

      _myGroupsContainer = this.FindByName<StackLayout>("_groupsContainer");
    }

    protected override void OnAppearing ()
    {
      // The subscription is removed again in OnDisappearing, so alerts only appear while the page
      // is on screen.
      MessagingCenter.Subscribe <GroupsViewModel> 
      (this, Messages.AlertUserMessage, 
        (GroupsViewModel sender) => 
        {
          // The exceptions come from the current BindingContext, not from the sender, and only the
          // first one is shown, with a single OK button.
          ViewModelBase binding = this.BindingContext as ViewModelBase;
          if (binding.Exceptions.Count > 0)
          {
            DisplayAlert (binding.Exceptions [0].Title, binding.Exceptions [0].Description, "OK");
          }
        }
      );
      base.OnAppearing ();
    }

    protected override void OnDisappearing ()
    {
      MessagingCenter.Unsubscribe <GroupsViewModel>
      (
        this,
        Messages.AlertUserMessage
      );
      base.OnDisappearing ();
    }

    protected override void OnBindingContextChanged ()
    {
      _binding = BindingContext as GroupsViewModel;
      _binding.PropertyChanged += HandlePropertyChanged;
      base.OnBindingContextChanged ();
    }

    void HandlePropertyChanged (object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
      case "Groups":
        // Visibility is recomputed on every "Groups" change; for example, an empty list hides the
        // container.
        if (_binding.Groups.Count > 0)
          _myGroupsContainer.IsVisible = true;
        else
          _myGroupsContainer.IsVisible = false;
        break;
      }
    }

    public void OnFindGroup (string action, string [] args)
    {
      // The click arguments are ignored and the command runs with a null parameter.
      _binding.FindGroupCommand.Execute (null);
    }

    public void OnCreateGroup (string action, string [] args)
    {
      _binding.AddGroupCommand.Execute (null);
    }
  }
}
