using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    /// <summary>
    /// Verify that the slave meets the conditions required by the axis.
    /// </summary>
    public interface IDeviceChecker
    {
        /// <summary>
        /// This value will ultimately be passed into the information panel.
        /// </summary>
        string CheckPoint { get; }

        /// <summary>
        /// Checks whether the slave can satisfy the axis usage requirement.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        MatchCode GetMatch(IDeviceIdentification id);

        /// <summary>
        /// Checks whether the configured parameters are correct.
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <param name="axisObject"></param>
        /// <param name="sdoList"></param>
        /// <param name="result"></param>
        /// <returns>If it returns true, the check will be stopped and no more check will be performed.
        /// Otherwise continues to check until all DeviceChecker have executed.</returns>
        bool Execute(IDeviceObject deviceObject, IDeviceObject axisObject, IList<ISDOData> sdoList, IValidationResult result);
    }
}
