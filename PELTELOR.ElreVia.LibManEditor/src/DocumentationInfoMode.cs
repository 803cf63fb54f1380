// Missing code of part 141 (library manager editor), written for this build: how the documentation view shows a library's documentation.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal enum DocumentationInfoMode
    {
        /// <summary>The documentation is there and shown.</summary>
        Normal,
        /// <summary>The documentation is made when it is first asked for.</summary>
        OnDemand,
        Creating,
        Recreating,
        NoDocumentation,
        /// <summary>The documentation cannot be updated: the library is newer than the documentation tool.</summary>
        UpdateImpossibleNewerLibrary,
        CreationError
    }
}
