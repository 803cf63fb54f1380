/*
 * Checks that a homing-mode SDO value is a member of the homing-mode enum that fits the drive.
 * Drives that DeviceMatcher reports as ASD or DML drives with extended homing mode use
 * ExHomingMode, and all others use HomingMode. Check stores the check case in _case so that the
 * generic ValidateHomingMode can read its severity.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{61A048B6-1344-41D4-9812-E556F8B94446}")]
    internal class IsHomingModeEnumDefined : SDOCheckerBase
    {
        /// <summary>
        /// Written by Check just before it calls ValidateHomingMode, which reads the severity from
        /// it.
        /// </summary>
        private ICheckPoint _case;

        public override string CheckPoint
        {
            get
            {
                return "IsHomingModeEnumDefined";
            }
        }

        public override bool Check(IDeviceObject deviceObject, ISDOData sdo, ICheckPoint checkCase, IValidationResult result)
        {
            if (checkCase == null)
            {
                return false;
            }

            _case = checkCase;

            if (!DeviceMatcher.Instance.IsASDDriveWithExHomingMode(deviceObject) && !DeviceMatcher.Instance.IsDMLDriveWithExHomingMode(deviceObject))
            {
                return ValidateHomingMode<HomingMode>(deviceObject, sdo, result);
            }
            else
            {
                return ValidateHomingMode<ExHomingMode>(deviceObject, sdo, result);
            }
        }

        private bool ValidateHomingMode<THomingMode>(IObject deviceObject, ISDOData sdo, IValidationResult result)
        {
            // An empty value list fails without a message.
            if (!sdo.ValueList.Any())
            {
                return false;
            }

            int valueInSdoBox = Convert.ToInt32(sdo.ValueList[0], CultureInfo.InvariantCulture);
            // The value is narrowed to a signed byte before the lookup, so raw values wrap: 255 is
            // tested as -1 and 128 as -128, while 0 to 127 stay unchanged.
            if (!Enum.IsDefined(typeof(THomingMode), (int)(sbyte)valueInSdoBox))
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SDO_VALUE_INVALID, sdo.SDOName, sdo.Index, sdo.SubIndex);
                APEnvironment.ValidationHelper.AddMessage(result, _case.CaseSeverity, message, deviceObject.MetaObject.ObjectGuid, Constants.COE_EDITOR_INDEX);
                return false;
            }

            return true;
        }
    }
}
