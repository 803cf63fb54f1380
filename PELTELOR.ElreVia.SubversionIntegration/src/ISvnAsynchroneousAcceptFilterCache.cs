// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>Remembers the answers of an URL filter.</summary>
    public interface ISvnAsynchroneousAcceptFilterCache
    {
    }
}
