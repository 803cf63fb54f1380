// Stand-in of the host (IDE core) type IPLCopenXMLBodyExporter of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Xml;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.PLCopenXML
{
    /// <summary>A plug-in that writes the body of a POU (its implementation object) as PLCopen XML.</summary>
    public interface IPLCopenXMLBodyExporter
    {
        bool CanExportBody(int nProjectHandle, Guid objectGuid, IImplementationObject implObj);

        bool ExportBody(XmlWriter writer, int nProjectHandle, Guid objectGuid, IImplementationObject implObj, IPLCopenXMLExportReporter reporter);
    }
}
