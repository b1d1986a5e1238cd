/*
 * Holds the list of adventures and loads it from the groups service. Init runs the base
 * initialisation, then awaits GetAdventures. GetAdventures wraps the returned list in a new
 * ObservableCollection and assigns it to Adventures. The setter raises PropertyChanged, which the
 * adventures page listens to so it can rebuild its items. CurrentAdventure is a separate property
 * that notifies in the same way.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Miberio.Core.Interfaces;
using Miberio.Core.ViewModels;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Miberio.ViewModels
{
    /// <summary>
    /// Handles all the Adventures in the app
    /// </summary>
    public class AdventuresViewModel : ViewModelBase
    {
        #region services
        /// <summary>
        /// Used to load the adventures
        /// </summary>
        private readonly IGroupsService _groupsService;
        private readonly INavigator _navigator;
        private readonly IAuthenticationService _auth;
        #endregion

        #region constructor
        /// <summary>
        /// Basic constructor, calls the base (Parent) constructor.
        /// </summary>
        public AdventuresViewModel(IGroupsService groupsService, IAuthenticationService auth, INavigator navigator)
        {
            _groupsService = groupsService;

            _auth = auth;
            _navigator = navigator;

            HelpKey = "help_adventures";
        }
        #endregion

        #region properties

        public ICommand RefreshCommand { get; set; }

        /// <summary>
        /// List of adventures
        /// </summary>
        ObservableCollection<Adventure> _adventures { get; set; }

        /// <summary>
        /// List of adventures
        /// </summary>
        public ObservableCollection<Adventure> Adventures
        {
            get
            {
                return _adventures;
            }
            set
            {
                // This compares references, so assigning the same collection instance raises no
                // notification, and a fresh collection has to be assigned for listeners to
                // refresh.
                if (_adventures != value)
                {
                    _adventures = value;
                    OnPropertyChanged(nameof(Adventures));
                }
            }
        }

        /// <summary>
        /// The current adventure
        /// </summary>
        private Adventure _currentAdventure { get; set; }

        /// <summary>
        /// The current adventure
        /// </summary>
        public Adventure CurrentAdventure
        {
            get
            {
                return _currentAdventure;
            }
            set
            {
                if (_currentAdventure != value)
                {
                    _currentAdventure = value;
                    OnPropertyChanged(nameof(CurrentAdventure));
                }
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Because the method is async void, callers cannot await the load, and an exception from
        /// GetAdventures surfaces on the synchronization context instead of being returned in a
        /// task.
        /// </summary>
        public override async void Init()
        {
            base.Init();

            await GetAdventures();

        }


        /// <summary>
        /// Gets adventures
        /// </summary>
        public async Task GetAdventures()
        {
            List<Adventure> adventures;

            adventures = await _groupsService.GetAdventures();

            // A null result keeps whatever collection was there before. An empty list is still
            // assigned, which the page shows as its no-adventures panel.
            if (adventures != null)
                Adventures = new ObservableCollection<Adventure>(adventures);
        }


        #endregion
    }
}
