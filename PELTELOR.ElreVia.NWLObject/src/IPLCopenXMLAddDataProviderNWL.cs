// Written for this build: the network object plug-in's own IPLCopenXMLAddDataProviderNWL (not shipped), with only the members its callers use.
using System;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>A plug-in that adds its own data to the elements of exported FBD and LD bodies (for an item, or for a named element).</summary>
    public interface IPLCopenXMLAddDataProviderNWL
    {
        IData[] GetAddDataObjectFBDBody(string stElement, int nProjectHandle, Guid objectGuid, INWLItem item, IPLCopenXMLExportReporter reporter);

        IData[] GetAddDataObjectFBDBody(string stElement, int nProjectHandle, Guid objectGuid, string stItem, IPLCopenXMLExportReporter reporter);

        IData[] GetAddDataObjectLDBody(string stElement, int nProjectHandle, Guid objectGuid, INWLItem item, IPLCopenXMLExportReporter reporter);

        IData[] GetAddDataObjectLDBody(string stElement, int nProjectHandle, Guid objectGuid, string stItem, IPLCopenXMLExportReporter reporter);
    }
}
