/*
 * Serves as the base for the compile validators: subclasses decide which devices they accept and
 * what to validate. This class adds a match helper that can also require the root controller to
 * belong to a given device series. It also provides the lookup of the built-in IO node that
 * messages are attached to.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    abstract class DeviceValidator : ICompileValidator
    {
        #region Member Functions
        public abstract MatchCode GetMatch(IDeviceIdentification id);

        public abstract bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result);
        #endregion

        #region Protected Functions
        /// <summary>
        /// Returns Unknown for a null device or one the subclass rejects. An empty series accepts
        /// any matched device; otherwise the root controller's identification must match the
        /// series.
        /// </summary>
        protected MatchCode GetMatch(IDeviceObject deviceObject, string deviceSeries)
        {
            if (deviceObject == null)
            {
                return MatchCode.Unknown;
            }

            if (GetMatch(deviceObject.DeviceIdentification) == MatchCode.Unknown)
            {
                return MatchCode.Unknown;
            }

            if (string.IsNullOrEmpty(deviceSeries))
            {
                return MatchCode.Common;
            }

            // check whether device is same device series.
            IDeviceObject rootDevice = APEnvironment.PSHelper.GetRootController(deviceObject.MetaObject.ObjectGuid,
                deviceObject.MetaObject.ProjectHandle);
            if (APEnvironment.DeviceTypeHelper.IsSameDevice(rootDevice.DeviceIdentification, deviceSeries))
            {
                return MatchCode.Common;
            }

            return MatchCode.Unknown;
        }

        /// <summary>
        /// Walks from the device's own node up through its parents until it reaches a built-in IO
        /// node, so a nested device resolves to that ancestor. It returns null when the device is
        /// null or no ancestor qualifies.
        /// </summary>
        protected virtual IPSNode GetHsioNode(IDeviceObject deviceObj)
        {
            if (deviceObj == null)
            {
                return null;
            }

            IPSNode psNode = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            while (psNode != null && !Utilities.IsBuiltInIo(psNode.ProjectHandle, psNode.ObjectGuid))
            {
                psNode = psNode.ParentNode;
            }

            return psNode;
        }
        #endregion
    }
}
