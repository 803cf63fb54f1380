/*
 * Keeps a drive axis's homing settings (mode, acceleration, switch homing speed, Z-phase pulse
 * homing speed) in memory and mirrors them to SDO parameters on the device's drive connector.
 * LoadConfiguration must run first. It clears the cached SDOs and values, reads the SDO count, and
 * scans the connector's SDO list, where CheckSDOs matches each index/subindex pair to a setting
 * and captures that SDO's current value. Property setters only change the cached value and mark
 * the project dirty. UpdateDriveSDOs later writes every set value back, creating any missing SDO
 * and raising the SDO count as it goes. Getters report a value only while the cache still matches
 * its SDO.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.Model
{
    /// <summary>
    /// THomingMode must be an enum, since Enum.Parse, Enum.IsDefined and Convert.ToInt32 are
    /// applied to it; its default value also stands for "no mode set".
    /// </summary>
    public class HomingSettingBaseConfig<THomingMode> : BoolComponent 
    {
        protected IConnectorContext _connectorContext;
        /// <summary>
        /// Guards UpdateSDOs against nested calls; it is true only while an update is running.
        /// </summary>
        private bool _isSDOUpdating;
        /// <summary>
        /// SDO indexes are computed from the device on first use and cached; a null result is
        /// computed again on the next access.
        /// </summary>
        private ushort? _homingModeIndex;
        private ushort? _homingAccelerationIndex;
        private ushort? _switchHomingSpeedIndex;
        private ushort? _zPhasePulseHomingSpeedIndex;

        /// <summary>
        /// Bound to the drive connector's SDO-count parameter; UpdateAllSDOs raises it by one for
        /// each SDO it creates.
        /// </summary>
        protected UInt16Component _numOfSDO;
        /// <summary>
        /// Each setting pairs an SDO handle with a cached value. The handle is null until an SDO is
        /// found on load or created on update. The value is null (default for the mode) while
        /// unset.
        /// </summary>
        protected SDOParamConfig _zPhasePulseHomingSpeed;
        protected uint? _zPhasePulseHomingSpeedVal;
        protected SDOParamConfig _switchHomingSpeed;
        protected uint? _switchHomingSpeedVal;
        protected SDOParamConfig _homingAcceleration;
        protected uint? _homingAccelerationVal;
        protected SDOParamConfig _homingMode;
        protected THomingMode _homingModeVal;

        /// <summary>
        /// Passes null to the base component; all parameter access goes through the connector
        /// context's device object provider.
        /// </summary>
        public HomingSettingBaseConfig(IConnectorContext connectorContext) : base(null)
        {
            this._connectorContext = connectorContext;
        }

        public virtual void LoadConfiguration()
        {
            // Resets every handle and value, so a setting from an earlier load does not survive
            // when the device no longer holds its SDO.
            _homingMode = null;
            _homingModeVal = default(THomingMode);
            _homingAcceleration = null;
            _homingAccelerationVal = null;
            _switchHomingSpeed = null;
            _switchHomingSpeedVal = null;
            _zPhasePulseHomingSpeed = null;
            _zPhasePulseHomingSpeedVal = null;
            // Must run before NumOfSDO is read, which would otherwise dereference a null
            // component.
            _numOfSDO = new UInt16Component(new ConnectorParameterProvider(this._connectorContext.ParentDevObjProvider, null, Constants.DRIVE_CONNECTOR_ID, Constants.NUMBER_OF_SDO_ID, null), false);
            _numOfSDO.LoadConfigData();
            // The scan runs after the reset, so only SDOs matched now refill the cleared fields.
            LoadFromSDO();
        }

        public virtual void UpdateDriveSDOs()
        {
            // Without a device object provider nothing can be written, so the call does nothing.
            if (_connectorContext.ParentDevObjProvider != null)
            {
                UpdateSDOs();
            }
        }

        protected virtual void LoadFromSDO()
        {
            LoadFromSDOs();
        }

        protected virtual void LoadFromSDOs()
        {
            // Turns the IEC literal text of Index and Subindex into integers.
            IConverterFromIEC iConverterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            foreach (IConnector item in _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead(null, true).Connectors)
            {
                // Only the drive connector's SDO list is scanned; other connectors are skipped.
                if (item.ConnectorId.Equals(Constants.DRIVE_CONNECTOR_ID))
                {
                    // Without the SDO start parameter the whole scan ends here: every setting
                    // stays unset and later connectors are not visited.
                    if (!item.HostParameterSet.Contains(Constants.SDO_START_ID))
                    {
                        return;
                    }
                    foreach (IParameter21 build in Utility.BuildUpSDOParamList(item))
                    {
                        IDataElement id1 = build.SubElements["Index"];
                        IDataElement id2 = build.SubElements["Subindex"];

                        // Entries lacking either sub-element are ignored.
                        if (id1 != null && id2 != null)
                        {
                            // The integer is turned back into decimal text because CheckSDOs
                            // parses strings, e.g. a literal worth 1000 becomes "1000" and
                            // UInt16.Parse gives 1000 again.
                            iConverterFromIEC.GetInteger(id1.Value, out object resID, out TypeClass resType);
                            string index = resID.ToString();

                            iConverterFromIEC.GetInteger(id2.Value, out object resSubID, out resType);
                            string subIndex = resSubID.ToString();

                            CheckSDOs(index, subIndex, build);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The four index properties share one lazy pattern: CalculateIndex runs once per instance
        /// when it yields a value.
        /// </summary>
        private ushort? HomingModeIndex
        {
            get
            {
                if (!_homingModeIndex.HasValue)
                {
                    _homingModeIndex = Utility.CalculateIndex(Constants.HOMING_METHOD_INDEX, _connectorContext.GetDevice(false));
                }
                return _homingModeIndex;
            }
        }

        private ushort? HomingAccelerationIndex
        {
            get
            {
                if (!_homingAccelerationIndex.HasValue)
                {
                    _homingAccelerationIndex = Utility.CalculateIndex(Constants.HOMING_ACCELERATION_INDEX, _connectorContext.GetDevice(false));
                }
                return _homingAccelerationIndex;
            }
        }

        private ushort? SwitchHomingSpeedIndex
        {
            get
            {
                if (!_switchHomingSpeedIndex.HasValue)
                {
                    _switchHomingSpeedIndex = Utility.CalculateIndex(Constants.SWITCH_HOMING_SPEED_INDEX, _connectorContext.GetDevice(false));
                }
                return _switchHomingSpeedIndex;
            }
        }

        private ushort? ZPhasePulseHomingSpeedIndex
        {
            get
            {
                if (!_zPhasePulseHomingSpeedIndex.HasValue)
                {
                    _zPhasePulseHomingSpeedIndex = Utility.CalculateIndex(Constants.Z_PHASE_PULSE_HOMING_SPEED_INDEX, _connectorContext.GetDevice(false));
                }
                return _zPhasePulseHomingSpeedIndex;
            }
        }

        /// <summary>
        /// Tests one SDO entry against the four settings in a fixed order and claims it for the
        /// first whose index and subindex both match. It returns false for a null entry or when
        /// nothing matches. Parse throws on text that is not a decimal number in range (0-65535 for
        /// the index, 0-255 for the subindex). A null computed index never matches, since the boxed
        /// null equals no ushort.
        /// </summary>
        protected virtual bool CheckSDOs(string index, string subIndex, IParameter21 sdo)
        {
            if (sdo == null)
            {
                return false;
            }
            if (UInt16.Parse(index, CultureInfo.InvariantCulture).Equals(HomingModeIndex))
            {
                if (Byte.Parse(subIndex, CultureInfo.InvariantCulture).Equals(Constants.HOMING_METHOD_SUBINDEX))
                {
                    this._homingMode = new SDOParamConfig(this._connectorContext.ParentDevObjProvider, null, sdo.Id, false);
                    // The raw value is read as a signed byte before parsing, so a stored 255
                    // becomes "-1" and parses to the enum value -1. Enum.Parse accepts numeric
                    // text even when no member has that value.
                    this._homingModeVal = (THomingMode)Enum.Parse(typeof(THomingMode), ((SByte)_homingMode.SDOValue).ToString(CultureInfo.InvariantCulture));
                    return true;
                }
            }
            if (UInt16.Parse(index, CultureInfo.InvariantCulture).Equals(HomingAccelerationIndex))
            {
                if (Byte.Parse(subIndex, CultureInfo.InvariantCulture).Equals(Constants.HOMING_ACCELERATION_SUBINDEX))
                {
                    this._homingAcceleration = new SDOParamConfig(this._connectorContext.ParentDevObjProvider, null, sdo.Id, false);
                    // The cached value starts equal to the SDO value, so the getter reports it
                    // right after load.
                    this._homingAccelerationVal = this._homingAcceleration.SDOValue;
                    return true;
                }
            }
            if (UInt16.Parse(index, CultureInfo.InvariantCulture).Equals(SwitchHomingSpeedIndex))
            {
                if (Byte.Parse(subIndex, CultureInfo.InvariantCulture).Equals(Constants.SWITCH_HOMING_SPEED_SUBINDEX))
                {
                    this._switchHomingSpeed = new SDOParamConfig(this._connectorContext.ParentDevObjProvider, null, sdo.Id, false);
                    this._switchHomingSpeedVal = this._switchHomingSpeed.SDOValue;
                    return true;
                }
            }
            if (UInt16.Parse(index, CultureInfo.InvariantCulture).Equals(ZPhasePulseHomingSpeedIndex))
            {
                if (Byte.Parse(subIndex, CultureInfo.InvariantCulture).Equals(Constants.Z_PHASE_PULSE_HOMING_SPEED_SUBINDEX))
                {
                    this._zPhasePulseHomingSpeed = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, sdo.Id, false);
                    this._zPhasePulseHomingSpeedVal = this._zPhasePulseHomingSpeed.SDOValue;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Setting replaces the component with a fresh one bound to the same parameter and holding
        /// the new count.
        /// </summary>
        public ushort NumOfSDO
        {
            get { return _numOfSDO.Value; }
            set { _numOfSDO = new UInt16Component(new ConnectorParameterProvider(this._connectorContext.ParentDevObjProvider, null, Constants.DRIVE_CONNECTOR_ID, Constants.NUMBER_OF_SDO_ID, null), false) { Value = value }; }
        }

        /// <summary>
        /// Returns the cached speed only while an SDO exists and holds the same value. After the
        /// setter changes the cache, null is reported until UpdateDriveSDOs writes it. A setting
        /// without an SDO reads null until an update creates one.
        /// </summary>
        public uint? ZPhasePulseHomingSpeed
        {
            get
            {
                if (_zPhasePulseHomingSpeedVal.HasValue && _zPhasePulseHomingSpeed != null)
                {
                    if (_zPhasePulseHomingSpeedVal.Equals(_zPhasePulseHomingSpeed.SDOValue))
                    {
                        return _zPhasePulseHomingSpeedVal;
                    }
                }
                return null;
            }
            set
            {
                this._zPhasePulseHomingSpeedVal = value;
                // Setters touch no SDO; they only mark the project dirty and leave the write to
                // UpdateDriveSDOs.
                ForceProjectDirty();
            }
        }

        /// <summary>
        /// Same sync rule as ZPhasePulseHomingSpeed: null whenever the cache and the SDO differ.
        /// </summary>
        public uint? SwitchHomingSpeed
        {
            get
            {
                if (_switchHomingSpeedVal.HasValue && _switchHomingSpeed != null)
                {
                    if (_switchHomingSpeedVal.Equals(_switchHomingSpeed.SDOValue))
                    {
                        return _switchHomingSpeedVal;
                    }
                }
                return null;
            }
            set
            {
                this._switchHomingSpeedVal = value;
                ForceProjectDirty();
            }
        }

        /// <summary>
        /// Same sync rule as ZPhasePulseHomingSpeed.
        /// </summary>
        public uint? HomingAcceleration
        {
            get
            {
                if (_homingAccelerationVal.HasValue && _homingAcceleration != null)
                {
                    if (_homingAccelerationVal.Equals(_homingAcceleration.SDOValue))
                    {
                        return _homingAccelerationVal;
                    }
                }
                return null;
            }
            set
            {
                this._homingAccelerationVal = value;
                ForceProjectDirty();
            }
        }

        public THomingMode HomingMode
        {
            get
            {
                // Both the cached mode and the SDO value, read as a signed byte, must be defined
                // enum values; otherwise default is returned.
                if (_homingMode != null && Enum.IsDefined(typeof(THomingMode), _homingModeVal) && Enum.IsDefined(typeof(THomingMode), (int)((sbyte)_homingMode.SDOValue)))
                {
                    // Only the first byte from BitConverter is compared (the low byte on
                    // little-endian hosts), because the SDO holds 8 bits. Mode 35 gives bytes
                    // 35,0,0,0 and matches a stored 35. Mode -1 gives 255,255,255,255 and matches
                    // a stored 255.
                    byte[] bytes = BitConverter.GetBytes(Convert.ToInt32(_homingModeVal, CultureInfo.InvariantCulture));

                    if (bytes[0].Equals((byte)_homingMode.SDOValue))
                    {
                        return _homingModeVal;
                    }
                }
                // Default also means "unset", matching the test in UpdateAllSDOs.
                return default(THomingMode);
            }
            set
            {
                this._homingModeVal = value;
                ForceProjectDirty();
            }
        }

        private void UpdateSDOs()
        {
            // A nested call made while an update runs returns at once instead of writing a second
            // time.
            if (this._isSDOUpdating)
            {
                return;
            }
            this._isSDOUpdating = true;

            try
            {
                // Reloads the SDO count, so increments start from the value currently on the
                // device.
                this._numOfSDO.LoadConfigData();
                UpdateAllSDOs();
            }
            finally
            {
                // Cleared in finally, so a failed update does not block all later ones.
                this._isSDOUpdating = false;
            }
        }

        /// <summary>
        /// Writes each set value to its SDO, in the order mode, Z-phase speed, switch speed,
        /// acceleration. A null value (default for the mode) is skipped, and any existing SDO for
        /// it stays unchanged. A missing SDO is first added as a parameter, then created at the
        /// computed index and subindex, and the count rises by one; e.g. a count of 5 becomes 7
        /// when two SDOs are created. Casting a null computed index throws.
        /// </summary>
        protected virtual void UpdateAllSDOs()
        {
            THomingMode defaultValue = default(THomingMode);
            if (!this._homingModeVal.Equals(defaultValue))
            {
                if (_homingMode == null)
                {
                    long parameterId = Utility.AddParameter(_connectorContext.ParentDevObjProvider, Constants.PARAMETER_NAME_HOMING_METHOD, Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.Read, AccessRight.ReadWrite);
                    // The mode SDO uses the 8-bit size; the speed and acceleration SDOs below use
                    // the 32-bit size.
                    _homingMode = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, parameterId, (ushort)HomingModeIndex, Constants.HOMING_METHOD_SUBINDEX, 1, Constants.SDO_8_SIZE, false, false, 0, TransEnum.PS, false);
                    // The NumOfSDO setter rebuilds the count component with the incremented value.
                    NumOfSDO = (ushort)(_numOfSDO.Value + 1);
                    // Stores only the first byte of the mode's Int32, the same byte the HomingMode
                    // getter compares.
                    _homingMode.SDOValue = BitConverter.GetBytes(Convert.ToInt32(_homingModeVal, CultureInfo.InvariantCulture))[0];
                }
                else
                {
                    _homingMode.SDOValue = BitConverter.GetBytes(Convert.ToInt32(_homingModeVal, CultureInfo.InvariantCulture))[0];
                }
            }
            if (_zPhasePulseHomingSpeedVal.HasValue)
            {
                if (_zPhasePulseHomingSpeed == null)
                {
                    long parameterId = Utility.AddParameter(_connectorContext.ParentDevObjProvider, Constants.PARAMETER_NAME_Z_PHASE_PULSE_HOMING_SPEED, Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.Read, AccessRight.ReadWrite);
                    _zPhasePulseHomingSpeed = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, parameterId, (ushort)ZPhasePulseHomingSpeedIndex, Constants.Z_PHASE_PULSE_HOMING_SPEED_SUBINDEX, 0, Constants.SDO_32_SIZE, false, false, 0, TransEnum.PS, false);
                    NumOfSDO = (ushort)(_numOfSDO.Value + 1);
                    _zPhasePulseHomingSpeed.SDOValue = (uint)_zPhasePulseHomingSpeedVal;
                }
                else
                {
                    _zPhasePulseHomingSpeed.SDOValue = (uint)_zPhasePulseHomingSpeedVal;
                }
            }
            if (_switchHomingSpeedVal.HasValue)
            {
                if (_switchHomingSpeed == null)
                {
                    long parameterId = Utility.AddParameter(_connectorContext.ParentDevObjProvider, Constants.PARAMETER_NAME_SWITCH_HOMING_SPEED, Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.Read, AccessRight.ReadWrite);
                    _switchHomingSpeed = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, parameterId, (ushort)SwitchHomingSpeedIndex, Constants.SWITCH_HOMING_SPEED_SUBINDEX, 0, Constants.SDO_32_SIZE, false, false, 0, TransEnum.PS, false);
                    NumOfSDO = (ushort)(_numOfSDO.Value + 1);
                    _switchHomingSpeed.SDOValue = (uint)_switchHomingSpeedVal;
                }
                else
                {
                    _switchHomingSpeed.SDOValue = (uint)_switchHomingSpeedVal;
                }
            }
            if (_homingAccelerationVal.HasValue)
            {
                if (_homingAcceleration == null)
                {
                    long parameterId = Utility.AddParameter(this._connectorContext.ParentDevObjProvider, Constants.PARAMETER_NAME_HOMING_ACCELERATION, Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.Read, AccessRight.ReadWrite);
                    this._homingAcceleration = Utility.CreateSDO(this._connectorContext.ParentDevObjProvider, parameterId, (ushort)HomingAccelerationIndex, Constants.HOMING_ACCELERATION_SUBINDEX, 0, Constants.SDO_32_SIZE, false, false, 0, TransEnum.PS, false);
                    NumOfSDO = (ushort)(this._numOfSDO.Value + 1);
                    this._homingAcceleration.SDOValue = (uint)_homingAccelerationVal;
                }
                else
                {
                    this._homingAcceleration.SDOValue = (uint)_homingAccelerationVal;
                }
            }
        }

        protected void ForceProjectDirty()
        {
            // Only the call's effect matters; the returned device is not used.
            _connectorContext.GetDevice(true);
        }
    }
}
