/*
 * Carries only the Adventure that AdventureMapView sets before pushing the leaderboard.
 */
using Miberio.Core.ViewModels;
using Miberio.Model.Entities;

namespace Miberio.ViewModels
{
    public class AdventureLeaderboardViewModel : ViewModelBase
    {
        public Adventure Adventure;
    }
}
