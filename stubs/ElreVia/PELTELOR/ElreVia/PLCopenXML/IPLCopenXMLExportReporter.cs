// Stand-in of the host (IDE core) type IPLCopenXMLExportReporter of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PLCopenXML
{
    /// <summary>Takes the errors of a PLCopen XML export, each for the object being written.</summary>
    public interface IPLCopenXMLExportReporter
    {
        void ReportError(int nProjectHandle, Guid objectGuid, string stMessage);
    }
}
