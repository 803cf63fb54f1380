// Stand-in of the host (IDE core) type PSNodeExtensions: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Members of the host's IPSNode that the stand-in's interface leaves out: they read the node's object stub.</summary>
    public static class PSNodeExtensions
    {
        extension(IPSNode node)
        {
            /// <summary>The types of the node's object's embedded objects.</summary>
            public Type[] EmbeddedObjectTypes
            {
                get { return SystemInstances.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid).EmbeddedObjectTypes; }
            }
        }
    }
}
