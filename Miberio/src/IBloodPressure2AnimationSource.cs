/*
 * Supplies the current, high and low pressure as integers for an animation.
 */
namespace Miberio
{
    public interface IBloodPressure2AnimationSource
    {
        int GetPressure();
        int GetHiPressure();
        int GetLoPressure();
    }
}
