using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Device identification factory.
    /// </summary>
    public interface IDiaDeviceIdentificationFactory
    {
        /// <summary>
        /// type, id and version are the base ELREVIA identification fields; the remaining
        /// parameters add product data.
        /// </summary>
        IDiaDeviceIdentification Create(int type, string id, string version, ProductType productType, string productClass, string productCode, string ddfVersion);
        IDiaDeviceIdentification Create(int type, string id, string version, DeviceCategory deviceCategory, ProductType productType, string productClass, string productCode, string ddfVersion);
        /// <summary>
        /// Overloads taking moduleId return the extended identification type.
        /// </summary>
        IDiaDeviceIdentificationEx Create(int type, string id, string version, string moduleId, ProductType productType, string productClass, string productCode, string ddfVersion);
        IDiaDeviceIdentificationEx Create(int type, string id, string version, string moduleId, DeviceCategory deviceCategory, ProductType productType, string productClass, string productCode, string ddfVersion);
        /// <summary>
        /// Wraps an existing ELREVIA identification, adding a category and optionally product data.
        /// </summary>
        IDiaDeviceIdentification Create(IDeviceIdentification id, DeviceCategory deviceCategory);
        IDiaDeviceIdentification Create(IDeviceIdentification id, DeviceCategory deviceCategory, ProductType productType, string productClass, string productCode, string ddfVersion);
    }
}
