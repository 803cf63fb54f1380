/*
 * Describes the bookmark panel: its top-level bookmark nodes, the selected node, and a link back
 * to the main view model.
 */
using System.Collections.ObjectModel;
using Aldario.Common.NotifyPropertyChanged;

namespace Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces
{
    public interface IBookmarksViewModel : INPCBase
    {
        IMainViewModel MainViewModel { get; }
        ObservableCollection<IBookmarkViewModel> BookmarkViewModels { get; }
        IBookmarkViewModel SelectedBookmarkViewModel { get; set; }
    }
}
