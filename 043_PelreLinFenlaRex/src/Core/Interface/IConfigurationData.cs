using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Config elements for saving and loading
    /// </summary>
    public interface IConfigurationData
    {
        /// <summary>
        /// Project version
        /// </summary>
        string ProjectVersion { get; }

        /// <summary>
        /// List of fieldbus
        /// </summary>
        List<IFieldbus> FieldbusList { get; }

        /// <summary>
        /// List of devices
        /// </summary>
        List<IDevice> DeviceList { get; }
    }
}
