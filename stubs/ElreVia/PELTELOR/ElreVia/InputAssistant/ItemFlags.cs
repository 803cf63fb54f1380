// Stand-in of the host (IDE core) type ItemFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Properties of an input assistant item.</summary>
    [Flags]
    public enum ItemFlags
    {
        None = 0,
        /// <summary>The item is a global variable list.</summary>
        GVLName = 1,
        /// <summary>Its variables are named with the list's prefix.</summary>
        GVLPrefix = 2
    }
}
