/*
 * Holds one help entry as plain strings: titles, type, section and VID.
 */
namespace Miberio.Entities
{
	public class HelpItem
    {
        public HelpItem()
        {
        }

        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Type { get; set; }
        public string VID { get; set; }
        public string Section{ get; set; }
    }
}
