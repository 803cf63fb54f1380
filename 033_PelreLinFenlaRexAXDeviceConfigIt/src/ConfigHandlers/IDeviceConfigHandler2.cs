using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers
{
    /// <summary>
    /// Handler that validates one operation in the context of its whole group.
    /// </summary>
    public interface IDeviceConfigHandler2 : IDeviceConfigHandler
    {
        /// <summary>
        /// A new validation method, with a group operation list and an operation index
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <param name="groupOpList"></param>
        /// <param name="opIndex"></param> 
        /// <param name="result"></param>
        void Validate(IDeviceObject16 deviceObject, IEnumerable<IConfigOperation> groupOpList, int opIndex, IValidationResult result);
    }
}
