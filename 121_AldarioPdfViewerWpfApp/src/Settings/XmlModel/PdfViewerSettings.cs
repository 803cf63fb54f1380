// Written for this build from its callers (PdfViewerXmlSettingsFileManager, SingleInstanceApplication): the root of the
// settings file (the xsd-generated classes beside PdfViewerSettingsLayoutSettingsMainViewLayoutSettings were not shipped).
namespace Aldario.PdfViewer.WpfApp.Settings.XmlModel
{
	/// <summary>
	/// The settings file: &lt;PdfViewerSettings&gt;&lt;LayoutSettings&gt;&lt;MainViewLayoutSettings&gt;
	/// with the panel widths.
	/// </summary>
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public class PdfViewerSettings
	{
		public PdfViewerSettingsLayoutSettings LayoutSettings { get; set; }
	}
}
