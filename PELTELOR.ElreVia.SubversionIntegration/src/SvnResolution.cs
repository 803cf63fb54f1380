// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>How a conflict is resolved.</summary>
    public enum SvnResolution
    {
        Postpone = 0,
        Base,
        Working,
        MineFull,
        TheirsFull,
        MineConflict,
        TheirsConflict,
    }
}
