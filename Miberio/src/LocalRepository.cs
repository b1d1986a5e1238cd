/*
 * Builds the shop catalogue and help content from two XML files embedded in the assembly. Each
 * loader walks its categories or sections into entity lists, copies parent fields onto each child,
 * and returns an already-finished task. The flattening methods await a loader and join the child
 * lists. Parse failures reach callers as a faulted task wrapping LocalFileException, not as a
 * thrown exception.
 */
using System;
using System.Collections.Generic;
using Miberio.Entities;
using Miberio.Interfaces;
using System.Threading.Tasks;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Miberio
{
	public class LocalRepository : ILocalRepository
	{
		/// <summary>
		/// Carries parsing failures out of the loaders, keeping the original exception as
		/// InnerException.
		/// </summary>
		public class LocalFileException : Exception {
			public LocalFileException(string msg):base(msg){}
			public LocalFileException(string msg, Exception inner):base(msg, inner){}
		}

		/// <summary>
		/// Built on the first read of Value and reused after that; the public constructor still
		/// allows separate instances.
		/// </summary>
		public static readonly Lazy<ILocalRepository> Instance = new Lazy<ILocalRepository>(() => 
			{
				return new LocalRepository();
			});

		#region Constructors
		public LocalRepository ()
		{

		}

		#endregion

		#region ShopCategories

		/// <summary>
		/// Parsing runs synchronously, so the task is already completed or faulted when returned. A
		/// missing child element makes Element return null and reading its Value throws, which the
		/// catch turns into a faulted task.
		/// </summary>
		public Task<List<ShopCategory>> GetShopCategoriesAsync(){
			var shopCategories = new List<ShopCategory> ();
			var tcs = new TaskCompletionSource<List<ShopCategory>> ();
			var myassembly = typeof(LocalRepository).GetTypeInfo().Assembly;
			Stream stream = myassembly.GetManifestResourceStream("Miberio.Configuration.shop.xml");
			try
			{
				// Load file
				XDocument doc = XDocument.Load(stream);
				XElement Shop = doc.Root.Element("ShopItems");
				// Only direct category children of ShopItems are read, in document order, so list
				// order follows the file.
				foreach(XElement category in Shop.Elements("category"))
				{
					var sc = new ShopCategory();
					sc.Title = category.Element("Title").Value;
					sc.Description = category.Element("Description").Value;
					sc.ImagePath = category.Element("ImagePath").Value;
					sc.Shops = new List<ShopItem> ();
					// Now find/process all shopitems for this category
					foreach(XElement item in category.Elements("item"))
					{
						var si = new ShopItem();
						si.Title = item.Element("Title").Value;
						si.ShortDescription = item.Element("ShortDescription").Value;
						si.LongDescriptionBullets = new List<string> ();
						// A LongDescription with no Bullet elements gives an empty list, not null.
						foreach (XElement bullet in item.Element ("LongDescription").Elements ("Bullet")) {
							si.LongDescriptionBullets.Add (bullet.Value);
						}
						si.ImagePath = item.Element("ImagePath").Value;
						si.SmallImagePath = item.Element("SmallImagePath").Value;
						si.ASIN = item.Element("ASIN").Value;
						// Also get category data for consistent item monitoring
						si.Category = sc.Title;
						si.CategoryDescription = sc.Description;
						si.CategoryImage = sc.ImagePath;
						// Add to our shops for the category
						sc.Shops.Add(si);
					}
					// and our lists
					shopCategories.Add(sc);
				}
				tcs.SetResult(shopCategories);
			}
			catch(Exception ex)
			{
				tcs.SetException (new LocalFileException("Error processing GetShopCategoriesAsync return", ex));
			}
			return tcs.Task;
		}

		/// <summary>
		/// A LocalFileException from the loader is rethrown at this await.
		/// </summary>
		public async Task<List<ShopItem>> GetShopsAsync ()
		{
			var allShops = new List<ShopItem> ();
			var categories = await GetShopCategoriesAsync ();
			foreach (var cat in categories) {
				allShops.AddRange (cat.Shops);
			}
			return allShops;
		}
		#endregion

		#region HelpItems
		/// <summary>
		/// Uses the same pattern as the shop loader, but here sections sit directly under the root
		/// element.
		/// </summary>
		public Task<List<HelpSection>> GetHelpSectionsAsync(){
			var helpSections = new List<HelpSection> ();
			var tcs = new TaskCompletionSource<List<HelpSection>> ();
			var myassembly = typeof(LocalRepository).GetTypeInfo().Assembly;
			Stream stream = myassembly.GetManifestResourceStream("Miberio.Configuration.help.xml");
			try
			{
				// Load file
				XDocument doc = XDocument.Load(stream);
				foreach(XElement section in doc.Root.Elements("Section"))
				{
					var hs = new HelpSection();
					hs.Title = section.Element("Title").Value;
					hs.HelpItems = new List<HelpItem> ();
					// Now find/process all help items for this section
					foreach(XElement item in section.Elements("HelpItem"))
					{
						var hi = new HelpItem();
						hi.Title = item.Element("Title").Value;
						hi.SubTitle = item.Element("SubTitle").Value;
						hi.Type = item.Element("Type").Value;
						hi.VID = item.Element("VID").Value;
						// Also get section data for consistent item detailing
						hi.Section = hs.Title;
						hs.HelpItems.Add(hi);
					}
					// and our lists
					helpSections.Add(hs);
				}
				tcs.SetResult(helpSections);
			}
			catch(Exception ex)
			{
				tcs.SetException (new LocalFileException("Error processing GetHelpSectionsAsync return", ex));
			}
			return tcs.Task;
		}

		/// <summary>
		/// Items come out in file order, with each section's items in sequence.
		/// </summary>
		public async Task<List<HelpItem>> GetHelpItemsAsync ()
		{
			var allHelp = new List<HelpItem> ();
			var sections = await GetHelpSectionsAsync ();
			foreach (var sec in sections) {
				allHelp.AddRange (sec.HelpItems);
			}
			return allHelp;
		}
		#endregion

	}
}
