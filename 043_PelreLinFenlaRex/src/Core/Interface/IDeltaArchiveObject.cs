using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface.Archive;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// IDeltaArchiveObject
    /// Container for the config data. It will be stored in the crr or cmpd file.
    /// </summary>
    public interface IDeltaArchiveObject : IObject
    {
        /// <summary>
        /// Fieldbus list
        /// </summary>
        List<IFieldbusArchive> FieldbusArchives { get; set; }

        /// <summary>
        /// Device list
        /// </summary>
        List<IDeviceArchive> DeviceArchives { get; set; }

        /// <summary>
        /// Bridge Archive List
        /// </summary>
        List<IBridgeArchive> BridgeArchives { get; set; }

        /// <summary>
        ///  Interface Archive List
        /// </summary>
        List<IPortArchive> PortArchives { get; set; }

        /// <summary>
        /// Get the product version
        /// diff with IProductStorage.ProductVersion() which get the old pjt version  
        /// </summary>
        string ProductVersion { get; }
    }
}
