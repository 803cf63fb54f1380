/*
 * One search hit: the library's found-text record, its page and character index copied out at
 * construction, and the document model it came from.
 */
using Patagames.Pdf.Net;

namespace Aldario.PdfViewer.UI.Desktop.Models
{
    public class SearchResultItemModel
    {
        public SearchResultItemModel(PdfSearch.FoundText pdfSearchFoundText, PdfDocumentModel pdfDocumentModel)
        {
            PdfSearchFoundText = pdfSearchFoundText;
            PageIndex = PdfSearchFoundText.PageIndex;
            CharIndex = PdfSearchFoundText.CharIndex;
            // MainViewModel compares this reference to choose the tab for a result and to drop
            // results when their document closes.
            PdfDocumentModel = pdfDocumentModel;
        }
        public int CharIndex { get; }
        public int PageIndex { get; }
        public PdfSearch.FoundText PdfSearchFoundText { get; }
        public PdfDocumentModel PdfDocumentModel { get; }
    }
}
