/*
 * Keeps the top-level bookmark list in step with the main view model's current document. It
 * listens to PropertyChanged, and whenever CurrentDocument changes it clears the list and rebuilds
 * it from that document's bookmarks, each of which builds its own subtree. The constructor runs
 * the same handler once so the list matches whatever document is current at construction. The
 * selected bookmark is held separately and is not cleared by a rebuild.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Aldario.Common.NotifyPropertyChanged;
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;

namespace Aldario.PdfViewer.UI.Desktop.ViewModels
{
    public class BookmarksViewModel : NPCBase, IBookmarksViewModel
    {
        private IBookmarkViewModel _selectedBookmarkViewModel;
        public BookmarksViewModel(IMainViewModel mainViewModel)
        {
            MainViewModel = mainViewModel;
            BookmarkViewModels = new ObservableCollection<IBookmarkViewModel>();
            MainViewModel.PropertyChanged += mainViewModelPropertyChanged;
            // Runs the CurrentDocument case directly, because no change event fires for the value
            // present at subscription time.
            handleMainViewModelPropertyChanged(nameof(MainViewModel.CurrentDocument));
        }
        
        private void mainViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            handleMainViewModelPropertyChanged(e.PropertyName);
        }

        private void handleMainViewModelPropertyChanged(string propertyName)
        {
            // Only a CurrentDocument change triggers work; every other property name is ignored.
            switch (propertyName)
            {
                case nameof(MainViewModel.CurrentDocument):
                    updateBookmarks();
                    break;
            }
        }

        private void updateBookmarks()
        {
            // Clearing first means a null document, or one without a loaded PdfDocument, leaves an
            // empty list.
            BookmarkViewModels.Clear();
            if (MainViewModel.CurrentDocument?.PdfDocumentModel?.PdfDocument != null)
            {
                var bookmarksViewModels = MainViewModel.CurrentDocument?.PdfDocumentModel?.PdfDocument.Bookmarks.Select(bookmark => new BookmarkViewModel(new Models.PdfBookmarkModel(bookmark)));
                foreach (var bookmarksViewModel in bookmarksViewModels)
                {
                    BookmarkViewModels.Add(bookmarksViewModel);
                }
            }
        }

        public IMainViewModel MainViewModel { get; }
        public ObservableCollection<IBookmarkViewModel> BookmarkViewModels { get; }

        public IBookmarkViewModel SelectedBookmarkViewModel
        {
            get
            {
                return _selectedBookmarkViewModel;
            }
            set
            {
                SetProperty(ref _selectedBookmarkViewModel, value);
            }
        }
    }
}
