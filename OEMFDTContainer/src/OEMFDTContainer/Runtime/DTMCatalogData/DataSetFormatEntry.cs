// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Collections.Generic;

namespace OEMFDTContainer.Runtime.DTMCatalogData
{
    /// <summary>A data set format of the catalogue and the device types that use it (as their current format).</summary>
    public class DataSetFormatEntry
    {
        public DataSetFormatEntry(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        internal List<DeviceTypeInfoEntry> Users { get; } = new List<DeviceTypeInfoEntry>();

        public DeviceTypeInfoEntry[] DeviceTypesUsingFormat
        {
            get { return Users.ToArray(); }
        }
    }
}
