// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The proxy of an FDT 1.2 DTM: its FDT object, bus addresses, process channels, instance data and reports.</summary>
    public interface IFDT12xDTMProxy : IDTMProxy
    {
        /// <summary>The DTM object (it implements the FDT 1.2 DTM interfaces, e.g. Jigfdt.Fdt100.IDtmParameter).</summary>
        object FDTDTM { get; }

        BusAddressCollection BusAddress { get; }

        void SetBusAddress(bool bValidateOnly, BusAddress busAddress);

        bool HasProcessChannels { get; }

        IProcessChannelProxyList ProcessChannels { get; }

        /// <summary>The instance data the DTM offers (an item selection list).</summary>
        FDTXmlDocument DTMInstanceDataList { get; }

        FDTXmlDocument ReadDTMInstanceData(DTMItemSelectionListXml selection);

        FDTXmlDocument WriteDTMInstanceData(DTMItemListXml items);

        /// <summary>Makes the report of the id into the folder; the file name.</summary>
        string GetReport(string reportId, Uri directory);

        /// <summary>Makes the documentation of the function with the style sheet into the folder; the file name.</summary>
        string GetReport(int functionId, Uri directory, string xslStyleSheet);
    }
}
