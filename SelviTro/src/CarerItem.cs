/*
 * A carer record that adds nothing to the shared base fields.
 */
namespace SelviTro
{
    public class CarerItem : CarerCareeItem
    {
    }
}
