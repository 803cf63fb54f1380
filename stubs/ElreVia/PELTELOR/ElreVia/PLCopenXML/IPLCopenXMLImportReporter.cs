// Stand-in of the host (IDE core) type IPLCopenXMLImportReporter of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PLCopenXML
{
    /// <summary>Takes the errors and warnings of a PLCopen XML import.</summary>
    public interface IPLCopenXMLImportReporter
    {
        void ReportError(string stMessage);

        void ReportWarning(string stMessage);
    }
}
