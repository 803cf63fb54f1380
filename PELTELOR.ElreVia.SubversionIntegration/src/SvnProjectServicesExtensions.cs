// Written for this build: a call of the Subversion integration plug-in (part 126) that its users make but that its shipped interfaces lack.
using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    public static class SvnProjectServicesExtensions
    {
        /// <summary>The information on the item itself (depth empty) at the revision, with no changelist filter and no reporter.</summary>
        public static System.Collections.Generic.IEnumerable<ISvnInfo> GetInfo(this ISvnProjectServices2 services, ISvnObjectId objectId, ISvnRevision revision)
        {
            return services.GetInfo(objectId, revision, SvnDepth.Empty, null, null);
        }
    }
}
