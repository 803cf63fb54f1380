// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>One changed path of a revision.</summary>
    public interface ISvnChangeItem
    {
        string Path { get; }

        SvnChangeAction Action { get; }

        string CopyFromPath { get; }

        long CopyFromRevision { get; }
    }
}
