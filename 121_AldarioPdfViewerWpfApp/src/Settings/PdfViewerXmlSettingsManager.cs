/*
 * Copies the two view widths between the XML main-view node and the in-memory settings, with one
 * method per direction. In both methods the first parameter is the source. A null destination
 * throws, and a null source leaves the destination unchanged.
 */
using System;

using Aldario.PdfViewer.WpfApp.Settings.Interfaces;
using Aldario.PdfViewer.WpfApp.Settings.XmlModel;

namespace Aldario.PdfViewer.WpfApp.Settings
{
	public class PdfViewerXmlSettingsManager
	{
		public void ApplyXmlSettings(PdfViewerSettingsLayoutSettingsMainViewLayoutSettings xmlSettings, IMainViewLayoutSettings settings)
		{
			if (settings == null) throw new ArgumentNullException(nameof(settings));

			if (xmlSettings != null)
			{
				settings.SearchViewWidth = xmlSettings.SearchViewWidth;
				settings.BookmarksViewWidth = xmlSettings.BookmarksViewWidth;
			}
		}

		public void ApplySettings(IMainViewLayoutSettings settings, PdfViewerSettingsLayoutSettingsMainViewLayoutSettings xmlSettings)
		{
            if (xmlSettings == null) throw new ArgumentNullException(nameof(xmlSettings));
            
			if (settings != null)
			{
				xmlSettings.SearchViewWidth = settings.SearchViewWidth;
				xmlSettings.BookmarksViewWidth = settings.BookmarksViewWidth;
			}
		}
	}
}
