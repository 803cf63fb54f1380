// Stand-in of the host (IDE core) type FindSubelementsFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>How the elements of an access path are looked up.</summary>
    [Flags]
    public enum FindSubelementsFlags
    {
        None = 0,
        /// <summary>Only the interface (inputs, outputs, methods) of a POU.</summary>
        InterfaceOnly = 1,
        CaseSensitive = 2,
        ExactMatch = 4,
        IncludeOCs = 8,
        /// <summary>The elements of the path's type whatever kind the last element is (177).</summary>
        IgnoreCurrentSubelementKind = 16,
        // Names 059 uses (added for this build): enumeration items; the kinds of function block members and the top level
        // without externals that a search includes.
        FindEnumItems = 32,
        RefFB_VAR_EXTERNAL = 64,
        RefFB_VAR_IN = 128,
        RefFB_VAR_INOUT = 256,
        RefFB_VAR_OUT = 512,
        RefTopNoExternal = 1024
    }
}
