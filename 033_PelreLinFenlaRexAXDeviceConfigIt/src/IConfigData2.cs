using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    /// <summary>
    /// Second version of the config data, with some new interface
    /// </summary>
    public interface IConfigData2 : IConfigData
    {
        /// <summary>
        /// Device associations that apply when this device is updated.
        /// </summary>
        IList<IDeviceAssociation> GetDeviceUpdateAssociationList(IDeviceObject16 deviceObject);
    }
}
