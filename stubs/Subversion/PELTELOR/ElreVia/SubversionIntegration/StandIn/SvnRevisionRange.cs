// Stand-in of the host's Subversion integration plug-in (type SvnRevisionRange): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    public class SvnRevisionRange : ISvnRevisionRange
    {
        public SvnRevisionRange(ISvnRevision start, ISvnRevision end)
        {
            StartRevision = start;
            EndRevision = end;
        }

        public ISvnRevision StartRevision { get; }

        public ISvnRevision EndRevision { get; }
    }
}
