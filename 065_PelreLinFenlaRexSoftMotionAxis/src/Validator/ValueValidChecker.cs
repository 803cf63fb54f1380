/*
 * Validates an SDO value by evaluating the check case's expression with
 * CodingSeb.ExpressionEvaluator, where the variable "value" holds the SDO's first value as an
 * integer. A false result adds an "invalid value" message with the case's severity.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodingSeb.ExpressionEvaluator;
using PelreLin.FenlaRex.Core.Constant;
using PelreLin.FenlaRex.Core.Interface;
using FenlaRex.Core.Utilities.Definition;
using System;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{C1DC2E0C-FFC9-4BD2-B94E-B2554F5E3789}")]
    internal class ValueValidChecker : SDOCheckerBase
    {
        public override string CheckPoint
        {
            get
            {
                return "IsValid";
            }
        }

        /// <summary>
        /// Replaces the base PreCheck, so the drive and axis objects are not stored for this
        /// checker.
        /// </summary>
        public override bool PreCheck(IDeviceObject driveObject, IDeviceObject axisObject, IPreCondition preCondition)
        {
            return ValidatorUtility.CheckExpression(driveObject, axisObject, preCondition);
        }

        public override bool Check(IDeviceObject deviceObject, ISDOData sdo, ICheckPoint checkCase, IValidationResult result)
        {
            // A null SDO or check case, failed common cases, or an empty value list each fail
            // without a message.
            if (sdo == null || checkCase == null || !sdo.CommonCasePassed || !sdo.ValueList.Any())
            {
                return false;
            }

            #region var is number by default   
            ExpressionEvaluator evaluator = new ExpressionEvaluator();
            int varValue = System.Convert.ToInt32(sdo.ValueList[0], CultureInfo.InvariantCulture);
            evaluator.Variables.Add("value", varValue);
            // Example: the expression "value >= 0 && value <= 3" with SDO value "5" evaluates to
            // False and adds the message. The result's text must parse as True or False, or
            // Convert.ToBoolean throws FormatException.
            object returnVal = evaluator.Evaluate(checkCase.Expression);
            if (!Convert.ToBoolean(returnVal.ToString(), CultureInfo.InvariantCulture))
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SDO_VALUE_INVALID, sdo.SDOName, sdo.Index, sdo.SubIndex);
                APEnvironment.ValidationHelper.AddMessage(result, checkCase.CaseSeverity, message, deviceObject.MetaObject.ObjectGuid, Constants.COE_EDITOR_INDEX);
                return false;
            }
            #endregion

            return true;
        }
    }
}
