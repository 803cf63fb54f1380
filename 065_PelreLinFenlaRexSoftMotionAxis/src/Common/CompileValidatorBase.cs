/*
 * Validates a motion axis at compile time. The two interface methods return true and
 * MatchCode.Unknown without looking at the device, and the protected checks are not called in this
 * class. ValidateMechanismSettings reads pitch, ratio numerator and ratio denominator from the
 * axis connector into the protected properties and reports each value that is not positive. It
 * then recomputes the drive ratio from the encoder resolution and compares it with the stored
 * ratio parameters. ValidateScalingIncs range-checks the stored ratio, and ValidatePositionLimit
 * checks that the negative limit lies below the positive one. The virtual parameter-id properties
 * let subclasses point these checks at other parameters, and the base GetScalingIncs reads the
 * shared _connector field, which ValidateMechanismSettings assigns before calling it.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using System.Globalization;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.SoftMotionAxis.Common
{
    [TypeGuid("{B907E045-5C2D-4943-81DD-C013F1A3AC9C}")]
    public class CompileValidatorBase : ICompileValidator
    {
        /// <summary>
        /// connector
        /// </summary>
        protected IConnector _connector;

        #region properties

        /// <summary>
        /// get the parameter of ratio, and calculates RatioTechUnitsDenom
        /// </summary>
        protected string RatioTechUnitsDenom { get; set; }

        /// <summary>
        /// get the parameter of ratio, and calculates RatioTechUnitsNum
        /// </summary>
        protected string RatioTechUnitsNum { get; set; }

        /// <summary>
        /// get the parameter of encoder resolution
        /// </summary>
        protected long? ScalingIncsValue { get; set; }

        /// <summary>
        /// get the parameter of mechanism pitch
        /// </summary>
        protected double ScalingUnits { get; set; }

        /// <summary>
        /// get the parameter of ratio numerator
        /// </summary>
        protected int GearOutput1 { get; set; }

        /// <summary>
        /// get the parameter of ratio denominator
        /// </summary>
        protected int MotorTurns2 { get; set; }

        /// <summary>
        /// get the parameter of MechanismType
        /// </summary>
        protected MechanismType MechanismType { get; set; }
        #endregion

        #region virtual properties

        /// <summary>
        /// Connector id of the axis
        /// </summary>
        protected virtual int ConnectorId => Constants.AXIS_CONNECTOR_ID;

        /// <summary>
        /// Floating Scaling Units
        /// </summary>
        protected virtual long ParamId_FloatingScalingUnits => Constants.FLOATING_SCALING_UNITS_ID;

        /// <summary>
        /// Mechanism Pitch
        /// </summary>
        protected virtual long ParamId_ScalingUnits => Constants.SCALING_UNITS_ID;

        /// <summary>
        /// Ratio numerator
        /// </summary>
        protected virtual long ParamId_ScalingGearOutput1 => Constants.SCALING_GEAR_OUTPUT1;

        /// <summary>
        /// Ratio denominator
        /// </summary>
        protected virtual long ParamId_ScalingMotorTurns2 => Constants.SCALING_MOTOR_TURNS2;
        
        /// <summary>
        /// Invert direction
        /// </summary>
        protected virtual long ParamId_InvertDirection => Constants.SCALING_INVERT_DIRECTION;

        /// <summary>
        /// Transmission mechanism usage
        /// </summary>
        protected virtual long ParamId_MechanismType => Constants.TRANS_MECH_PARAMETER_ID;
        #endregion

        /// <summary>
        /// Accepts the device without checking anything; none of the protected checks below is
        /// called from here.
        /// </summary>
        public virtual bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            return true;
        }

        /// <summary>
        /// Returns Unknown for any identification.
        /// </summary>
        public virtual MatchCode GetMatch(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id)
        {
            return MatchCode.Unknown;
        }

        #region private/protected method
        /// <summary>
        /// Validate that the ratio values of the Transmission Settings are within range
        /// </summary>
        /// <param name="deviceObj"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected virtual bool ValidateScalingIncs(IDeviceObject deviceObj, IValidationResult result)
        {
            if (deviceObj == null)
                throw new ArgumentNullException(nameof(deviceObj));

            string transMechHeader = ControlLib.Resources.AXIS_GENERAL_SETTING_TRANSMISSION_MECHANISM_HEADER;
            string pageName = Resources.AXIS_GENERAL_SETTING_PAGE_NAME;

            // Uses the fixed axis connector id, not the virtual ConnectorId used by
            // ValidateMechanismSettings, so overriding ConnectorId does not change this check; the
            // connector stays local and _connector is not touched.
            IConnector connector = Utility.GetConnector(deviceObj, Constants.AXIS_CONNECTOR_ID);

            // Both ratio values are kept as raw strings in the properties; if either fails to
            // parse, nothing is reported and the method falls through to return true.
            RatioTechUnitsDenom = ParameterUtility.GetParameterValue(connector, Constants.RATIO_TECH_UNITS_DENOM);
            RatioTechUnitsNum = ParameterUtility.GetParameterValue(connector, Constants.RATIO_TECH_UNITS_NUM);

            // Parsed as ulong so that values above the signed ranges still parse and can be
            // range-checked; && short-circuits, so the numerator is parsed only when the
            // denominator parses, and negative or non-numeric text skips the check entirely.
            if (ulong.TryParse(RatioTechUnitsDenom, out ulong denom) && ulong.TryParse(RatioTechUnitsNum, out ulong num))
            {
                // The denominator may use the full unsigned 32-bit range (up to 4294967295), while
                // the numerator is capped at 2147483647; for example, a denominator of 4294967296
                // fails and produces the scope error below.
                if (denom <= uint.MaxValue
                    && num <= int.MaxValue)
                {
                    return true;
                }

                string errorMsg = string.Format("{0} : {1} -> {2}", pageName, transMechHeader, ControlLib.Resources.ERROR_MSG_AXIS_WRONG_RATIO_SCOPE);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg, deviceObj.MetaObject.ObjectGuid);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 驗證Mechanism 設定      
        /// </summary>
        /// <param name="deviceObj"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected bool ValidateMechanismSettings(IDeviceObject deviceObj, IValidationResult result)
        {
            if (deviceObj == null)
                throw new ArgumentNullException(nameof(deviceObj));

            Guid axisObjGuid = deviceObj.MetaObject.ObjectGuid;

            string transMechHeader = ControlLib.Resources.AXIS_GENERAL_SETTING_TRANSMISSION_MECHANISM_HEADER;
            string pageName = Resources.AXIS_GENERAL_SETTING_PAGE_NAME;

           // if offline/do not compile,will cause error, and program will exit
            if ((deviceObj as IDeviceObject5).DeviceIdentificationNoSimulation == null)
                return true;

            bool isValidationPassed = true;
            // Stores the connector in the shared field; the base GetScalingIncs later in this
            // method reads it, so this assignment must come first.
            _connector = Utility.GetConnector(deviceObj, ConnectorId);

            // set parameter of ScalingUnits
            if (ParameterUtility.ContainsParameter(_connector, ParamId_FloatingScalingUnits))
            {
                ScalingUnits = System.Convert.ToDouble(ParameterUtility.GetParameterValue(_connector, ParamId_FloatingScalingUnits), CultureInfo.InvariantCulture);
            }
            else
            {
                ScalingUnits = System.Convert.ToDouble(ParameterUtility.GetParameterValue(_connector, ParamId_ScalingUnits), CultureInfo.InvariantCulture);
            }
            // A null parameter value converts to 0 and is then reported as not positive below;
            // non-numeric text makes Convert throw instead of adding a message.
            GearOutput1 = System.Convert.ToInt32(ParameterUtility.GetParameterValue(_connector, ParamId_ScalingGearOutput1), CultureInfo.InvariantCulture);
            MotorTurns2 = System.Convert.ToInt32(ParameterUtility.GetParameterValue(_connector, ParamId_ScalingMotorTurns2), CultureInfo.InvariantCulture);
     
            // All three positivity checks run before the method returns, so one pass reports every
            // non-positive value instead of stopping at the first.
            if (ScalingUnits <= 0)
            {
                isValidationPassed = false;
                string errorMsg = string.Format("{0} : {1}/{2} -> {3}", pageName, transMechHeader, ControlLib.Resources.AXIS_GENERAL_SETTING_MECHANISM_PITCH, ControlLib.Resources.ERROR_MSG_VALUE_POSITIVE);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg, deviceObj.MetaObject.ObjectGuid);
            }

            if (GearOutput1 <= 0)
            {
                isValidationPassed = false;
                string errorMsg = string.Format("{0} : {1}/{2} -> {3}", pageName, transMechHeader, ControlLib.Resources.AXIS_GENERAL_SETTING_RATIO_NUMERATOR, ControlLib.Resources.ERROR_MSG_VALUE_POSITIVE);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg, deviceObj.MetaObject.ObjectGuid);
            }

            if (MotorTurns2 <= 0)
            {
                isValidationPassed = false;
                string errorMsg = string.Format("{0} : {1}/{2} -> {3}", pageName, transMechHeader, ControlLib.Resources.AXIS_GENERAL_SETTING_RATIO_DENOMINATOR, ControlLib.Resources.ERROR_MSG_VALUE_POSITIVE);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg, deviceObj.MetaObject.ObjectGuid);
            }

            // The ratio recalculation is therefore attempted only when pitch, numerator and
            // denominator are all positive.
            if (!isValidationPassed)
            {
                return false;
            }

            // A value that does not parse as a bool leaves invertDirection false.
            bool.TryParse(_connector.HostParameterSet.GetParameter(ParamId_InvertDirection).Value, out bool invertDirection);
            // Without a usable encoder resolution no ratio can be recomputed, so the positivity
            // checks are the only result.
            ScalingIncsValue = GetScalingIncs();
            if (!ScalingIncsValue.HasValue)
            {
                return true;
            }
            // The mechanism type is read as an integer and cast to the enum; after the next line,
            // ScalingUnits holds the value converted for this mechanism type rather than the raw
            // parameter read above.
            MechanismType = (MechanismType)System.Convert.ToInt32(ParameterUtility.GetParameterValue(_connector, ParamId_MechanismType), CultureInfo.InvariantCulture);

            // Scaling_units is mechanism pitch 
            ScalingUnits = ControlLib.Utility.Utility.CalculateFloatingScallingUnits(MechanismType, ScalingUnits);

            // The reason why we need NumOut here, is because we have encountered the extreme conditions 
            // where NumOut and DenOut are under an extremely small chance to calculate with NumOut larger than DenOut,
            // it might cause a strange situation. Therefore use NumOut as 2nd parameter to check if it works.
            if (ControlLib.Utility.Utility.CreateRatioTechUnitsDriveByFloat(ScalingIncsValue.Value, 1, MotorTurns2,
                GearOutput1, 1, ScalingUnits, invertDirection, out long NumOut, out long DenOut))
            {
                // The stored value is converted from its IEC form before long.Parse; the
                // denominator and numerator are compared independently, so both messages can
                // appear together.
                if (!DenOut.Equals(long.Parse(Utility.ConvertFromIECValue(_connector.HostParameterSet.GetParameter(Constants.RATIO_TECH_UNITS_DENOM).Value))))
                {
                    isValidationPassed = false;
                    string errorMsg = string.Format(Resources.VALIDATOR_WARNING_MSG_DENOM_CHANGED, deviceObj.MetaObject.Name);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg, deviceObj.MetaObject.ObjectGuid);
                }
                if (!NumOut.Equals(long.Parse(Utility.ConvertFromIECValue(_connector.HostParameterSet.GetParameter(Constants.RATIO_TECH_UNITS_NUM).Value))))
                {
                    isValidationPassed = false;
                    string errorMsg = string.Format(Resources.VALIDATOR_WARNING_MSG_NUM_CHANGED, deviceObj.MetaObject.Name);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg, deviceObj.MetaObject.ObjectGuid);
                }
            }
            else
            {
                isValidationPassed = false;
                string errorMsg = string.Format("{0} : {1} -> {2}", pageName, transMechHeader, ControlLib.Resources.ERROR_MSG_AXIS_WRONG_RATIO_SCOPE);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg, axisObjGuid);
            }
            return isValidationPassed;
        }

        /// <summary>
        /// Compares two limit parameters of the axis found by guid and adds a Warning, tied to the
        /// given general-tab position, when the negative limit is not strictly below the positive
        /// one; a missing connector or an unparsable value counts as passing.
        /// </summary>
        protected bool ValidatePositionLimit(Guid axisObjGuid, IValidationResult result, long generalTabPagePos, long positiveParameterId, long negativeParameterId)
        {
            double positiveValue = 0;
            double negativeValue = 0;

            // Looks the device up with isModify false, using the fixed axis connector id.
            IConnector connector = GetConnector(axisObjGuid, false, Constants.AXIS_CONNECTOR_ID);
            if (connector == null)
            {
                return true;
            }

            // Parsed with the current culture, unlike the invariant-culture reads in
            // ValidateMechanismSettings.
            if (!double.TryParse(connector.HostParameterSet.GetParameter(positiveParameterId).Value, out positiveValue))
            {
                return true;
            }

            if (!double.TryParse(connector.HostParameterSet.GetParameter(negativeParameterId).Value, out negativeValue))
            {
                return true;
            }

            // Equal limits also warn: negative 100 with positive 100 fails, while negative -100
            // with positive 100 passes.
            if (negativeValue >= positiveValue)
            {
                string msg = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_WARNING_CHECK_POSITION_LIMIT);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, msg, axisObjGuid, generalTabPagePos);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the device's connector, or null when Utility.GetDeviceObject finds no device;
        /// ValidatePositionLimit treats null as nothing to validate.
        /// </summary>
        protected IConnector GetConnector(Guid deviceObjGuid, bool isModify, int connectorId)
        {
            IDeviceObject deviceObj = Utility.GetDeviceObject(-1, deviceObjGuid, isModify);
            if (deviceObj != null)
            {
                return Utility.GetConnector(deviceObj, connectorId);
            }
            return null;
        }

        /// <summary>
        /// get the Scaling_incs in inc/u
        /// </summary>
        /// <returns></returns>
        protected virtual long? GetScalingIncs()
        {
    
            // Reads _connector, so it gives meaningful data only after ValidateMechanismSettings
            // has assigned it; a missing parameter yields null, which makes that caller skip the
            // ratio comparison.
            IParameter scalingIncsParam = _connector.HostParameterSet.GetParameter(Constants.SCALING_INCS_ID);

            if (scalingIncsParam == null)
            {
                return null;
            }

            // Parsed as int even though the return type is long?, so text above 2147483647, or
            // anything non-numeric, gives null.
            if (!int.TryParse(Utility.ConvertFromIECValue(scalingIncsParam.Value), out int scalingIncs))
            {
                return null;
            }
            return scalingIncs;
        }
        #endregion
    }
}
