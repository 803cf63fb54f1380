// Stand-in of the host's Subversion integration plug-in (type SvnCachedStatus): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    public class SvnCachedStatus : ISvnCachedStatus
    {
        public SvnStatus FileStatus { get; set; }

        public SvnStatus DirectoryStatus { get; set; }

        public SvnCachedStatusFlags Flags { get; set; }
    }
}
