/*
 * Plain in-memory holder of the two view widths, with no range checks.
 */
using Aldario.PdfViewer.WpfApp.Settings.Interfaces;

namespace Aldario.PdfViewer.WpfApp.Settings
{
	internal class MainViewLayoutSettings : IMainViewLayoutSettings
	{
		public int BookmarksViewWidth { get; set; }
		public int SearchViewWidth { get; set; }
	}
}
