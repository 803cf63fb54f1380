// Stand-in of the host (IDE core) type IEmbeddedDiffViewer2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>An embedded diff viewer whose accept states and display mode can be set from outside.</summary>
    public interface IEmbeddedDiffViewer2 : IEmbeddedDiffViewer
    {
        /// <summary>Takes over (or rejects) every difference.</summary>
        void SetAllAcceptStates(AcceptState state);

        /// <summary>The accept state of the selected difference, or null.</summary>
        AcceptState? CurrentAcceptState { get; }

        DiffDisplayMode CurrentDisplayMode { get; }

        DiffDisplayMode SupportedDisplayModes { get; }

        void SetDisplayMode(DiffDisplayMode mode);
    }
}
