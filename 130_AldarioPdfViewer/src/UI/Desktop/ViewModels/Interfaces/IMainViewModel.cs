/*
 * Describes the main window's state. This covers the open documents and the current one, the
 * current bookmark and search result, the bookmark and search panels with their widths, and
 * commands to close or save a document.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Aldario.Common.NotifyPropertyChanged;

namespace Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces
{
    public interface IMainViewModel : INPCBase
    {
        IBookmarksViewModel BookmarksViewModel { get; }
        /// <summary>
        /// Widths are exposed as GridLength, while layouts set them through the integer setters
        /// below. MainViewLayoutService reads them back by truncating GridLength.Value to an int.
        /// </summary>
        GridLength BookmarksViewWidth { get; set; }
        ISearchViewModel SearchViewModel { get; }
        GridLength SearchViewWidth { get; set; }
        ObservableCollection<IPdfDocumentViewModel> OpenDocuments { get; }
        IPdfDocumentViewModel CurrentDocument { get; set; }
        IBookmarkViewModel CurrentBookmark { get; set; }
        ISearchResultItemViewModel CurrentSearchResult { get; set; }
        void OpenDocument(string path);
        ICommand CloseDocumentCommand { get; }
        ICommand SaveDocumentAsCommand { get; }
        void SetBookmarksViewWidth(int value);
        void SetSearchViewWidth(int value);
    }
}
