/*
 * Copies the two view widths between the settings object and the layout model, with one method per
 * direction. Each method throws if its destination is null. If the source is null, it does nothing
 * and leaves the destination's widths unchanged.
 */
using System;

using Aldario.PdfViewer.UI.Desktop.Models.Layouts;
using Aldario.PdfViewer.UI.Desktop.Models.Layouts.Interfaces;
using Aldario.PdfViewer.WpfApp.Settings.Interfaces;

namespace Aldario.PdfViewer.WpfApp.Settings
{
	public class PdfViewerSettingsManager
	{
		public void ApplySettings(IMainViewLayoutSettings settings, IMainViewLayoutModel layout)
		{
			if (layout == null) throw new ArgumentNullException(nameof(layout));

			if (settings != null)
			{
				layout.SearchViewWidth = settings.SearchViewWidth;
				layout.BookmarksViewWidth = settings.BookmarksViewWidth;
			}
		}
		
		public void ApplyLayout(IMainViewLayoutModel layout, IMainViewLayoutSettings settings)
		{
			if (settings == null) throw new ArgumentNullException(nameof(settings));

			if (layout != null)
			{
				settings.SearchViewWidth = layout.SearchViewWidth;
				settings.BookmarksViewWidth = layout.BookmarksViewWidth;
			}
		}
	}
}
