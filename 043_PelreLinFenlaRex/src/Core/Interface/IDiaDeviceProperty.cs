using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Dia device peoperty
    /// </summary>
    public interface IDiaDeviceProperty : IDiaSharedDeviceProperty
    {
        /// <summary>
        /// Device Id
        /// </summary>
        IDiaDeviceIdentification Id { get; }

        /// <summary>
        /// Compatiable version
        /// </summary>
        string CompatibleVersion { get; }

        /// <summary>
        /// product name (cat-general)
        /// </summary>
        string ProductName { get; }

        /// <summary>
        /// device type (gsd)
        /// ?used to get deviceids, but not 100% sure.
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Default instance name (cat-general)
        /// </summary>
        string DefaultInstanceName { get; }

        /// <summary>
        ///  vendor name (customized)
        /// </summary>
        string VendorName { get; }

        /// <summary>
        /// product information from db/xml file (cat-general)
        /// </summary>
        string Description { get; }

        /// <summary>
        /// user can hide the device in catalog (by property page) (customized)
        /// </summary>
        bool HideInCatalogue { get; }

        /// <summary>
        /// is installed
        /// </summary>
        bool IsInstalled { get; set; }

        /// <summary>
        /// Get the shared interface 
        /// </summary>
        IDiaSharedDeviceProperty Shared { get; }

        /// <summary>
        /// Get default device by giving fieldbus type
        /// </summary>
        /// <param name="fieldbusType"></param>
        /// <returns></returns>
        IDeviceIdentification GetDefaultDevice(FBusType fieldbusType);
    }

    /// <summary>
    /// Factory to new IDiaDeviceIdentification
    /// </summary>
    public interface IDiaDevicePropertyFactory
    {
        /// <summary>
        /// Create device description
        /// </summary>
        /// <param name="id">identification</param>
        /// <returns></returns>
        IDiaDeviceProperty Create(IDiaDeviceIdentification id);
    }
}
