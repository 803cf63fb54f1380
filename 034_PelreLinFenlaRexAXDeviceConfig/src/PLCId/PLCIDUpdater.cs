/*
 * After a controller device is updated, copies the long parameter PROJECT_ID_PARAM_ID from the
 * original device object onto the updated one so the ID carries over. It proceeds only when both
 * objects exist, ProjectIdService supports both, the service reports an ID on the original, and
 * both parameter sets contain the parameter. The node's object is then fetched with
 * GetObject(true), the value is copied onto it, and the object is always handed back to the object
 * manager with a flag saying whether the copy succeeded.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.IO.Types;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Devices.Utilities;
using System;
using PELTELOR.ElreVia.Core.Objects;
using static PelreLin.FenlaRex.CommonUtilities.LoggerExtensions;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    /// <inheritdoc cref="IDeviceUpdater" />
    [TypeGuid("{4B9FD23D-2C1E-4B3D-B721-A91329DD64D3}")]
    public class PLCIDUpdater : IDeviceUpdater
    {
        /// <summary>
        /// The same parameter ID is read from the source set and written on the new object.
        /// </summary>
        private const long PROJECT_ID_PARAM_ID = 2164260864L;

        #region Implementation of IDeviceUpdater

        /// <inheritdoc />
        public DeviceCategory Category => DeviceCategory.Controller;

        /// <inheritdoc />
        public void HandleAfterUpdate(IDeviceUpdate deviceUpdate)
        {
            IDeviceObject5 sourceDeviceObject = deviceUpdate.OriginalDeviceObject;
            // Read with GetObject(false) only for the checks below; the object that is written is
            // fetched later with GetObject(true).
            IDeviceObject targetDeviceObject = deviceUpdate.Node.GetObject(false) as IDeviceObject;
            if (null == sourceDeviceObject || null == targetDeviceObject)
            {
                return;
            }

            if (!ProjectIdService.Instance.IsSupported(sourceDeviceObject) ||
                !ProjectIdService.Instance.IsSupported(targetDeviceObject))
            {
                // Skip the Device
                return;
            }

            if (!ProjectIdService.Instance.IsExists(sourceDeviceObject))
            {
                // Don't chagne the Device
                return;
            }

            if (!sourceDeviceObject.DeviceParameterSet.Contains(PROJECT_ID_PARAM_ID))
            {
                // Can't find the target LongParameter
                return;
            }

            if (!targetDeviceObject.DeviceParameterSet.Contains(PROJECT_ID_PARAM_ID))
            {
                // Can't find the target LongParameter
                return;
            }

            // Fetched only after every check passes, so the early returns above never reach
            // SetObject.
            IDeviceObject newObject = deviceUpdate.Node.GetObject(true) as IDeviceObject;
            if (null == newObject)
            {
                return;
            }

            var isObjectReplaced = false;
            try
            {
                // update the ID value from the orginal device
                IParameter sourceParameter = sourceDeviceObject.DeviceParameterSet.GetParameter(PROJECT_ID_PARAM_ID);
                // Copies the source value unchanged; an exception from either lookup or from the
                // assignment is caught and logged.
                newObject.DeviceParameterSet.GetParameter(PROJECT_ID_PARAM_ID).Value = sourceParameter.Value;
                isObjectReplaced = true;
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            }
            finally
            {
                // Runs whether or not the copy succeeded: SetObject receives true only after a
                // successful copy and false after a caught error.
                SystemInstances.ObjectMgr.SetObject(newObject.MetaObject, isObjectReplaced);
            }
        }

        #endregion Implementation of IDeviceUpdater
    }
}
