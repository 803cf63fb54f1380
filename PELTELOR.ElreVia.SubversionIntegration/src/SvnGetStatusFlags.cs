// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>What a status query reports.</summary>
    [Flags]
    public enum SvnGetStatusFlags
    {
        None = 0,
        /// <summary>Also the unmodified entries.</summary>
        RetrieveAllEntries = 1,
        /// <summary>One entry per object (not per file of it).</summary>
        SynthesizeObjectEntries = 2,
        /// <summary>Also the objects not under version control.</summary>
        IncludeUnversioned = 4,
        /// <summary>Asks the repository for the changes that an update would bring.</summary>
        ShowIncomingChangesAndDetails = 8,
    }
}
