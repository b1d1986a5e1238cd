/*
 * Four states: disabled, not checked, or checked with a valid or invalid result.
 */
namespace Miberio
{
    public enum TermsConditionsState
    {
        DISABLED,
        NOT_CHECKED,
        CHECKED_VALID,
        CHECKED_INVALID
    }
}
