/*
 * Extends the shared carer-caree record with a single DataLoaded flag.
 */
namespace SelviTro
{
    public class CareeItem : CarerCareeItem
    {
        public bool DataLoaded { get; set; }
    }
}
