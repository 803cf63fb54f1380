using PelreLin.FenlaRex.Core.Interface;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.FenlaRex.Core
{
    /// <summary>
    /// Device Property Reader
    /// </summary>
    public interface IDevicePropertyReader
    {
        /// <summary>
        /// Get all the devices from the XML_Repository: DeviceRepository.xml
        /// </summary>
        bool GetAllDevices(ref IList<IDiaDeviceProperty> allDevices);

        /// <summary>
        /// Get all the adapters from the XML_Repository: DeviceRepository.xml
        /// </summary>
        bool GetAllAdapters(ref IList<IDiaFieldbusAdapterProperty2> allAdapters);
    }
}
