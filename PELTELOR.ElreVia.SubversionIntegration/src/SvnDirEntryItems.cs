// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [Flags]
    public enum SvnDirEntryItems
    {
        None = 0,
        Kind = 1,
        Size = 2,
        HasProperties = 4,
        Revision = 8,
        Time = 16,
        LastAuthor = 32,
        All = 63,
    }
}
