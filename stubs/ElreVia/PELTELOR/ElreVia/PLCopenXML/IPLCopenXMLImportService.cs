// Stand-in of the host (IDE core) type IPLCopenXMLImportService of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host (no import service is registered in the stand-in).
using System;
using System.IO;

namespace PELTELOR.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLImportService
    {
        IPLCopenXMLFile Open(Stream stream);

        void Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IPLCopenXMLObject[] objects, bool bReplaceAll, IPLCopenXMLImportReporter reporter);
    }
}
