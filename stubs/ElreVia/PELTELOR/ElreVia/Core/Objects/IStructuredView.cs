// Stand-in of the host (IDE core) type IStructuredView: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A view of a project's objects as a navigator shows them (e.g. the devices).</summary>
    public interface IStructuredView
    {
        /// <summary>Which view this is (e.g. the devices view).</summary>
        Guid StructuredViewGuid { get; }

        /// <summary>The node of the object, or null when the view does not show it.</summary>
        ISVNode GetNode(Guid objectGuid);

        /// <summary>The top nodes of the view.</summary>
        ISVNode[] Children { get; }

        /// <summary>Writes the objects of the nodes (with those below them when <paramref name="bRecursive"/>) to the stream.</summary>
        void CopyToStream(ISVNode[] nodes, Stream stream, bool bRecursive);

        /// <summary>Adds the objects that CopyToStream wrote below the destination (null: at the top), before the node given (null: at the end).</summary>
        void PasteFromStream(ISVNode destinationNode, Stream stream, ISVNode nodeBefore, object hint);

        event SVNodeEventHandler NodeAdded;

        event SVNodeEventHandler NodeRemoved;

        event SVNodeEventHandler NodeLoaded;

        event SVNodeModifiedEventHandler NodeModified;

        event SVNodeMovedEventHandler NodeMoved;

        event SVNodeRenamedEventHandler NodeRenamed;

        /// <summary>Removes the nodes' objects (with the objects below them).</summary>
        void Remove(ISVNode[] nodes);
    }
}
