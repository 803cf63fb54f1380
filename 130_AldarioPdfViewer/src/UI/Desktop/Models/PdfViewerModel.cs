/*
 * Lazily creates a library PdfViewer control. The field is static, so every PdfViewerModel returns
 * the same control, which is built on first access.
 */
using Patagames.Pdf.Net.Controls.Wpf;

namespace Aldario.PdfViewer.UI.Desktop.Models
{
    public class PdfViewerModel
    {
        private static Patagames.Pdf.Net.Controls.Wpf.PdfViewer? _pdfViewer;
        public Patagames.Pdf.Net.Controls.Wpf.PdfViewer PdfViewer
        {
            get
            {
                if (_pdfViewer == null)
                {
                    _pdfViewer = new Patagames.Pdf.Net.Controls.Wpf.PdfViewer();
                }
                return _pdfViewer;
            }
        }
    }
}
