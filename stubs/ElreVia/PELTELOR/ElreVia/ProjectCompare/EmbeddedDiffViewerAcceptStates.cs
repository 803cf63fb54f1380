// Stand-in of the host (IDE core) type EmbeddedDiffViewerAcceptStates: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// The accept-state members of the host's IEmbeddedDiffViewer2 as parts call them on the interface; the stand-in's
    /// interface has implementers in the repository without them, so they are extension members: a viewer that has them
    /// (the text editor's embedded viewer) answers, any other has no current difference and nothing to accept.
    /// </summary>
    public static class EmbeddedDiffViewerAcceptStates
    {
        extension(IEmbeddedDiffViewer2 viewer)
        {
            public DiffState? CurrentDiffState
            {
                get { return (viewer as IIECEmbeddedDiffViewer)?.CurrentDiffState; }
            }

            public bool IsEverythingAccepted()
            {
                IIECEmbeddedDiffViewer iec = viewer as IIECEmbeddedDiffViewer;
                return iec == null || iec.IsEverythingAccepted();
            }

            public void SetBlockAcceptState(AcceptState state)
            {
                (viewer as IIECEmbeddedDiffViewer)?.SetBlockAcceptState(state);
            }

            public void SetSingleAcceptState(AcceptState state)
            {
                (viewer as IIECEmbeddedDiffViewer)?.SetSingleAcceptState(state);
            }

            public int? GetAcceptionCount(DiffState state)
            {
                return (viewer as IIECEmbeddedDiffViewer)?.GetAcceptionCount(state);
            }
        }
    }
}
