/*
 * Declares the entry points that open a PDF through a main view model, optionally followed by a
 * search for one or more terms.
 */
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;

namespace Aldario.PdfViewer.Logic.API
{
    public interface IPdfViewerApi
    {
        void OpenDocument(IMainViewModel mainViewModel, string path);

        void OpenAndSearchDocument(IMainViewModel mainViewModel, ISearchViewModel searchViewModel, string path, params string[] searchTerms);
    }
}
