/*
 * Checks the servo electronic gear ratio for ASD drives. The Numerator and Denominator SDOs are
 * turned into pulses per unit, either from the axis maximum resolution (rotary) or from the linear
 * encoder MPP and movement unit. The result must be positive, fit in an int, and equal the axis
 * scaling-increments parameter. The virtual properties give the parameter ids to read, so
 * ValidateScalingIncsDML can reuse the logic for DML drives by replacing one id.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using static PelreLin.FenlaRex.SoftMotionAxis.APEnvironment;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.SoftMotionAxis.ConfigData;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{5209A9DA-5044-4EFD-962A-F6C81267E852}")]
    class ValidateScalingIncs : IDeviceChecker
    {
        /// <summary>
        /// Kept in fields so the mismatch message can name both SDOs and their indexes.
        /// </summary>
        protected ISDOData _sdoNumerator = null;
        protected ISDOData _sdoDenominator = null;
        
        public virtual MatchCode GetMatch(IDeviceIdentification id)
        {
            if (!DeviceMatcher.Instance.IsASDDrive(id))
            {
                return MatchCode.Unknown;
            }
            return MatchCode.Device;
        }

        public string CheckPoint
        {
            get
            {
                return "ScalingIncs";
            }
        }
        
        /// <summary>
        /// Parameter ids (not values) looked up on the axis connector. Subclasses override them to
        /// point at other parameters.
        /// </summary>
        protected virtual long MaxResolution
        {
            get
            {
                return Constants.PARAMETER_ID_MAX_RESOLUTION;
            }
        }

        protected virtual long LinearEncoderMPP
        {
            get
            {
                return Constants.LINEAR_MOTOR_MPP;
            }
        }

        protected virtual long MotorSelection
        {
            get
            {
                return Constants.MOTOR_SELECTION;
            }
        }

        protected virtual long MovementUnit
        {
            get
            {
                return Constants.LINEAR_MOVEMENT_UNIT;
            }
        }

        public bool Execute(IDeviceObject deviceObject, IDeviceObject axisObject, IList<ISDOData> sdoList, IValidationResult result)
        {
            this._sdoNumerator = sdoList.FirstOrDefault(sdoItem => sdoItem.SDOConfig.KeyName == "Numerator");
            // A missing gear SDO, or one that failed its common case, fails the check without
            // adding a message.
            if (this._sdoNumerator == null || !this._sdoNumerator.CommonCasePassed)
            {
                return false;
            }

            this._sdoDenominator = sdoList.FirstOrDefault(sdoItem => sdoItem.SDOConfig.KeyName == "Denominator");
            if (this._sdoDenominator == null || !this._sdoDenominator.CommonCasePassed)
            {
                return false;
            }

            return ValidateUnitDenominatorNumeratorMatched(deviceObject, axisObject,
                this._sdoNumerator.ValueList[0], this._sdoDenominator.ValueList[0], result);
        }

        /// <summary>
        /// Returns false with no message when the device object is null, either SDO value is not an
        /// unsigned number, or the maximum resolution does not parse as an int.
        /// </summary>
        protected bool ValidateUnitDenominatorNumeratorMatched(IObject deviceObj, IDeviceObject axisObject, string strNumerator, string strDenominator, IValidationResult result)
        {
            if (deviceObj == null)
                return false;

            IConnector axisConnector = Utility.GetConnector(axisObject, Constants.AXIS_CONNECTOR_ID);
            uint denominator = 0;
            uint numerator = 0;
            bool bValidSDOValue = uint.TryParse(strDenominator, out denominator) && uint.TryParse(strNumerator, out numerator);
            if (bValidSDOValue)
            {
                int maxResolution;
                if (!int.TryParse(ParameterUtility.GetParameterValue(axisConnector, MaxResolution), out maxResolution))
                    return false;

                ulong pulsePerUnit;
                // The rotary formula is used when the motor selection is 0 or when any linear
                // input cannot be parsed. Only a nonzero motor selection with a valid MPP and
                // movement unit uses the linear formula.
                if (!int.TryParse(ParameterUtility.GetParameterValue(axisConnector, this.MotorSelection), out int motorSelection) ||
                    !int.TryParse(ParameterUtility.GetParameterValue(axisConnector, LinearEncoderMPP), out int linearEncoderMpp) ||
                    !Enum.TryParse(ParameterUtility.GetParameterValue(axisConnector, MovementUnit), out MovementDistanceUnit movementUnit) ||
                    motorSelection == 0)
                {
                    // The success flag is ignored; a failed calculation is caught below when
                    // pulsePerUnit is 0.
                    ControlLib.Utility.Utility.TryCalculatePulsesRotation(maxResolution, denominator, numerator, out pulsePerUnit);

                }
                else
                {
                    ControlLib.Utility.Utility.TryCalculatePulsePerUnit(linearEncoderMpp, movementUnit, denominator, numerator, out pulsePerUnit);
                }

                // Zero pulses per unit is reported as an error, since the scaling increments must
                // be positive.
                if (pulsePerUnit.Equals(0UL))
                {
                    string strMsg = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_ERROR_MSG_SCALING_INCS_MUST_BE_POSITIVE);
                    ValidationHelper.AddMessage(result, Severity.Error, strMsg, deviceObj.MetaObject.ObjectGuid);
                    return false;
                }

                // The message states the allowed range 1 to int.MaxValue. For example, 3000000000
                // pulses per unit gets this warning.
                if (pulsePerUnit > int.MaxValue)
                {
                    string strMsg = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_WARNING_MSG_SCALING_INCS_OUT_OF_RANGE, 1, int.MaxValue);
                    ValidationHelper.AddMessage(result, Severity.Warning, strMsg, deviceObj.MetaObject.ObjectGuid);
                    return false;
                }

                IParameter iParam = axisConnector.HostParameterSet.GetParameter(Constants.SCALING_INCS_ID);                
                // The cast is safe here because values above int.MaxValue have already returned. A
                // mismatch is an error naming the Numerator and Denominator SDOs with their
                // indexes and subindexes.
                if (int.Parse(iParam.Value, CultureInfo.InvariantCulture) != (int)pulsePerUnit)
                {
                    string strMsg = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SERVO_GEAR_RATIO_NOT_SAME,
                        this._sdoNumerator.SDOName, this._sdoNumerator.Index, this._sdoNumerator.SubIndex,
                        this._sdoDenominator.SDOName, this._sdoDenominator.Index, this._sdoDenominator.SubIndex);
                    ValidationHelper.AddMessage(result, Severity.Error, strMsg, deviceObj.MetaObject.ObjectGuid);
                    return false;
                }

                return true;
            }

            return false;
        }
    }
}
