// Stand-in of the host (IDE core) type ISVNode: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A node of a structured view (e.g. a node selected in a navigator).</summary>
    public interface ISVNode
    {
        int ProjectHandle { get; }

        /// <summary>The view the node belongs to.</summary>
        IStructuredView StructuredView { get; }

        Guid ObjectGuid { get; }

        /// <summary>The type of the node's object.</summary>
        Type ObjectType { get; }

        IMetaObjectStub GetMetaObjectStub();

        /// <summary>The object of the node, to read.</summary>
        IMetaObject GetObjectToRead();

        /// <summary>Null at a top node.</summary>
        ISVNode Parent { get; }

        ISVNode[] Children { get; }

        string Name { get; }

        void Rename(string stNewName);

        /// <summary>The nodes below keep the order they were given (they are not sorted).</summary>
        bool OrderedSubObjects { get; }
    }
}
