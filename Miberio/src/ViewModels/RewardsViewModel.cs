/*
 * Loads the user's reward points from the health data service into Rewards, and Init starts that
 * load. DonatePointsCommand opens the donate page with the current Rewards. A rewards-changed
 * message from that page triggers a reload. The CanDonate and Rewards setters raise change
 * notifications and OnIsBusyChanged only when the value actually changes.
 */
using System;
using Miberio.Core.Interfaces;
using Miberio.Core.ViewModels;
using Miberio.Helpers;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Miberio.ViewModels
{
    public class RewardsViewModel : ViewModelBase
    {
        private IHealthDataService _healthDataService = null;
        private readonly INavigator _navigator;

        public RewardsViewModel(IHealthDataService healthDataService, INavigator navigator)
        {
            _healthDataService = healthDataService;
            _navigator = navigator;

            HelpKey = "help_rewardspoints";

            DonatePointsCommand = new Command(async () =>
            {
                // The new view model receives this view model's current Rewards object before
                // navigation completes.
                await _navigator.PushAsync<DonatePointsViewModel>(
                    x => x.Rewards = Rewards);
            });

            MessagingCenter.Subscribe<DonatePointsViewModel>(this, Messages.RewardsAndPointsChangedMessage, (sender) =>
            {
                // The returned task is not awaited, so the handler returns before the new points
                // arrive.
                RefreshData();
            });
        }

        public ICommand DonatePointsCommand { get; set; }

        /// <summary>
        /// Because Init is async void, callers cannot await the initial load.
        /// </summary>
        public override async void Init()
        {
            base.Init();
            await RefreshData().ConfigureAwait(false);
        }

        public async Task RefreshData()
        {
            // The property setter raises the change notification once the service's result
            // arrives.
            Rewards = await _healthDataService.GetRewardPointsAsync();
        }

        private bool _canDonate;

        public bool CanDonate
        {
            get { return _canDonate; }
            set
            {
                if (_canDonate != value)
                {
                    _canDonate = value;
                    OnPropertyChanged("CanDonate");
                    OnIsBusyChanged();
                }
            }
        }

        private Rewards _rewards;
        public Rewards Rewards
        {
            get
            {
                return _rewards;
            }
            set
            {
                // The casts force a reference comparison, so any == overload on Rewards is
                // bypassed. A new object with the same contents still counts as a change.
                if ((object)_rewards != (object)value)
                {
                    _rewards = value;
                    OnPropertyChanged("Rewards");
                    OnIsBusyChanged();
                }
            }
        }
    }
}
