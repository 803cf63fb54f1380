// Stand-in of the host (IDE core) type IEmbeddedDiffViewer: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// A viewer of the differences of two objects (or projects), shown inside the diff view: navigation between the
    /// differences, taking them over into the left side, and the counts the view's status bar shows.
    /// </summary>
    public interface IEmbeddedDiffViewer
    {
        Control EmbeddedControl { get; }

        Control[] Panes { get; }

        /// <summary>Compares the two sides (again) and shows the result.</summary>
        void UpdateContents(bool bOpposeChanges);

        /// <summary>Ends the viewer: with <paramref name="bCommit"/> the taken-over differences are written into the left side.</summary>
        void Finish(bool bCommit);

        /// <summary>Differences have been taken over and not written yet.</summary>
        bool IsDirty();

        bool CanNextDiff { get; }

        void NextDiff();

        bool CanPreviousDiff { get; }

        void PreviousDiff();

        bool CanAcceptBlock { get; }

        void AcceptBlock();

        bool CanAcceptSingle { get; }

        void AcceptSingle();

        bool CanAcceptProperties { get; }

        void AcceptProperties();

        bool CanOpposeChanges { get; }

        string LeftLabel { get; }

        string RightLabel { get; }

        bool CanHandleIgnoreWhitespace { get; }

        bool CanHandleIgnoreComments { get; }

        bool CanHandleIgnoreProperties { get; }

        int AdditionsCount { get; }

        int DeletionsCount { get; }

        int ChangesCount { get; }
    }
}
