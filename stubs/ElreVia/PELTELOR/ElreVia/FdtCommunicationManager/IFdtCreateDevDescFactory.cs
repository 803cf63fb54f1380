// Stand-in of the host (IDE core) type IFdtCreateDevDescFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>The bus address handling of the devices of one bus category whose descriptions an FDT plug-in makes.</summary>
    public interface IFdtCreateDevDescFactory
    {
        /// <summary>The FDT protocol id of the bus category.</summary>
        Guid GetBusCategory { get; }

        /// <summary>Whether this factory is the one that installs DTMs of its bus category.</summary>
        bool IsPrimaryFactory { get; }

        /// <summary>The name of the bus address on this bus.</summary>
        string BusSpecificAddressName { get; }

        bool ValidateBusAddress(string stBusAddress);

        void SetBusAddressToDeviceObject(IParameterSet2 paramSet, string stBusAddress);

        string GetCurrentBusAddressFromDeviceObject(int nProjectHandle, Guid objectGuid);

        string ParseBusAddressFromParameterXml(XmlDocument dtmParameterXml);
    }
}
