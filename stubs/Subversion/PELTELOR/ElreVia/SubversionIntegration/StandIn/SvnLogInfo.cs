// Stand-in of the host's Subversion integration plug-in (type SvnLogInfo): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    public class SvnLogInfo : ISvnLogInfo
    {
        public Uri LogOrigin { get; set; }

        public string Author { get; set; }

        public string LogMessage { get; set; }

        public long Revision { get; set; }

        public DateTime Time { get; set; }

        public ISvnChangeItem[] ChangedPaths { get; set; }

        public ISvnPropertyList RevisionProperties { get; set; }
    }
}
