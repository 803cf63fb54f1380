// Stand-in of the host's Subversion integration plug-in (type SvnChangeItem): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    public class SvnChangeItem : ISvnChangeItem
    {
        public string Path { get; set; }

        public SvnChangeAction Action { get; set; }

        public string CopyFromPath { get; set; }

        public long CopyFromRevision { get; set; } = -1;
    }
}
