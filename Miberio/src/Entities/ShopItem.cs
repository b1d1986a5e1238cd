/*
 * Plain data holder for a shop product: title and descriptions, a list of description bullets, two
 * image paths, an ASIN and category details, all settable without checks.
 */
using System.Collections.Generic;

namespace Miberio.Entities
{
	public class ShopItem
	{
		public ShopItem ()
		{
		}

		public string Title { get; set; }
		public string ShortDescription { get; set; }
		public List<string> LongDescriptionBullets { get; set; }
	public string ImagePath { get; set; }
		public string SmallImagePath { get; set; }
	public string ASIN { get; set; }
		public string Category { get; set; }
		public string CategoryDescription { get; set; }
		public string CategoryImage { get; set; }
	}
}
