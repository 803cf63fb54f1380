// Stand-in of the host's Subversion integration plug-in (type RcsVirtualNode): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.RevisionControlHooks;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>A node of the revision-control view of a project: the project itself, or an object (live or deleted). The stand-in records no copies or moves.</summary>
    public class RcsVirtualNode : IRcsVirtualObjectNode
    {
        public RcsVirtualNode(int nProjectHandle, RcsVirtualNode root, Guid objectGuid, bool bDeleted)
        {
            ProjectHandle = nProjectHandle;
            RootNode = root ?? this;
            ObjectGuid = objectGuid;
            IsDeleted = bDeleted;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public bool IsDeleted { get; }

        public IRcsVirtualProjectNode RootNode { get; }

        public IRcsVirtualProjectNode CopiedFrom => null;

        public IList<IRcsVirtualProjectNode> CopiedTo => new IRcsVirtualProjectNode[0];

        public IRcsVirtualProjectNode MovedFrom => null;

        public IRcsVirtualProjectNode MovedTo => null;
    }
}
