/*
 * Checks that an encoder type selection SDO holds a value defined for the drive family. The check
 * runs only when the axis connector reports an encoder as connected. Check rejects SDOs that
 * failed the common cases and passes the first value to IsEncoderSelectionTypeDefined, which
 * EncoderInputTypeChecker also reuses.
 */
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Constant;
using PelreLin.FenlaRex.SoftMotionAxis.DeviceConfig;
using System.Globalization;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{81178A65-BB94-470F-9654-FE47A4468D55}")]
    internal class EncoderTypeSelectionChecker : SDOCheckerBase
    {
        public override string CheckPoint
        {
            get
            {
                return "IsEncoderTypeSelectionDefined";
            }
        }

        /// <summary>
        /// Overrides the base PreCheck without calling it, so _driveObject and _axisObject stay
        /// unset for this checker and its subclass.
        /// </summary>
        public override bool PreCheck(IDeviceObject driveObject, IDeviceObject axisObject, IPreCondition preCondition)
        {
            return ValidatorUtility.IsEncoderConnectedYes(Utility.GetConnector(axisObject, Constants.AXIS_CONNECTOR_ID));
        }

        public override bool Check(IDeviceObject deviceObject, ISDOData sdo, ICheckPoint checkCase, IValidationResult result)
        {
            // A failed common case returns false without adding a message of its own.
            if (!sdo.CommonCasePassed)
            {
                return false;
            }

            if (!IsEncoderSelectionTypeDefined(deviceObject, sdo.ValueList[0]))
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SDO_VALUE_INVALID, sdo.SDOName, sdo.Index, sdo.SubIndex);
                APEnvironment.ValidationHelper.AddMessage(result, checkCase.CaseSeverity, message, deviceObject.MetaObject.ObjectGuid, Constants.COE_EDITOR_INDEX);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the selection as an invariant-culture integer and tests it against the enum of
        /// the first matching device constant: DML_MS300_VEL_DRIVE, then DML_MH300_VEL_DRIVE, then
        /// either C2000 constant. A device that matches none accepts every value. Example: on a
        /// DML_MH300_VEL_DRIVE device, "7" is valid only if 7 is a member of
        /// EncoderTypeSelectionsItemsMH300.
        /// </summary>
        protected bool IsEncoderSelectionTypeDefined(IDeviceObject deviceObject, string encoderSelectionStr)
        {
            IDeviceIdentification deviceIdentification = deviceObject.DeviceIdentification;
            int selectionValue = System.Convert.ToInt32(encoderSelectionStr, CultureInfo.InvariantCulture);

            if (EditorConfigData.ConfigData.CanMatchDevice(deviceIdentification, Constants.DML_MS300_VEL_DRIVE))
            {
                return System.Enum.IsDefined(typeof(EncoderTypeSelectionItemsMS300), selectionValue);
            }
            else if (EditorConfigData.ConfigData.CanMatchDevice(deviceIdentification, Constants.DML_MH300_VEL_DRIVE))
            {
                return System.Enum.IsDefined(typeof(EncoderTypeSelectionsItemsMH300), selectionValue);
            }
            else if (EditorConfigData.ConfigData.CanMatchDevice(deviceIdentification, Constants.DML_C2000_POS_DRIVE) || EditorConfigData.ConfigData.CanMatchDevice(deviceIdentification, Constants.DML_C2000_VEL_DRIVE))
            {
                return System.Enum.IsDefined(typeof(EncoderTypeSelectionsEnumItems), selectionValue);
            }

            return true;
        }
    }
}
