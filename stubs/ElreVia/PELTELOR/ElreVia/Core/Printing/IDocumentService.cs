// Stand-in of the host (IDE core) type IDocumentService: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>Documents objects of the primary project as a printout.</summary>
    public interface IDocumentService
    {
        void Document(Guid[] guidObjectsToDocument, bool bTitlePage, bool bTableOfContents);
    }
}
