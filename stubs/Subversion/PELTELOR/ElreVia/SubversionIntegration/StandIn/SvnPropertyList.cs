// Stand-in of the host's Subversion integration plug-in (type SvnPropertyList): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    public class SvnPropertyList : ISvnPropertyList
    {
        public ISvnObjectInfo ObjectInfo { get; set; }

        public IDictionary<string, ISvnPropertyValue> Properties { get; } = new Dictionary<string, ISvnPropertyValue>();
    }
}
