/*
 * Declares result enums for PIN verification, terms acceptance, data loading and sync passes, plus
 * a validity flag struct.
 */
using System;

namespace Miberio
{
    public enum VerifyResult { OK, SETPIN }
    public enum TermsConditionsResult { ACCEPTED, REJECTED, AUTHERROR, SETTINGS }
    public enum LoadDataResult { PARTIAL, FINISHED, AUTH_ERROR, NET_ERROR }
    public enum SynchroniserPassResult { DISABLED, OK, AUTH_ERROR, NET_ERROR }

    public struct ValidityEventArgs {
        public Boolean valid;
    };
}
