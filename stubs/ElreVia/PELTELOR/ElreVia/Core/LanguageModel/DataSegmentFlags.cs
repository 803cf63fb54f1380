// Stand-in of the host (IDE core) type DataSegmentFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    [Flags]
    public enum DataSegmentFlags
    {
        None = 0,
        /// <summary>The area exists only in the programming system, not on the controller.</summary>
        IsOfflineOnly = 0x01
    }
}
