using System;
using System.Collections.Generic;

namespace SelviTro
{
    /// <summary>
    /// The app-side view of one band-like device's stored settings, asked whether a change of data
    /// or parameters matters to it. A null name set means anything may have changed, and always
    /// matters; otherwise the base knows of nothing that does, and subclasses add their own names.
    /// </summary>
    public class BuddyBand2LikeProxy
    {
        public virtual bool LocalParmChangesSignificant(ISet<string> names)
        {
            return names == null;
        }

        public virtual bool ParmChangesSignificant(ISet<string> names)
        {
            return names == null;
        }

        public virtual bool DataChangesSignificantForConfig(ISet<string> names)
        {
            return names == null;
        }

        public virtual bool DataChangesSignificantForSummary(ISet<string> names)
        {
            return names == null;
        }
    }
}
