/*
 * Loads, saves and creates the XML settings document, stored as Settings.xml in the folder given
 * by getFolder. Load returns null when the file does not exist. Save creates the folder if needed,
 * then writes the whole document. Create builds a document whose layout and main-view nodes
 * already exist, so callers can fill in the widths without null checks.
 */
using System;
using System.IO;

using Aldario.Common.XmlUtilities;
using Aldario.PdfViewer.WpfApp.Settings.XmlModel;

namespace Aldario.PdfViewer.WpfApp.Settings
{
	public class PdfViewerXmlSettingsFileManager
	{
		public PdfViewerSettings Load()
		{
			string folder = getFolder();
			string filePath = getFilePath(folder);

			if (File.Exists(filePath))
			{
				// Deserialization errors are not caught here and pass to the caller.
				PdfViewerSettings pdfViewerXmlSettings = XmlDeSerializer.XMLDeserializeFile<PdfViewerSettings>(filePath);

				return pdfViewerXmlSettings;
			}
			else
			{
				return null;
			}
		}

		public void Save(PdfViewerSettings pdfViewerSettings)
		{
			string folder = getFolder();

			// Makes sure the folder exists before the first write.
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}

			string filePath = getFilePath(folder);

			XmlDeSerializer.XMLSerializeToFile(filePath, pdfViewerSettings);
		}

		public PdfViewerSettings Create()
		{
			return new PdfViewerSettings()
			{
				LayoutSettings = new PdfViewerSettingsLayoutSettings()
				{
					MainViewLayoutSettings = new PdfViewerSettingsLayoutSettingsMainViewLayoutSettings()
				}
			};
		}

		private static string getFilePath(string folder)
		{
			return Path.Combine(folder, "Settings.xml");
		}

		/// <summary>
		/// Per-user roaming application data, under ALDARIO\PdfViewer.
		/// </summary>
		private static string getFolder()
		{
			string specialFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

			return Path.Combine(specialFolderPath, "ALDARIO", "PdfViewer");
		}
	}
}
