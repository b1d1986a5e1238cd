/*
 * Shop service that hands both of its queries (shop categories and shop items) straight to the
 * local repository and returns the repository's lists unchanged. The constructor only forwards the
 * authentication service to ServiceBase; neither query uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Miberio.Interfaces;
using Miberio.Entities;

namespace Miberio.Services
{
	public class ShopService : ServiceBase, IShopService
	{
		public ShopService(IAuthenticationService authenticationService) : base(authenticationService)
		{
		}

		/// <summary>
		/// Read again on each access from LocalRepository.Instance.Value, so both queries go to the
		/// same shared repository object.
		/// </summary>
		private ILocalRepository LocalService
		{
			get { return LocalRepository.Instance.Value; }
		}

		///******************************
		///* get shops categories
		///******************************/
		public async Task<List<ShopCategory>> GetShopCategoriesAsync()
		{
			return await LocalService.GetShopCategoriesAsync();
		}

		/// <summary>
		/// Gets the shop items from the local repository
		/// </summary>
		/// <returns></returns>
		public async Task<List<ShopItem>> GetShopsAsync()
		{
			return await LocalService.GetShopsAsync();
		}
	}
}
