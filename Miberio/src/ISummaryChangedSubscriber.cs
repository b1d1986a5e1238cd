using System.Collections.Generic;

namespace Miberio
{
    /// <summary>
    /// This is for the users dashboard options page, which shows latest value, when detecting the index.js has been changed.
    /// </summary>
    public interface ISummaryChangedSubscriber
    {
        /// <summary>
        /// The names say which summary tiles to refresh, so tiles that are not named can keep their
        /// cached values.
        /// </summary>
        void SummaryUpdated(System.Collections.Generic.ISet<string> names);
    }
}
