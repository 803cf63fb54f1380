// Stand-in of the host (IDE core) type IIECEmbeddedDiffViewer: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>The text editor's embedded diff viewer of two text objects, with the accept states of its differences.</summary>
    public interface IIECEmbeddedDiffViewer : IEmbeddedDiffViewer2
    {
        void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace,
            bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, ITextDocumentProvider documentProvider);

        DiffState? CurrentDiffState { get; }

        bool IsEverythingAccepted();

        void SetBlockAcceptState(AcceptState state);

        void SetSingleAcceptState(AcceptState state);

        int? GetAcceptionCount(DiffState state);
    }
}
