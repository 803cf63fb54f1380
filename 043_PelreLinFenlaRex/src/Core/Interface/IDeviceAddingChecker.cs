using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Device Adding Checker Rule Interface
    /// </summary>
    public interface IDeviceAddingChecker
    {
        /// <summary>
        /// Get the match result of added devices
        /// </summary>
        /// <param name="ids">device ids</param>
        /// <returns>match result</returns>
        MatchCode GetMatch(IEnumerable<IDeviceIdentification> ids);

        /// <summary>
        /// Check if the device is able to add or not
        /// </summary>
        /// <param name="devices"></param>
        /// <param name="parentNode"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        bool CheckBeforeAdd(IEnumerable<IDeviceIdentification> devices, IPSNode parentNode, IValidationResult result);
    }
}
