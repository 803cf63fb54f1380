// Stand-in of the host (IDE core) type ITextDocumentProvider: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>Gives the text document of an object (e.g. the implementation of a POU) that a text editor shows.</summary>
    public interface ITextDocumentProvider
    {
        ITextDocument GetTextDocument(IObject obj);
    }
}
