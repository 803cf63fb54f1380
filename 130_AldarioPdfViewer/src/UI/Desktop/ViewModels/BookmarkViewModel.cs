/*
 * Mirrors a bookmark tree as view models. The constructor wraps each child bookmark in a new
 * BookmarkViewModel, which wraps its own children, so the whole subtree is built eagerly once and
 * is not refreshed afterwards.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Aldario.Common.NotifyPropertyChanged;
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;

namespace Aldario.PdfViewer.UI.Desktop.ViewModels
{
    public class BookmarkViewModel : NPCBase, IBookmarkViewModel
    {
        public BookmarkViewModel(Models.PdfBookmarkModel pdfBookmarkModel)
        {
            PdfBookmarkModel = pdfBookmarkModel;
            // The collection constructor enumerates the Select at once, so the recursion runs
            // here, as deep as the bookmarks are nested.
            BookmarkViewModels = new ObservableCollection<IBookmarkViewModel>(
                PdfBookmarkModel.PdfBookmark.Childs.Select(bookmarkChild => new BookmarkViewModel(new Models.PdfBookmarkModel(bookmarkChild))));
        }
        public Models.PdfBookmarkModel PdfBookmarkModel { get; }
        public ObservableCollection<IBookmarkViewModel> BookmarkViewModels { get; }
    }
}
