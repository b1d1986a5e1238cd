/*
 * Lists band colors, with OFF as the zero default value.
 */
namespace Miberio.Model.Entities
{
    public enum BuddyBandColor {OFF,RED,GREEN,BLUE};
}
