// Stand-in of the host (IDE core) type GUIHidingFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Where a symbol marked as hidden is left out (combinable).</summary>
    [Flags]
    public enum GUIHidingFlags
    {
        None = 0,
        /// <summary>Hidden in every online view.</summary>
        OnlineAll = 0x1,
        /// <summary>Hidden in the views that list symbols (cross references, input assistant, ...).</summary>
        OnlineViewAll = 0x2
    }
}
