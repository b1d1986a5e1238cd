/*
 * Two kinds, CATEGORY and SAMPLE; CATEGORY is the default zero value.
 */
namespace Miberio
{
    public enum HealthKitTypeType
    {
        CATEGORY,
        SAMPLE
    }
}
