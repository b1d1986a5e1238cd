/*
 * Groups help items under a titled section. The list stays null until it is assigned.
 */
using System.Collections.Generic;

namespace Miberio.Entities
{
    public class HelpSection
    {
		public HelpSection() {}
		public string Title { get; set; }
		public List<HelpItem> HelpItems { get; set; }
    }
}
