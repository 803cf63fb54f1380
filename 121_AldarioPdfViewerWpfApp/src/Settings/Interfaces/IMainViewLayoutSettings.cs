/*
 * Widths of the bookmarks and search views, as held in settings.
 */
namespace Aldario.PdfViewer.WpfApp.Settings.Interfaces
{
	public interface IMainViewLayoutSettings
	{
		int BookmarksViewWidth { get; set; }
		int SearchViewWidth { get; set; }
	}
}
