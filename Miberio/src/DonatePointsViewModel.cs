/*
 * Holds the state behind a page for donating reward points to a group. Init calls RefreshData,
 * which loads the group list into Groups. DonatePointsCommand runs IsValid against PointsToDonate,
 * SelectedGroupIndex and Rewards, then asks for confirmation. It then calls DonateRewardsAsync,
 * broadcasts a change message on success and leaves the page. Rewards and Groups must both be set
 * before the command runs, because validation reads Rewards and the command indexes into the group
 * list.
 */
using System;
using System.Threading.Tasks;
using Miberio.Core.ViewModels;
using System.Windows.Input;
using Miberio.Model.Entities;
using Miberio.Interfaces;
using Miberio.Entities;
using System.Collections.Generic;
using Xamarin.Forms;
using Miberio.Core.Interfaces;
using Miberio.Model;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public class DonatePointsViewModel : ViewModelBase
    {
        private readonly INavigator _navigator;
        IGroupsService _groupService;
        IHealthDataService _healthService;

        private int _selectedGroupIndex;
        private Rewards _rewards;
        private List<Group> _groups;
        private int _points;
        public ICommand DonatePointsCommand { get; set; }

        public DonatePointsViewModel(IGroupsService groupService, IHealthDataService healthService, INavigator navigator)
        {
            _navigator = navigator;
            _groupService = groupService;
            _healthService = healthService;

            // The page is left only after a confirmed donation attempt, whatever its result.
            // Answering "No", or failing validation, keeps the user on the page with their entries
            // intact.
            DonatePointsCommand = new Command(async () =>
            {
                if (IsValid())
                {
                    var group = _groups[SelectedGroupIndex];
                    var itemname = group.GroupName;
                    var answer = await _navigator.DisplayAlert("Confirm donation", "Donate " + PointsToDonate + " to " + itemname + "?", "Yes", "No");
                    if (answer)
                    {
                        // The change message is sent only when the service reports success, so
                        // listeners refresh point totals only after a real change.
                        if (await _healthService.DonateRewardsAsync(group.ID, PointsToDonate))
                        {
                            MessagingCenter.Send(this, Messages.RewardsAndPointsChangedMessage);
                            await _navigator.DisplayAlert("Thank you!", "Your donation will improve the community leaderboard", "Done");
                        }
                        else
                        {
                            await _navigator.DisplayAlert("Uh Oh!", "Something went wrong with the donation", "Done");
                        }

                        _navigator.PopBack();
                    }
                }
                else
                {

                    var sb = new System.Text.StringBuilder();
                    sb.Append("Please verify your ");
                    // Joins the errors as a readable list. With three errors, i=0 appends ", ",
                    // i=1 appends " and ", and i=2 appends nothing, giving "a, b and c". With one
                    // error, no separator is added.
                    for (int i = 0; i < ValidationErrors.Count; i++)
                    {
                        var error = ValidationErrors[i];
                        sb.Append(error);
                        if (i < ValidationErrors.Count - 2)
                        {
                            sb.Append(", ");
                        }
                        else if (i == ValidationErrors.Count - 2)
                        {
                            sb.Append(" and ");
                        }
                    }

                    sb.Append(".");
                    var message = sb.ToString();
                    await _navigator.DisplayAlert("Validation", message, "Ok");
                }
                return;
            });
        }

        public int SelectedGroupIndex
        {
            get { return _selectedGroupIndex; }
            // Notifications fire only when the value actually changes, so rebinding the same value
            // raises no events.
            set { if (_selectedGroupIndex != value) { _selectedGroupIndex = value; OnPropertyChanged("SelectedGroupIndex"); OnIsBusyChanged(); } }
        }

        public Rewards Rewards
        {
            get { return _rewards; }
            set { if (_rewards != value) { _rewards = value; OnPropertyChanged("Rewards"); OnIsBusyChanged(); } }
        }

        public List<Group> Groups
        {
            get { return _groups; }
            set { if (_groups != value) { _groups = value; OnPropertyChanged("Groups"); OnIsBusyChanged(); } }
        }

        public int PointsToDonate
        {
            get { return _points; }
            set { if (_points != value) { _points = value; OnPropertyChanged("PointsToDonate"); OnIsBusyChanged(); } }
        }

        /// <summary>
        /// Rebuilds ValidationErrors from scratch on each call, so errors from an earlier attempt
        /// never linger. The result is valid only when no rule added an error.
        /// </summary>
        public override bool IsValid()
        {
            ValidationErrors.Clear();
            // Rewards must already be assigned, since the upper limit comes from its
            // PointsLeftToDonate.
            if (_points>Rewards.PointsLeftToDonate)
            {
                ValidationErrors.Add(String.Format("number of points", Rewards.PointsLeftToDonate));
            }
            if (_points< 1)
            {
                ValidationErrors.Add(String.Format("number of points", Rewards.PointsLeftToDonate));
            }
            // An index of -1 means no group has been chosen in the picker.
            if (_selectedGroupIndex == -1)
            {
                ValidationErrors.Add("group to donate to");
            }
            var valid = ValidationErrors.Count == 0;
            return valid;
        }

        public override async void Init()
        {
            base.Init();
            // Because of ConfigureAwait(false), the continuation that assigns Groups is not forced
            // back onto the captured context.
            await RefreshData().ConfigureAwait(false);
        }
        public async Task RefreshData()
        {
            var groupList = await _groupService.GetGroupsAsync();
            Groups = groupList;
        }
    }
}
