// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [Flags]
    public enum SvnCachedStatusFlags
    {
        None = 0,
        Locked = 1,
        IgnoreOnCommit = 2,
        ChangeList = 4,
        Obstructed = 8,
        TreeConflict = 16,
        HasDeletedChildren = 32,
        OnExternalsDefinition = 64,
    }
}
