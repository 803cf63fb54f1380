/*
 * Three SDO checkers, each registered by type GUID, pair a PreCheck that decides whether a check
 * case applies to the current drive and axis with a Check that adds a validation message and
 * returns false on a mismatch. MatchOtherParameter evaluates a configured expression against the
 * SDO's value and a prerequisite parameter's value. The two encoder checkers use the base equality
 * check and differ only in whether the axis encoder connector reports connected.
 * MatchOtherParameter carries the prerequisite value from PreCheck to Check in a field, so Check
 * depends on PreCheck having run first on the same instance.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using System;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{08234FEA-84DB-4C7B-A67B-D37B1A29EF66}")]
    internal class MatchOtherParameter : SDOCheckerBase
    {
        public override string CheckPoint => @"MatchOtherParameter";
        /// <summary>
        /// Holds the prerequisite value as raw text between PreCheck and Check; it is parsed only
        /// in Check.
        /// </summary>
        private string _preValue = "";

        /// <summary>
        /// With no precondition the case applies unconditionally and no prerequisite value is read;
        /// otherwise the case applies only when a non-empty prerequisite value is returned.
        /// </summary>
        public override bool PreCheck(PELTELOR.ElreVia.DeviceObject.IDeviceObject driveObject, PELTELOR.ElreVia.DeviceObject.IDeviceObject axisObject, IPreCondition preCondition)
        {
            if (preCondition == null)
            {
                return true;
            }
            _preValue = ValidatorUtility.GetPreValue(driveObject, axisObject, preCondition);
            // Any non-empty text passes here, including text that is not a number; a parse failure
            // is handled later in Check.
            return (_preValue != string.Empty);
        }

        public override bool Check(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, ISDOData sdo, ICheckPoint checkCase, Core.Interface.IValidationResult result)
        {
            // Returns false without adding any message when there is no SDO, no case, or no value
            // read from the drive.
            if (sdo == null || checkCase == null || !sdo.ValueList.Any())
            {
                return false;
            }
            try
            {
                // Only the first read value is used. Both values must be plain invariant-culture
                // integers: "12" parses, but "1.5" or "0x0C" throws FormatException, which the
                // catch below turns into false with no message.
                int selfVal = Convert.ToInt32(sdo.ValueList[0], System.Globalization.CultureInfo.InvariantCulture);
                int preValue = Convert.ToInt32(_preValue, System.Globalization.CultureInfo.InvariantCulture);
                CodingSeb.ExpressionEvaluator.ExpressionEvaluator expr = new CodingSeb.ExpressionEvaluator.ExpressionEvaluator();
                // The case expression sees these two names. For example, "value == preValue" with
                // value 3 and preValue 3 evaluates to True and the check passes.
                expr.Variables["preValue"] = preValue;
                expr.Variables["value"] = selfVal;
                // The evaluator result goes through its string form, so only a result whose text
                // is "True" or "False" converts; any other text throws FormatException and leads
                // to false.
                if (!Convert.ToBoolean(expr.Evaluate(checkCase.Expression).ToString(), System.Globalization.CultureInfo.InvariantCulture))
                {
                    // If the case has no explicit prerequisite name, the name is looked up from
                    // the precondition; otherwise the given name is used as a resource key.
                    string preName = (checkCase.PreCondition.PreParameterName == null) ? ValidatorUtility.GetPreParameterName(deviceObject, null, checkCase.PreCondition) : Resources.ResourceManager.GetString(checkCase.PreCondition.PreParameterName);
                    string msg = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SDO_NOT_MATCH, sdo.SDOName, sdo.Index, sdo.SubIndex, preName);
                    // The message is attached to the drive object and to the CoE editor page, so
                    // it points the user at the parameter editor.
                    APEnvironment.ValidationHelper.AddMessage(result, checkCase.CaseSeverity, msg,
                            deviceObject.MetaObject.ObjectGuid, Constants.COE_EDITOR_INDEX);
                    return false;
                }
            }
            catch (FormatException) { return false; }
            return true;
        }
    }

    [TypeGuid("{FCFB0ED9-BE7C-4E38-ADDE-B2ED5C6F762C}")]
    internal class EncoderShouldBeDefault : EqualToChecker
    {
        public override string CheckPoint => @"EncoderShouldBeDefault";
        /// <summary>
        /// The precondition is ignored; the case applies only when the axis encoder connector is
        /// not reported as connected.
        /// </summary>
        public override bool PreCheck(PELTELOR.ElreVia.DeviceObject.IDeviceObject driveObject, PELTELOR.ElreVia.DeviceObject.IDeviceObject axisObject, IPreCondition preCondition)
        {
            return !(ValidatorUtility.IsEncoderConnectedYes(Utility.GetConnector(axisObject, Constants.AXIS_CONNECTOR_ID)));
        }

        public override bool Check(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, ISDOData sdo, ICheckPoint checkCase, Core.Interface.IValidationResult result)
        {
            string msg = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.ResourceManager.GetString(checkCase.CaseMessage));
            return CheckIsEqual(deviceObject, sdo, checkCase, result, msg);
        }
    }

    [TypeGuid("{88E5F57A-C0F8-4C2A-A041-F4DF7555D3CC}")]
    internal class EncoderValid : EqualToChecker
    {
        public override string CheckPoint => @"EncoderValid";
        public override bool PreCheck(PELTELOR.ElreVia.DeviceObject.IDeviceObject driveObject, PELTELOR.ElreVia.DeviceObject.IDeviceObject axisObject, IPreCondition preCondition)
        {
            // Applies only when the encoder is connected and the configured precondition
            // expression also holds.
            return ValidatorUtility.IsEncoderConnectedYes(Utility.GetConnector(axisObject, Constants.AXIS_CONNECTOR_ID))
                    && ValidatorUtility.CheckExpression(driveObject, axisObject, preCondition);
        }

        public override bool Check(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, ISDOData sdo, ICheckPoint checkCase, Core.Interface.IValidationResult result)
        {
            // The prerequisite is read from the object passed to Check, with no axis object,
            // unlike PreCheck.
            string preValue = ValidatorUtility.GetPreValue(deviceObject, null, checkCase.PreCondition);
            string preName = ValidatorUtility.GetPreParameterName(deviceObject, null, checkCase.PreCondition);

            // Prerequisite index and subindex are parsed as hex, so "6060" becomes 24672. Invalid
            // text throws here without being caught, and the exception ends the rest of that
            // axis's validation in DriveValidator.DoValidate.
            ushort preIndex = Convert.ToUInt16(checkCase.PreCondition.PreIndex, Constants.FROM_BASE_HEX);
            byte preSubIndex = Convert.ToByte(checkCase.PreCondition.PreSubIndex, Constants.FROM_BASE_HEX);
            string msg = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_ENCODER_NOT_MATCH,
                                        sdo.SDOName, sdo.Index, sdo.SubIndex, checkCase.TargetValue, preName, preIndex, preSubIndex, preValue);
            return CheckIsEqual(deviceObject, sdo, checkCase, result, msg);
        }
    }
}
