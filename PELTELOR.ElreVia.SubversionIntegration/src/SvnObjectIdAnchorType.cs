// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [Flags]
    public enum SvnObjectIdAnchorType
    {
        None = 0,
        Project = 1,
        Object = 2,
    }
}
