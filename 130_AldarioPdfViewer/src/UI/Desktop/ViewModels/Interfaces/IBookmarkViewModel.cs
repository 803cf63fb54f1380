/*
 * Describes one node of a bookmark tree: its underlying PDF bookmark model and its child nodes,
 * which can nest to any depth.
 */
using System.Collections.ObjectModel;
using Aldario.Common.NotifyPropertyChanged;
using Aldario.PdfViewer.UI.Desktop.Models.Layouts.Interfaces;

namespace Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces
{
    public interface IBookmarkViewModel : INPCBase
    {
        Models.PdfBookmarkModel PdfBookmarkModel { get; }
        ObservableCollection<IBookmarkViewModel> BookmarkViewModels { get; }
    }
}
