/*
 * Hands opening to the main view model, and for a search sets the search view model's term before
 * starting it, so the search runs on the joined terms.
 */
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;

namespace Aldario.PdfViewer.Logic.API
{
    public class PdfViewerApi : IPdfViewerApi
    {
        public void OpenDocument(IMainViewModel mainViewModel, string path)
        {
            mainViewModel.OpenDocument(path);
        }

        public void OpenAndSearchDocument(IMainViewModel mainViewModel, ISearchViewModel searchViewModel, string path, params string[] searchTerms)
        {
            mainViewModel.OpenDocument(path);
            var searchString = convertSearchTerms(searchTerms);
            searchViewModel.SearchTerm = searchString;
            searchViewModel.StartSearch();
        }

        private static string convertSearchTerms(string[] searchTerms)
        {
            // Terms are joined with the literal " OR ": {"tax", "fee"} gives "tax OR fee", and an
            // empty array gives an empty string.
            return string.Join(" OR ", searchTerms);
        }
    }
}
