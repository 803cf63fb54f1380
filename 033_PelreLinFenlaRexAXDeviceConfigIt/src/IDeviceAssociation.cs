using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    /// <summary>
    /// Device association, maps a list of target operation to devices
    /// </summary>
    public interface IDeviceAssociation
    {
        /// <summary>
        /// Operations to run for any of the listed controllers.
        /// </summary>
        IEnumerable<IConfigOperation> TargetOperations { get; }
        /// <summary>
        /// Controllers this association applies to.
        /// </summary>
        IEnumerable<IDeviceObjectInfo> Controllers { get; }
    }
}
