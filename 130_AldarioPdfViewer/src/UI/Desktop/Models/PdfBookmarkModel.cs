/*
 * Wraps one library bookmark for the view models; the bookmark is fixed at construction.
 */
namespace Aldario.PdfViewer.UI.Desktop.Models
{
    public class PdfBookmarkModel
    {
        public PdfBookmarkModel(Patagames.Pdf.Net.PdfBookmark pdfBookmark)
        {
            PdfBookmark = pdfBookmark;
        }
        public Patagames.Pdf.Net.PdfBookmark PdfBookmark { get; }
    }
}
