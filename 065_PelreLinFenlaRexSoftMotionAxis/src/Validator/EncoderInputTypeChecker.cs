/*
 * Validates an encoder input-type SDO against a related drive setting. It inherits the
 * encoder-connected precondition and the per-device enum test from EncoderTypeSelectionChecker. It
 * reads the value at index 0x300A subindex 1 from the drive connector and requires it to be a
 * defined selection for the device. It then rejects an input value of 5 unless that drive value is
 * also 5, adding a message for the checked SDO on any failure.
 */
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Constant;
using System.Globalization;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{3523BBC0-EA66-43F9-BF25-35D3B9B12040}")]
    internal class EncoderInputTypeChecker : EncoderTypeSelectionChecker
    {
        public override string CheckPoint
        {
            get
            {
                return "InputTypeValueValid";
            }
        }

        public override bool Check(IDeviceObject deviceObject, ISDOData sdo, ICheckPoint checkCase, IValidationResult result)
        {
            if (!sdo.CommonCasePassed) return false;

            string outputCode = SDOUtility.GetSDOValue(Utility.GetConnector(deviceObject, Constants.DRIVE_CONNECTOR_ID), 0x300A, 1);
            // An undefined drive value is reported with the name, index and subindex of the
            // checked SDO, not of the 0x300A entry.
            if (!IsEncoderSelectionTypeDefined(deviceObject, outputCode))
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SDO_VALUE_INVALID, sdo.SDOName, sdo.Index, sdo.SubIndex);
                APEnvironment.ValidationHelper.AddMessage(result, checkCase.CaseSeverity, message, deviceObject.MetaObject.ObjectGuid, Constants.COE_EDITOR_INDEX);
                return false;
            }

            int outputCh = System.Convert.ToInt32(outputCode, CultureInfo.InvariantCulture);
            int inputCh = System.Convert.ToInt32(sdo.ValueList[0], CultureInfo.InvariantCulture);
            // Example: drive value 3 with input 5 fails and adds the message; drive value 5 with
            // input 5, or drive value 3 with input 2, passes.
            if (outputCh != 5 && inputCh == 5)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SDO_VALUE_INVALID, sdo.SDOName, sdo.Index, sdo.SubIndex);
                APEnvironment.ValidationHelper.AddMessage(result, checkCase.CaseSeverity, message, deviceObject.MetaObject.ObjectGuid, Constants.COE_EDITOR_INDEX);
                return false;
            }

            return true;
        }
    }
}
