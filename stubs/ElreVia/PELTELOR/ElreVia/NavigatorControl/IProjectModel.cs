// Stand-in of the host (IDE core) type IProjectModel: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>The objects a navigator shows, as a tree of model nodes. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface IProjectModel : IDisposable
    {
        IProjectModelNode GetNode(Guid objectGuid);

        IEnumerable<IProjectModelNode> GetNodes();

        void CopyToStream(IProjectModelNode[] nodes, Stream stream, bool drag, bool recursive);

        void PasteFromStream(IProjectModelNode destinationNode, Stream stream, bool drop, out bool objectsWereSkipped);

        void Remove(IProjectModelNode[] nodes);

        event EventHandler<ProjectModelNodeEventArgs> NodeAdded;

        event EventHandler<ProjectModelNodeEventArgs> NodeRemoved;

        event EventHandler<ProjectModelNodeEventArgs> NodeLoaded;

        event EventHandler<ProjectModelNodeEventArgs> NodeModified;

        event EventHandler<ProjectModelNodeEventArgs> NodeMoved;

        event EventHandler<ProjectModelNodeEventArgs> NodeRenamed;
    }
}
