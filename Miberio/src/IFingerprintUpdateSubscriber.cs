using System.Collections.Generic;

namespace Miberio
{
    /// <summary>
    /// This is for the users dashboard options page, which is a  list of tiles protbably custom tracker (but could include prescriptions) that have been flagged as possibly needing changes because of the latest server content update.
    /// </summary>
    public interface IFingerprintUpdateSubscriber
    {
        /// <summary>
        /// The names identify the tiles to check again, and a set means each name comes only once.
        /// </summary>
        void FingerprintItemUpdate(System.Collections.Generic.ISet<string> names);
    }

}
