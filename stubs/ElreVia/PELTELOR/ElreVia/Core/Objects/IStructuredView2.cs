// Stand-in of the host (IDE core) type IStructuredView2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A structured view whose paste reads with a given archive reader and tells the objects it skips.</summary>
    public interface IStructuredView2 : IStructuredView
    {
        void PasteFromStream(ISVNode destinationNode, Stream stream, Guid archiveReaderGuid, ISVNode nodeBefore, object hint, EventHandler<StructuredViewPasteSkipEventArgs> skipped);

        /// <summary>The paste that tells each name conflict (the object is pasted under a unique name) and each skipped object.</summary>
        void PasteFromStream(ISVNode destinationNode, Stream stream, Guid archiveReaderGuid, ISVNode nodeBefore, StructuredViewPasteConflictEventHandler conflict, StructuredViewPasteSkipEventHandler skipped);
    }
}
