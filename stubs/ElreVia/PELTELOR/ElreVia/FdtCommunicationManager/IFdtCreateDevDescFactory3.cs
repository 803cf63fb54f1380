// Stand-in of the host (IDE core) type IFdtCreateDevDescFactory3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>A converter factory that makes device descriptions of FDT device type managers (implemented by FDT plug-ins).</summary>
    public interface IFdtCreateDevDescFactory3 : IFdtCreateDevDescFactory2
    {
        /// <summary>The DTM parameter document changed so that it sets the new bus address (empty when the factory does not).</summary>
        string GetXmlForSettingNewBusAddress(XmlDocument dtmParameterXml, string stNewBusAddress);

        /// <summary>Makes the device description of the device type (at the index) of a DTM catalogue entry; null when none is made.</summary>
        IDeviceIdentification AddDtmToDeviceRepository(object info, int nDeviceTypeIndex, string stPath);

        bool CreateDeviceParameters(XmlDocument xml, int nProjectHandle, Guid objectGuid, List<XmlDocument> xmlProcessChannels);

        /// <summary>Whether the factory supports the protocols a DTM requires (a list of protocol ids or of catalogue protocol entries).</summary>
        FdtProtocolSupport CheckRequiredProtocols(object info);
    }
}
