/*
 * Plugs into compilation as a validator for EtherCAT axis devices. GetMatch claims a device only
 * when its identification is recognised as an EtherCAT axis. After compilation,
 * ValidateAfterCompile runs the mechanism, position-limit and scaling checks on the device object.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.CoreCompileService;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Help;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.SoftMotionAxis.Common;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis
{
    [TypeGuid("{8e0ab8d1-39f9-4383-a8ef-50e6e08b5779}")]
    public class Validator:CompileValidatorBase
    {
        /// <summary>
        /// The result is Device only for a non-null id that DeviceMatcher accepts as an EtherCAT
        /// axis; every other case yields Unknown.
        /// </summary>
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            if (id == null)
                return MatchCode.Unknown;

            if (!DeviceMatcher.Instance.IsECATAxis(id))
                return MatchCode.Unknown;

            return MatchCode.Device;
        }

        /// <summary>
        /// A null device passes. The three checks are chained with &amp;&amp;, so the first check
        /// that returns false skips the remaining ones and ends validation with false.
        /// </summary>
        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            if (deviceObj == null)
                return true;

            return ValidateMechanismSettings(deviceObj, result) &&
                    ValidatePositionLimit(deviceObj.MetaObject.ObjectGuid, result, -1L, AX3EtherCATSoftMotionAxisType.LIMIT_POSITIVE_ID, AX3EtherCATSoftMotionAxisType.LIMIT_NEGATIVE_ID) &&
                    ValidateScalingIncs(deviceObj, result);
        }
        
    }
}
