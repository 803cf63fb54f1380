/*
 * Describes one open document in the viewer: its file name and the model that wraps the loaded
 * PDF.
 */
using Aldario.Common.NotifyPropertyChanged;
using Aldario.PdfViewer.UI.Desktop.Models;

namespace Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces
{
    public interface IPdfDocumentViewModel : INPCBase
    {
        string FileName { get; }
        PdfDocumentModel PdfDocumentModel { get; }
    }
}
