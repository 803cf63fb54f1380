// Written for this build from its callers (PdfViewerXmlSettingsFileManager, SingleInstanceApplication): the layout part of
// the settings file (the xsd-generated classes beside PdfViewerSettingsLayoutSettingsMainViewLayoutSettings were not shipped).
namespace Aldario.PdfViewer.WpfApp.Settings.XmlModel
{
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class PdfViewerSettingsLayoutSettings
	{
		public PdfViewerSettingsLayoutSettingsMainViewLayoutSettings MainViewLayoutSettings { get; set; }
	}
}
