/*
 * Loads a PDF document from a file path.
 */
using Patagames.Pdf.Net;

namespace Aldario.PdfViewer.Logic.Services
{
    public class PdfDocumentService
    {
        public PdfDocument CreatePdfDocument(string path)
        {
            return PdfDocument.Load(path, null, null);
        }
    }
}
