// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A test report that can save itself.</summary>
    [ReleasedInterface]
    public interface ITestReport2 : ITestReport
    {
        /// <summary>The folder the report's referenced files are relative to.</summary>
        string BaseDirectory { get; set; }
        System.Xml.XmlDocument Save();
        void Export(string stFile, OpenFileStream openFileStream, bool bOverwrite);
        void ExportAsHtml(string stFile, OpenFileStream openFileStream, bool bOverwrite);
    }
}
