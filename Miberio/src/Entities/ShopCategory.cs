/*
 * Data holder for a shop category: an ID, a title, a description, an image path and its list of
 * shop items.
 */
using System.Collections.Generic;

namespace Miberio.Entities
{
	public class ShopCategory
	{
		public ShopCategory()
		{

		}

		public int ID { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string ImagePath { get; set; }
		public List<ShopItem> Shops { get; set; }
	}
}
