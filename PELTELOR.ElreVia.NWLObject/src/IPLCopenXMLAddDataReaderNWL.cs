// Written for this build: the network object plug-in's own IPLCopenXMLAddDataReaderNWL (not shipped), with only the members its callers use.
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>A plug-in that reads its own data from the elements of imported FBD and LD bodies into the items made of them.</summary>
    public interface IPLCopenXMLAddDataReaderNWL
    {
        void ReadAddDataObjectFBDBody(IData[] data, INWLItem item, IPLCopenXMLImportReporter reporter);

        void ReadAddDataObjectLDBody(IData[] data, INWLItem item, IPLCopenXMLImportReporter reporter);
    }
}
