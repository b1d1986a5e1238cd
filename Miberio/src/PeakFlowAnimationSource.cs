/*
 * Supplies the current and maximum PEF and Fev1 readings as doubles.
 */
namespace Miberio
{
    public interface PeakFlowAnimationSource
    {
        double GetPEF();
        double GetFev1();
        double GetMaxPEF();
        double GetMaxFev1();
    }
}
