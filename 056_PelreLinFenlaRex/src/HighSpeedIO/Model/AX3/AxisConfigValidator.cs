/*
 * Checks, after compile, that an axis device's stored ratio numerator and denominator match the
 * values recomputed from its scaling parameters, and that its negative position limit lies below
 * the positive one. Both checks read string parameter values from connector 0 through
 * GetDeviceParamValue. They report through the validation helper against the built-in IO node that
 * GetHsioNode finds. Subclasses opt in by overriding GetMatch, and they supply message text and
 * parameter ids through the virtual GetErrorMessage, GetTabName and ParamId_* members.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    class AxisConfigValidator : DeviceValidator
    {
        /// <summary>
        /// Connector whose host parameter set holds every parameter this validator reads.
        /// </summary>
        public const int CONNECTOR_ID = 0;
        public const long MECHANISM_TYPE_ID = 2147483656;
        public const long PARAM_ID_RATIO_TECH_UNIT_DENOM = 1051;
        public const long PARAM_ID_RATIO_TECH_UNIT_NUM = 1052;
        public const long PARAM_ID_SCALING_INCS = 5000;
        public const long PARAM_ID_SCALING_MOTOR_TURNS2 = 5002;
        public const long PARAM_ID_SCALING_GEAR_OUTPUT1 = 5003;
        public const long PARAM_ID_SCALING_UNITS = 5005;
        public const long PARAM_ID_FLOATING_SCALING_UNITS = 2147483660;
        public const long SCALING_ENCODER_INVERT_DIRECTION = 5006;

        public const long PARAM_ID_POSITIVE = 1200;
        public const long PARAM_ID_NEGATIVE = 1201;

        /// <summary>
        /// The base match is always Unknown, so ValidateAfterCompile passes every device until a
        /// subclass overrides this.
        /// </summary>
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            return MatchCode.Unknown;
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            if (GetMatch(deviceObj.DeviceIdentification) == MatchCode.Unknown)
            {
                return true;
            }

            // The && short-circuits: when the ratio check reports an error, the position limit
            // check does not run for that compile.
            return ValidateRatioTech(deviceObj, result) && ValidatePositionLimit(deviceObj, result);
        }

        /// <summary>
        /// Recomputes the ratio from increments, motor turns, gear output, scaling units, reverse
        /// flag and mechanism type, then compares it with the stored pair. It returns false and
        /// adds an error on a mismatch or on non-positive scaling units. It returns true when the
        /// node or the stored ratio can't be read.
        /// </summary>
        protected virtual bool ValidateRatioTech(IDeviceObject deviceObj, IValidationResult result)
        {
            IPSNode psNode = GetHsioNode(deviceObj);
            if (psNode == null)
            {
                return true;
            }

            //Check RationTeh
            Guid hsioNode = psNode.ObjectGuid;
            bool isNoError = true;
            string valueRatioDenom = GetDeviceParamValue(deviceObj, CONNECTOR_ID, PARAM_ID_RATIO_TECH_UNIT_DENOM);
            string valueRatioNumerator = GetDeviceParamValue(deviceObj, CONNECTOR_ID, PARAM_ID_RATIO_TECH_UNIT_NUM);
            Int64 inRatioDenom = 0;
            Int64 inRatioNumerator = 0;
            // A missing parameter comes back as null, which TryParse rejects, so a device without
            // a stored ratio is skipped rather than reported.
            if (!Int64.TryParse(valueRatioDenom, out inRatioDenom) || !Int64.TryParse(valueRatioNumerator, out inRatioNumerator))
            {
                return true;
            }

            Int64 newValueIncs = Convert.ToInt32(GetDeviceParamValue(deviceObj, CONNECTOR_ID, PARAM_ID_SCALING_INCS));
            double scalingUnints;
            // The floating-point scaling units parameter takes priority; the integer one is read
            // only when the device lacks it.
            if (ContainsParameter(deviceObj, CONNECTOR_ID, PARAM_ID_FLOATING_SCALING_UNITS))
            {
                scalingUnints = Convert.ToDouble(GetDeviceParamValue(deviceObj, CONNECTOR_ID, PARAM_ID_FLOATING_SCALING_UNITS));
            }
            else
            {
                scalingUnints = Convert.ToDouble(GetDeviceParamValue(deviceObj, CONNECTOR_ID, PARAM_ID_SCALING_UNITS));
            }

            // Zero also fails here. For example, a device with no scaling units parameter reads 0
            // and gets the "value must be positive" error, and the ratio is then not compared at
            // all.
            if (scalingUnints <= 0)
            {
                string transMechanismText = PelreLin.FenlaRex.ControlLib.Resources.AXIS_GENERAL_SETTING_TRANSMISSION_MECHANISM_HEADER;
                isNoError = false;
                string messageValue = string.Format("{0} : {1}/{2} -> {3}",
                    GetTabName(deviceObj), transMechanismText, PelreLin.FenlaRex.ControlLib.Resources.AXIS_GENERAL_SETTING_MECHANISM_PITCH, PelreLin.FenlaRex.ControlLib.Resources.ERROR_MSG_VALUE_POSITIVE);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, messageValue,
                    hsioNode);
                return isNoError;
            }

            Int32 gearOutput1 = Convert.ToInt32(GetDeviceParamValue(deviceObj, CONNECTOR_ID, ParamId_GearOutput1));
            Int32 motorTurns2 = Convert.ToInt32(GetDeviceParamValue(deviceObj, CONNECTOR_ID, ParamId_MotorTurns2));
            // The reverse value may be stored either as a bool string or as a ReverseType name.
            string strReverse = GetDeviceParamValue(deviceObj, CONNECTOR_ID, ParamId_Reverse);

            bool isReverse;
            // A failed bool.TryParse leaves isReverse false, so a ReverseType other than ON keeps
            // the direction unreversed. A string that is neither form skips the check with true.
            if (!bool.TryParse(strReverse, out isReverse))
            {
                ReverseType reverseType;
                if (!Enum.TryParse(strReverse, out reverseType))
                {
                    return true;
                }
                if (reverseType.Equals(ReverseType.ON))
                {
                    isReverse = true;
                }                
            }

            // Scaling units are adjusted for the mechanism type before the ratio is built, so the
            // recomputed ratio uses the adjusted value rather than the raw parameter.
            scalingUnints = PelreLin.FenlaRex.ControlLib.Utility.Utility.CalculateFloatingScallingUnits((MechanismType)Convert.ToInt32(GetDeviceParamValue(deviceObj, CONNECTOR_ID, MECHANISM_TYPE_ID)), scalingUnints);

            PelreLin.FenlaRex.ControlLib.Utility.Utility.CreateRatioTechUnitsDriveByFloat(
                (Int64)newValueIncs, 1, motorTurns2, gearOutput1, 1, scalingUnints, isReverse,
                out long ratioTechUnitNumerator, out long ratioTechUnitDenominator);
            // Both numerator and denominator must equal the stored values exactly; a difference in
            // either one produces a single error.
            if (inRatioDenom.CompareTo(ratioTechUnitDenominator) != 0 || inRatioNumerator.CompareTo(ratioTechUnitNumerator) != 0)
            {
                isNoError = false;

                // The base GetErrorMessage returns an empty string, so the message text comes from
                // subclasses.
                string strMessage = GetErrorMessage(deviceObj, AxisConfigErrorCode.RationTeh);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, strMessage,
                    hsioNode);
            }

            return isNoError;
        }

        /// <summary>
        /// Returns false with a warning when the negative limit is not below the positive one;
        /// limits that don't parse as double pass with true.
        /// </summary>
        protected bool ValidatePositionLimit(IDeviceObject deviceObj, IValidationResult result)
        {
            IPSNode psNode = GetHsioNode(deviceObj);
            if (psNode == null)
            {
                return true;
            }

            //Check PositionLimit
            Guid hsioNode = psNode.ObjectGuid;
            double strPositive = 0;
            double strNegative = 0;
            if (!double.TryParse(GetDeviceParamValue(deviceObj, CONNECTOR_ID, PARAM_ID_POSITIVE), out strPositive))
            {
                return true;
            }

            if (!double.TryParse(GetDeviceParamValue(deviceObj, CONNECTOR_ID, PARAM_ID_NEGATIVE), out strNegative))
            {
                return true;
            }

            //Check NegativeLimit and PositiveLimit
            if (strNegative >= strPositive)
            {
                // Equal limits also fail: negative 0 with positive 0 gives this warning, as does
                // negative 100 with positive 50. The severity is Warning, yet the method still
                // returns false.
                string strMessage = string.Format(Resources.VALIDATOR_WARNING_CHECK_POSITION_LIMIT);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, strMessage,
                    hsioNode);
                return false;
            }

            return true;
        }

        protected virtual string GetErrorMessage(IDeviceObject devObj, AxisConfigErrorCode errorCode)
        {
            return string.Empty;
        }

        /// <summary>
        /// Takes the first connector whose id equals connectorId and returns the raw string value
        /// of paramId from its host parameter set. It returns null when there is no such connector
        /// or parameter.
        /// </summary>
        public static string GetDeviceParamValue(IDeviceObject deviceObj, int connectorId, long paramId)
        {
            IConnector target = null;
            foreach (IConnector connector in deviceObj.Connectors)
            {
                if (object.Equals(connector.ConnectorId, connectorId))
                {
                    target = connector;
                    break;
                }
            }

            if (target != null)
            {
                IParameter p = target.HostParameterSet.GetParameter(paramId);
                if (p != null)
                {
                    return p.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Same connector lookup as GetDeviceParamValue, but only reports whether the parameter
        /// exists, letting callers choose between alternative parameters before reading one.
        /// </summary>
        public static bool ContainsParameter(IDeviceObject deviceObj, int connectorId, long paramId)
        {
            IConnector target = null;
            foreach (IConnector connector in deviceObj.Connectors)
            {
                if (object.Equals(connector.ConnectorId, connectorId))
                {
                    target = connector;
                    break;
                }
            }

            if (target != null && target.HostParameterSet.Contains(paramId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Forms the first part of the non-positive scaling units message; the base returns an
        /// empty string.
        /// </summary>
        protected virtual string GetTabName(IDeviceObject devObj)
        {
            return string.Empty;
        }

        /// <summary>
        /// Parameter ids read for gear output and motor turns in the ratio calculation; subclasses
        /// override these to read other parameters for the same formula.
        /// </summary>
        protected virtual long ParamId_GearOutput1
        {
            get { return PARAM_ID_SCALING_GEAR_OUTPUT1; }
        }

        protected virtual long ParamId_MotorTurns2
        {
            get { return PARAM_ID_SCALING_MOTOR_TURNS2; }
        }

        protected virtual long ParamId_Reverse
        {
            get { return SCALING_ENCODER_INVERT_DIRECTION;}
        }
    }
}
