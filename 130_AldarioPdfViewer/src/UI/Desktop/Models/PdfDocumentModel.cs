/*
 * Pairs an opened library document with the path it was loaded from, both set once. Open tabs are
 * matched by Path, and results are tied to documents by reference.
 */
using System.IO;
using Patagames.Pdf.Net;

namespace Aldario.PdfViewer.UI.Desktop.Models
{
    public class PdfDocumentModel
    {
        public PdfDocumentModel(string path, PdfDocument pdfDocument)
        {
            Path = path;
            PdfDocument = pdfDocument;
        }

        public string Path { get; }
        public PdfDocument PdfDocument { get; }
    }
}
