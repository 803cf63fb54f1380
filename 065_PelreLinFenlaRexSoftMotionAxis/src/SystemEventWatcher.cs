/*
 * Keeps EtherCAT axis scaling in step with edits to servo drive objects and relays drive changes
 * to listeners. Once every system instance is available, the watcher subscribes to object
 * modification events. Each edited device that matches a known drive family is sent through the
 * MVVM Light default messenger, under a token made from a constant prefix and its object GUID. For
 * matching ASD drives other than the W3 variant, the watcher first walks the drive's EtherCAT axis
 * children. It recomputes scaling increments from the drive's gear ratio SDOs and the axis motor
 * settings, rewrites the technical unit ratio, and stores each child back through the object
 * manager.
 */
using GalaSoft.MvvmLight.Messaging;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    [SystemInterface("PelreLin.FenlaRex.SoftMotionAxis.AX308ECATAxis.SystemEventWatcher"),
     TypeGuid("{8066D958-38B4-4BE2-960E-3E6741481AA7}")]
    public class SystemEventWatcher : ISystemInstanceRequiresInitialization
    {
        #region Implement ISystemInstanceRequiresInitialization
        /// <summary>
        /// The subscription waits for this callback, so the object manager is resolved only after
        /// the host reports that all system instances are available.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            this.AttachToObjectManager();
        }
        #endregion

        #region Private methods
        /// <summary>
        ///     Attach event handler to objectMgr
        /// </summary>
        private void AttachToObjectManager()
        {
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
        }

        /// <summary>
        ///     Handle object modified event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">object modified event arg</param>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Modifications reported without an editor are ignored, so only edits that carry an
            // editor lead to recalculation and messages.
            if (e.Editor == null)
            {
                return;
            }
            // Resolves the modified object as a device; anything that fails the IObject cast below
            // is dropped.
            IDeviceObject devObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(e.ObjectGuid, e.ProjectHandle);
            IObject obj = devObj as IObject;
            if (obj == null)
            {
                return;
            }

            //check asdv3 object
            if (DeviceMatcher.Instance.IsASDDrive(devObj))
            {
                // W3 drives, recognised by a substring of the identification Id, skip the axis
                // recalculation but still get the message.
                if (!devObj.DeviceIdentification.Id.Contains(Constants.ASDA_W3_SERVO_DRIVE_ID))
                {
                    this.UpdateAxisParameters(devObj);
                }
                // The token is the constant prefix plus the object GUID, so only listeners
                // registered with that same token receive it.
                Messenger.Default.Send(devObj, Constants.MESSENGER_OBJECT_MODIFIED + obj.MetaObject.ObjectGuid);
            }
            // DML, AX5PU DML and MX300 devices are only relayed; their children are not
            // recalculated.
            if(DeviceMatcher.Instance.IsDMLDrive(devObj) ||
                    DeviceMatcher.Instance.IsAX5PUDMLDrive(devObj) ||
                    DeviceMatcher.Instance.IsMX300Module(devObj.DeviceIdentification))
            {
                Messenger.Default.Send(devObj, Constants.MESSENGER_OBJECT_MODIFIED + obj.MetaObject.ObjectGuid);
            }
        }
        /// <summary>
        ///     Update all axis childern device parameters
        /// </summary>
        /// <param name="devObj">Device object</param>
        private void UpdateAxisParameters(IDeviceObject devObj)
        {
            if (devObj == null)
            {
                return;
            }

            foreach (var item in APEnvironment.PSHelper.GetChildren(devObj.MetaObject.ProjectHandle, devObj.MetaObject.ObjectGuid))
            {
                // Each child is first fetched with the flag false only to test its type. Matching
                // EtherCAT axes are fetched again with true before they are changed.
                IDeviceObject childDev = Utility.GetDeviceObject(item.ProjectHandle, item.ObjectGuid, false);

                if (childDev != null && DeviceMatcher.Instance.IsECATAxis(childDev))
                {
                    childDev = Utility.GetDeviceObject(item.ProjectHandle, item.ObjectGuid, true);
                    if (childDev != null)
                    {
                        this.UpdateParameter(childDev, devObj);
                        // The child is stored back whether or not UpdateParameter changed
                        // anything, since its return value is not checked.
                        APEnvironment.ObjectMgr.SetObject(childDev.MetaObject, true, null);
                    }
                }
            }
        }

        /// <summary>
        ///     Update parameters
        /// </summary>
        /// <param name="childDev">Child device, ECAT axis</param>
        /// <param name="devObj">Device object, drive</param>
        /// <returns>If update successfully then true, otherwise false.</returns>
        private bool UpdateParameter(IDeviceObject childDev, IDeviceObject devObj)
        {
            // Looks up the gear ratio entries for the drive's Id. The dictionary indexer throws
            // KeyNotFoundException if the numerator or denominator name is absent. Index strings
            // are parsed in the base FROM_BASE_HEX, and subindex strings as invariant decimal.
            Dictionary<string, Model.ServoGearRatio> ratios = Model.ConfigDataMatcher.Instance.GetRatio(devObj.DeviceIdentification.Id);
            ushort numeratorIndex = Convert.ToUInt16(ratios[Constants.NUMERATOR_NAME].Index, Constants.FROM_BASE_HEX);
            byte numeratorSubindex = Convert.ToByte(ratios[Constants.NUMERATOR_NAME].Subindex, CultureInfo.InvariantCulture);
            ushort denominatorIndex = Convert.ToUInt16(ratios[Constants.DENOMINATOR_NAME].Index, Constants.FROM_BASE_HEX);
            byte denominatorSubindex = Convert.ToByte(ratios[Constants.DENOMINATOR_NAME].Subindex, CultureInfo.InvariantCulture);

            IConnector driveConnector = Utility.GetConnector(devObj, Constants.DRIVE_CONNECTOR_ID);
            IConnector axisConnector = Utility.GetConnector(childDev, Constants.AXIS_CONNECTOR_ID);

            // The numerator and denominator come from drive SDOs and the resolution from the axis.
            // If any of the three fails to parse, the method returns true without touching the
            // axis.
            if (uint.TryParse(SDOUtility.GetSDOValue(driveConnector, numeratorIndex, numeratorSubindex), out uint numeratorValue) &&
                uint.TryParse(SDOUtility.GetSDOValue(driveConnector, denominatorIndex, denominatorSubindex), out uint denominatorValue) &&
                int.TryParse(ParameterUtility.GetParameterValue(axisConnector, Constants.MAX_RESOLUTION_RESERVED_ID), out int maxResolutionValue))
            {
                // A zero numerator or denominator stops the update with false before any
                // calculation.
                if (numeratorValue.Equals(0) || denominatorValue.Equals(0))
                {
                    return false;
                }

                ulong scallingIncs;
                // The rotary path is taken when motor selection is 0, or when motor selection,
                // linear MPP or movement unit fails to parse. Only a parsed non-zero selection
                // with a valid MPP and unit uses the per-unit linear calculation. If either
                // calculation returns false, the update ends.
                if (!int.TryParse(ParameterUtility.GetParameterValue(axisConnector, Constants.MOTOR_SELECTION), out int motorSelection) ||
                    !int.TryParse(ParameterUtility.GetParameterValue(axisConnector, Constants.LINEAR_MOTOR_MPP), out int motorMpp) ||
                    !Enum.TryParse(ParameterUtility.GetParameterValue(axisConnector, Constants.LINEAR_MOVEMENT_UNIT), out ControlLib.MovementDistanceUnit movementUnit) ||
                    motorSelection == 0)
                {
                    if (!ControlLib.Utility.Utility.TryCalculatePulsesRotation(maxResolutionValue, denominatorValue, numeratorValue, out scallingIncs))
                    {
                        return false;
                    }
                }
                else if (!ControlLib.Utility.Utility.TryCalculatePulsePerUnit(motorMpp, movementUnit, denominatorValue, numeratorValue, out scallingIncs))
                {
                    return false;
                }

                // Stops with false when the stored SCALING_INCS already equals the result or the
                // result exceeds int range. For example, 3000000000 fails int.TryParse because
                // int.MaxValue is 2147483647. int.Parse throws if the stored value is not an
                // integer.
                if (int.Parse(ParameterUtility.GetParameterValue(axisConnector, Constants.SCALING_INCS_ID), CultureInfo.InvariantCulture) == (decimal)scallingIncs ||
                    !int.TryParse(scallingIncs.ToString(CultureInfo.InvariantCulture), out int scalingIncsValue))
                {
                    return false;
                }

                // Scaling increments are written before the ratio step, so a later failure in
                // UpdateRatio leaves the new increments in place.
                ParameterUtility.SetParameterValue(axisConnector, Constants.SCALING_INCS_ID, scalingIncsValue.ToString(CultureInfo.InvariantCulture));
                double scalingUnits;

                // Prefers the floating scaling units parameter when the set holds it and falls
                // back to the integer one. Both are parsed as invariant doubles and throw on text
                // that is not a number.
                if (axisConnector.HostParameterSet.Contains(Constants.FLOATING_SCALING_UNITS_ID))
                {
                    scalingUnits = double.Parse(
                        axisConnector.HostParameterSet.GetParameter(Constants.FLOATING_SCALING_UNITS_ID).Value,
                        CultureInfo.InvariantCulture);
                }
                else
                {
                    scalingUnits = double.Parse(
                        axisConnector.HostParameterSet.GetParameter(
                            Constants.SCALING_UNITS_ID).Value, 
                        CultureInfo.InvariantCulture);
                }

                // The ratio step's result becomes the result of the whole update, which
                // UpdateAxisParameters ignores.
                return UpdateRatio(axisConnector, scalingIncsValue, scalingUnits);
            }
            return true;
        }

        /// <summary>
        ///     Update ratio
        /// </summary>
        /// <param name="scalingIncs">Scaling incs</param>
        /// <param name="scalingUnits">Scaling units</param>
        /// <returns>If update successfully then true, otherwise false.</returns>
        private bool UpdateRatio(IConnector axisConnector, int scalingIncs, double scalingUnits)
        {
            // When any of the six axis parameters fails to parse, nothing is written and the
            // method still returns true.
            if (this.IsValid(axisConnector, out int gearOutput1, out int motorTurns2, out uint gearOutput2, out uint motorTurns1, out bool invertDirection, out int mechanismType))
            {
                // Non-positive increments, units, gear output 1 or motor turns 2 stop the update.
                // Gear output 2 and motor turns 1 are unsigned and are not range-checked here.
                if (scalingIncs <= 0 || scalingUnits <= 0 || gearOutput1 <= 0 || motorTurns2 <= 0)
                {
                    return false;
                }
                // Units are adjusted for the transmission mechanism type before the ratio is
                // built.
                scalingUnits = ControlLib.Utility.Utility.CalculateFloatingScallingUnits((ControlLib.MechanismType)mechanismType, scalingUnits);

                // The ratio numerator and denominator are written only when the library reports
                // success; a failed calculation still reaches return true.
                if (ControlLib.Utility.Utility.CreateRatioTechUnitsDriveByFloat(
                    (long)scalingIncs,
                    (long)motorTurns1,
                    (long)motorTurns2,
                    (long)gearOutput1,
                    (long)gearOutput2,
                    scalingUnits,
                    invertDirection,
                    out long tempRatioTechUnitsNum,
                    out long tempRatioTechUnitsDenom))
                {
                    ParameterUtility.SetParameterValue(axisConnector, Constants.RATIO_TECH_UNITS_DENOM, tempRatioTechUnitsDenom.ToString(CultureInfo.InvariantCulture));
                    ParameterUtility.SetParameterValue(axisConnector, Constants.RATIO_TECH_UNITS_NUM, tempRatioTechUnitsNum.ToString(CultureInfo.InvariantCulture));
                }
            }
            return true;
        }

        /// <summary>
        ///     Checkc all parameters is valid
        /// </summary>
        /// <param name="axisConnector">Axis connector, ScalingGearOutput1, ScalingMotorTurns2, ScalingGearOutput2, ScalingMotorTurns1, ScalingInverDirection, TransMech</param>
        /// <param name="gearOutput1">Gear output 1</param>
        /// <param name="motorTurns2">Motor turns 2</param>
        /// <param name="gearOutput2">Gear output 2</param>
        /// <param name="motorTurns1">motor turns 1</param>
        /// <param name="invertDirection">Invert direction</param>
        /// <param name="mechanismType">Mechanism type</param>
        /// <returns>If all parameters is valid then true, otherwise false.</returns>
        private bool IsValid(IConnector axisConnector, out int gearOutput1, out int motorTurns2, out uint gearOutput2, out uint motorTurns1, out bool invertDirection, out int mechanismType)
        {
            // The non-short-circuit &= runs every parse, so all six out values are set even after
            // an earlier failure, and the result is true only when all six parse. The two unsigned
            // reads reject negative text. bool.TryParse accepts True or False in any letter case,
            // with surrounding whitespace.
            bool result = int.TryParse(ParameterUtility.GetParameterValue(axisConnector, Constants.SCALING_GEAR_OUTPUT1), out gearOutput1);

            result &= int.TryParse(ParameterUtility.GetParameterValue(axisConnector, Constants.SCALING_MOTOR_TURNS2), out motorTurns2);
            result &= uint.TryParse(ParameterUtility.GetParameterValue(axisConnector, Constants.SCALING_GEAR_OUTPUT2), out gearOutput2);
            result &= uint.TryParse(ParameterUtility.GetParameterValue(axisConnector, Constants.SCALING_MOTOR_TURNS1), out motorTurns1);
            result &= bool.TryParse(ParameterUtility.GetParameterValue(axisConnector, Constants.SCALING_INVERT_DIRECTION), out invertDirection);
            result &= int.TryParse(ParameterUtility.GetParameterValue(axisConnector, Constants.TRANS_MECH_PARAMETER_ID), out mechanismType);

            return result;
        }
        #endregion
    }
}
