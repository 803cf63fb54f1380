/*
 * Validates controller devices. GetMatch claims any identification the shared helper classifies as
 * a controller, and the validation hooks then decide whether a compile, a connect or a connection
 * removal may go ahead. Each hook returns its verdict as a bool.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Validator;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{B09F906D-D382-42E2-BCAA-B737AA3FF571}")]
    public class ControllerValidator : ICompileValidator,
        IBeforeConnectValidator,
        IBeforeRemoveConnectValidator
    {
        /// <summary>
        /// Read from the environment on every access rather than stored.
        /// </summary>
        protected IDiaDeviceManager DeviceMgr
        {
            get { return APEnvironment.DeviceMgr; }
        }

        public MatchCode GetMatch(IDeviceIdentification id)
        {
            if (!ValidationHelper.IsController(id, DeviceMgr))
                return MatchCode.Unknown;
            return MatchCode.Device;
        }

        [ValidatorMethod(ValidatorMethodIdentifier.CONTROLLER_NODE_COMPILE)]
        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            return true;
        }

        public bool ValidateBeforeConnect(
            IDevice device, IConnection connection, string targetFieldbusName, IValidationResult result)
        {
            // A refused connect always returns false, but the error message is added only when the
            // target fieldbus can be found by name to be named in it.
            if (!ValidationHelper.CanConnect(device, connection, targetFieldbusName))
            {
                IFieldbus fieldbus = DeviceMgr.FindFieldbus(targetFieldbusName);

                if (fieldbus != null)
                {
                    var message = string.Format(Resource.CANNOTCONNECTTOFIELDBUS, device.DisplayName, fieldbus.DisplayName);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, message);
                }

                return false;
            }

            return true;
        }

        public bool ValidateBeforeRemoveConnect(
            IDevice device, string connectionInfoId, IValidationResult result)
        {
            // Removing the connection is allowed only if its slaves can be reconnected; a refusal
            // here adds no message to the result.
            return ValidationHelper.SlavesCanReConnect(connectionInfoId);
        }
    }
}
