// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>The kind of a revision: a number, a date or a named one.</summary>
    public enum SvnRevisionType
    {
        None,
        Number,
        Time,
        Committed,
        Previous,
        Base,
        Working,
        Head,
        Next,
    }
}
