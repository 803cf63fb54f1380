// Stand-in of the host (IDE core) type ISVNode: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A node of a structured view (e.g. a node selected in a navigator).</summary>
    public interface ISVNode
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        IMetaObjectStub GetMetaObjectStub();

        /// <summary>The object of the node, to read.</summary>
        IMetaObject GetObjectToRead();
    }
}
