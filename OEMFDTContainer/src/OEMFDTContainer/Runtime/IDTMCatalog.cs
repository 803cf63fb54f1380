// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The frame's catalogue of installed DTMs (read from the environment's catalogue record, renewed by Update).</summary>
    public interface IDTMCatalog : IDisposable
    {
        DTMCatalogEvents Events { get; }

        /// <summary>Whether the installed DTMs differ from those the catalogue holds.</summary>
        bool DTMInstallationChanged { get; }

        /// <summary>Looks for the installed DTMs again; raises FoundDtm for each, Progress, and Updated at the end.</summary>
        void Update();

        /// <summary>Writes the catalogue to the environment's catalogue record.</summary>
        void Save();

        /// <summary>The DTMs whose program id and name contain the texts (empty texts: all).</summary>
        DtmInfoEntry[] DTMInfoQuery(string progId, string name);

        /// <summary>The device types whose DTM program id and name contain the texts (empty texts: all).</summary>
        DeviceTypeInfoEntry[] DeviceTypeQuery(string progId, string name);

        /// <summary>The data set formats whose id and name contain the texts (empty texts: all).</summary>
        DataSetFormatEntry[] DataSetFormatQuery(string id, string name);
    }
}
