/*
 * Plain holder for the bookmarks and search pane widths as whole numbers.
 */
using Aldario.PdfViewer.UI.Desktop.Models.Layouts.Interfaces;

namespace Aldario.PdfViewer.UI.Desktop.Models.Layouts
{
    public class MainViewLayoutModel : IMainViewLayoutModel
    {
        public int BookmarksViewWidth { get; set; }
        public int SearchViewWidth { get; set; }
    }
}
