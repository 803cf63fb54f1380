/*
 * Adds user-unit versions of the switch speed, Z-phase speed and acceleration to the base homing
 * settings. These values are kept not as SDOs but as custom host parameters on the context's
 * connector. LoadConfiguration first runs the base SDO load, then reads each custom parameter
 * whose text parses as an unsigned integer. UpdateDriveSDOs first writes the drive SDOs, then
 * writes each user-unit value into its custom parameter, adding that parameter when the connector
 * lacks it. Setters only cache the value and mark the project dirty.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.Model
{
    public class HomingSettingConfigUserUnit : HomingSettingBaseConfig<HomingMode>, IHomingSettingConfigUserUnit
    {
        /// <summary>
        /// Null means no user-unit value is known. LoadConfiguration does not clear these fields,
        /// so a value survives a reload when its parameter is missing or unparsable.
        /// </summary>
        protected uint? _switchHomingSpeedUserUnitVal;
        protected uint? _zPhasePulseHomingSpeedUserUnitVal;
        protected uint? _homingAccelerationUserUnitVal;

        public HomingSettingConfigUserUnit(IConnectorContext connectorContext) : base(connectorContext)
        {
        }

        public override void LoadConfiguration()
        {
            base.LoadConfiguration();
            LoadFromCustomParameters();
        }

        /// <summary>
        /// Unlike the base getters, these return the cached value without comparing it to anything
        /// on the device.
        /// </summary>
        public uint? SwitchHomingSpeedUserUnit
        {
            get
            {
                if (_switchHomingSpeedUserUnitVal.HasValue) 
                {
                    return _switchHomingSpeedUserUnitVal;
                }
                return null;
            }
            set
            {
                this._switchHomingSpeedUserUnitVal = value;
                ForceProjectDirty();
            }
        }
        
        public uint? ZPhasePulseHomingSpeedUserUnit
        {
            get
            {
                if (_zPhasePulseHomingSpeedUserUnitVal.HasValue)
                {
                    return _zPhasePulseHomingSpeedUserUnitVal;
                }
                return null;
            }
            set
            {
                this._zPhasePulseHomingSpeedUserUnitVal = value;
                ForceProjectDirty();
            }
        }

        public uint? HomingAccelerationUserUnit
        {
            get
            {
                if (_homingAccelerationUserUnitVal.HasValue)
                {
                    return _homingAccelerationUserUnitVal;
                }
                return null;
            }
            set
            {
                this._homingAccelerationUserUnitVal = value;
                ForceProjectDirty();
            }
        }

        private void LoadFromCustomParameters()
        {
            // A null connector leaves all three values as they were.
            var connector = _connectorContext.GetConnector(false);
            if (connector != null)
            {
                // A parameter whose text is not a plain uint (e.g. negative, or above 4294967295)
                // leaves the field unchanged.
                if (connector.HostParameterSet.Contains(Constants.CUSTOM_SWITCH_SPEED_ID) && uint.TryParse(connector.HostParameterSet.GetParameter(Constants.CUSTOM_SWITCH_SPEED_ID).Value, out uint switchSpeedValue))
                {
                    this._switchHomingSpeedUserUnitVal = switchSpeedValue;
                }
                if (connector.HostParameterSet.Contains(Constants.CUSTOM_ZPHASE_SPEED_ID) && uint.TryParse(connector.HostParameterSet.GetParameter(Constants.CUSTOM_ZPHASE_SPEED_ID).Value, out uint zPhaseSpeedValue))
                {
                    this._zPhasePulseHomingSpeedUserUnitVal = zPhaseSpeedValue;
                }
                if (connector.HostParameterSet.Contains(Constants.CUSTOM_ACCELERATION_ID) && uint.TryParse(connector.HostParameterSet.GetParameter(Constants.CUSTOM_ACCELERATION_ID).Value, out uint accelerationValue))
                {
                    this._homingAccelerationUserUnitVal = accelerationValue;
                }
            }
        }

        public override void UpdateDriveSDOs()
        {
            // The base write runs first; the custom parameters below are written even when the
            // base skipped for lack of a device object provider.
            base.UpdateDriveSDOs();
            var connector = _connectorContext.GetConnector(true);
            if (connector != null)
            {
                if (connector.HostParameterSet.Contains(Constants.CUSTOM_SWITCH_SPEED_ID))
                {
                    // Values are written even when null; ToString on an unset nullable gives no
                    // digits, so the next load's TryParse skips them.
                    SetParameterValue(connector, Constants.CUSTOM_SWITCH_SPEED_ID, _switchHomingSpeedUserUnitVal.ToString());
                }
                else
                {
                    // A missing parameter is created under the setting's name, so the next call
                    // takes the update branch instead.
                    AddParameter(connector, Constants.CUSTOM_SWITCH_SPEED_ID, Constants.PARAMETER_NAME_SWITCH_HOMING_SPEED, _switchHomingSpeedUserUnitVal.ToString());
                }
                if (connector.HostParameterSet.Contains(Constants.CUSTOM_ZPHASE_SPEED_ID))
                {
                    SetParameterValue(connector, Constants.CUSTOM_ZPHASE_SPEED_ID, _zPhasePulseHomingSpeedUserUnitVal.ToString());
                }
                else
                {
                    AddParameter(connector, Constants.CUSTOM_ZPHASE_SPEED_ID, Constants.PARAMETER_NAME_Z_PHASE_PULSE_HOMING_SPEED, _zPhasePulseHomingSpeedUserUnitVal.ToString());
                }
                if (connector.HostParameterSet.Contains(Constants.CUSTOM_ACCELERATION_ID))
                {
                    SetParameterValue(connector, Constants.CUSTOM_ACCELERATION_ID, _homingAccelerationUserUnitVal.ToString());
                }
                else
                {
                    AddParameter(connector, Constants.CUSTOM_ACCELERATION_ID, Constants.PARAMETER_NAME_HOMING_ACCELERATION, _homingAccelerationUserUnitVal.ToString());
                }
                return;
            }
        }

        /// <summary>
        /// Does nothing when the parameter cannot be found.
        /// </summary>
        private void SetParameterValue(IConnector connector, long parameterId, string value)
        {
            var parameter = connector.HostParameterSet.GetParameter(parameterId);
            if (parameter != null)
            {
                parameter.Value = value;
                return;
            }
        }

        private void AddParameter(IConnector connector, long parameterId, string parameterName, string value)
        {
            // Created with AccessRight.None and AccessRight.Read, no channel and the DINT type; if
            // AddParameter returns null, the value is dropped.
            var parameter = connector.HostParameterSet.AddParameter(parameterId, parameterName, AccessRight.None, AccessRight.Read, ChannelType.None, Constants.PARAMETER_DINT_TYPE);
            if (parameter != null)
            {
                parameter.Value = value;
                return;
            }
        }
    }
}
