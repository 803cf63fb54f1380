// Stand-in of the host (IDE core) type DataSegmentFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    [Flags]
    public enum DataSegmentFlags
    {
        None = 0,
        /// <summary>The area exists only in the programming system, not on the controller.</summary>
        IsOfflineOnly = 0x01,
        // Names 062 uses (added for this build): segments of retain and persistent data.
        Retain = 0x02,
        Persistent = 0x04,
        RetainPersistent = 0x08,
        /// <summary>A segment of code; of used data (names 062 uses, added for this build).</summary>
        Code = 0x10,
        Used = 0x20,
        /// <summary>The area of VAR_IN_OUT parameters (the name 147 uses, added for this build).</summary>
        InOutParameters = 0x40,
        /// <summary>The area holds encoded code (016's older memory-area writer skips its code places; added for this build).</summary>
        Encoded = 0x80,
        DataSegmentFlags_Retain = Retain,
        DataSegmentFlags_Persistent = Persistent
    }
}
