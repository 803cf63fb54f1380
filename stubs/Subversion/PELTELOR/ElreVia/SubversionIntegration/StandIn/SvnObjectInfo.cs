// Stand-in of the host's Subversion integration plug-in (type SvnObjectInfo): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>An object id with its node (a node of the project, or of an object deleted in the working copy).</summary>
    public class SvnObjectInfo : ISvnObjectInfo2
    {
        public SvnObjectInfo(ISvnObjectId id, PELTELOR.ElreVia.Core.Objects.IPSNode node)
        {
            ObjectId = id;
            Node = node;
        }

        public PELTELOR.ElreVia.Core.Objects.IPSNode Node { get; }

        public int ProjectHandle => ObjectId.ProjectHandle;

        public ISvnObjectId ObjectId { get; }

        public string DisplayString => Node == null ? ObjectId.ToString() : Node.GetName(false);

        public bool IsForSameLocation(ISvnObjectInfo other) => other != null && IsForSameLocation(other.ObjectId);

        public bool IsForSameLocation(ISvnObjectId other) => ObjectId.Equals(other);
    }
}
