// Stand-in of the host (IDE core) type IDocumentService2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>Documents objects of the primary project, or shows the documentation in a print preview.</summary>
    public interface IDocumentService2 : IDocumentService
    {
        void PreviewDocument(IWin32Window parentWindow, Guid[] guidObjectsToDocument, bool bTitlePage, bool bTableOfContents);
    }
}
