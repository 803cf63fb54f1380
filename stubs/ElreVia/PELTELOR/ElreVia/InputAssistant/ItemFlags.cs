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
        GVLPrefix = 2,
        /// <summary>The item is a variable of a global variable list (reachable with the list's name as prefix).</summary>
        GVLVisibility = 4,
        /// <summary>The list's name must prefix it (the list is qualified-only).</summary>
        GVLVisibilityMandatory = 8,
        /// <summary>The item is a global variable (of a variable declaration block).</summary>
        Global = 0x10,
        /// <summary>The item must be named qualified.</summary>
        Qualified = 0x20,
        // Names 272 uses (added for this build): the item stands for a data-reference list of a provider; the item is a row set
        // (together: a global variable list).
        FLAG_IAPROV_BITSIZE_DATAREFLIST = 0x40,
        FLAG_ROWSET = 0x80
    }
}
