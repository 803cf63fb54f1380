/*
 * Holds the bookmarks and search pane widths as whole numbers for storage.
 */
namespace Aldario.PdfViewer.UI.Desktop.Models.Layouts.Interfaces
{
    public interface IMainViewLayoutModel
    {
        int BookmarksViewWidth { get; set; }
        int SearchViewWidth { get; set; }
    }
}
