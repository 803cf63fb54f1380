// Stand-in of the host (IDE core) type IRcsSelectionVerificationArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RevisionControlHooks
{
    /// <summary>What selection hooks were asked about a set of objects for a revision-control action.</summary>
    public interface IRcsSelectionVerificationArgs
    {
        RcsSelectionVerificationAction Action { get; }
    }
}
