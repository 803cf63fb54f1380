/*
 * The tab-facing view of one opened document: its model and a display file name taken from the
 * path by PathService at construction. Both are fixed; the name also seeds the save-as dialog's
 * file name.
 */
using Aldario.Common.NotifyPropertyChanged;
using Aldario.PdfViewer.Logic.Services;
using Aldario.PdfViewer.UI.Desktop.Models;
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;
using Patagames.Pdf.Net;
using Patagames.Pdf.Net.EventArguments;

namespace Aldario.PdfViewer.UI.Desktop.ViewModels
{
    public class PdfDocumentViewModel : NPCBase, IPdfDocumentViewModel
    {
        public PdfDocumentViewModel(PdfDocumentModel pdfDocumentModel)
        {
            FileName = new PathService().GetFileName(pdfDocumentModel.Path);
            PdfDocumentModel = pdfDocumentModel;
        }
        public string FileName { get; }
        public PdfDocumentModel PdfDocumentModel { get; }
    }
}
