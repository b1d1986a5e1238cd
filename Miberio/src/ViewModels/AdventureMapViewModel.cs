/*
 * Holds the AdventureItemViewModel that AdventureMapView reads when this object becomes its
 * binding context, along with a settable refresh command.
 */
using Miberio.Core.ViewModels;
using Miberio.Interfaces;
using System.Windows.Input;
using Miberio.Core.Interfaces;

namespace Miberio.ViewModels
{
	public class AdventureMapViewModel : ViewModelBase
	{
		IGroupsService _groupsService;
		readonly INavigator _navigator;

		public AdventureMapViewModel(IGroupsService groupsService, INavigator navigator)
		{
			_groupsService = groupsService;
			_navigator = navigator;
		}

        public ICommand RefreshCommand
        {
            get; set;
        }

		/// <summary>
		/// Must be set before the page binds, because AdventureMapView uses it straight away.
		/// </summary>
		public AdventureItemViewModel AdventureItem
		{
			get;set;
		}

		/// <summary>
		/// Only hands off to the base initialisation.
		/// </summary>
		public override void Init()
		{
			base.Init();
		}
	}
}
