// Stand-in of the host's Subversion integration plug-in (type SvnUrlTarget): a plain replacement so the parts compile and run; not the real plug-in.
using System;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    public class SvnUrlTarget : ISvnUrlTarget
    {
        public SvnUrlTarget(Uri url, ISvnRevision revision)
        {
            Url = url;
            Revision = revision;
        }

        public Uri Url { get; }

        public ISvnRevision Revision { get; }

        public bool Equals(ISvnUrlTarget other) => other != null && Equals(other.Url, Url) && Revision.Equals(other.Revision);
    }
}
