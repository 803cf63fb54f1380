// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>The status of one object (synthesized over its files) as status queries of the later levels give it.</summary>
    public interface ISvnStatusInfo3 : ISvnStatusInfo2
    {
    }
}
