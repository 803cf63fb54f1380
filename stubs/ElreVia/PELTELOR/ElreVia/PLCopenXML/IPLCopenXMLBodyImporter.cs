// Stand-in of the host (IDE core) type IPLCopenXMLBodyImporter of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.PLCopenXML
{
    /// <summary>A plug-in that reads the body of a POU (e.g. an FBD or LD element) into an implementation object.</summary>
    public interface IPLCopenXMLBodyImporter
    {
        bool CanImportBody(XmlElement element, IObject owningObject);

        IImplementationObject ImportBody(XmlElement element, IObject owningObject, IPLCopenXMLImportReporter reporter);
    }
}
