// Stand-in of the host (IDE core) type RcsSelectionVerificationAction: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RevisionControlHooks
{
    /// <summary>The revision-control action a selection is checked for (neutral to the revision-control system).</summary>
    public enum RcsSelectionVerificationAction
    {
        Commit = 1,
        Revert = 2,
        Update = 4,
        Lock = 6,
        Unlock = 7,
        Add = 11,
    }
}
