/*
 * Holds homing settings for a soft motion axis. HomingSettingConfig only binds the shared base
 * logic to HomingMode. ExHomingSettingConfig adds two values, a torque detection level and a level
 * reached timer, each kept in an SDO. On load, SDOs not claimed by the base are matched by index
 * and sub-index and their in-range values are cached. On update, the cached values are written
 * back, and any SDO that is missing is created first. The getters report a cached value only while
 * it matches its SDO.
 */
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis.Model
{
    /// <summary>
    /// Adds no members; all behaviour comes from the base class with HomingMode as the mode type.
    /// </summary>
    public class HomingSettingConfig : HomingSettingBaseConfig<HomingMode>, IHomingSettingConfig
    {
        public HomingSettingConfig(IConnectorContext connectorContext) : base(connectorContext)
        {
        }
    }

    /// <summary>
    /// Each extra setting is a pair: the SDOParamConfig bound to the device object, and a nullable
    /// cached value that setters and UpdateAllSDOs use.
    /// </summary>
    public class ExHomingSettingConfig : HomingSettingBaseConfig<ExHomingMode>, IExHomingSettingConfig
    {
        /// <summary>
        /// Stays null until a matching SDO is found on load or created in UpdateAllSDOs.
        /// </summary>
        protected SDOParamConfig _torqueDetectionLevel = null;
        protected uint? _torqueDetectionLevelVal = null;
        protected SDOParamConfig _levelReachedTimer = null;
        protected uint? _levelReachedTimerVal = null;
        /// <summary>
        /// These bounds decide which loaded values are accepted into the cache. The setters do not
        /// check them.
        /// </summary>
        private readonly uint _minTorqueDetectionLevel = Constants.MIN_VALUE_TORQUE_DETECTION_LEVEL;
        private readonly uint _maxTorqueDetectionLevel = Constants.MAX_VALUE_TORQUE_DETECTION_LEVEL;
        private readonly uint _minLevelReachedTimer = Constants.MIN_VALUE_LEVEL_REACHED_TIMER;
        private readonly uint _maxLevelReachedTimer = Constants.MAX_VALUE_LEVEL_REACHED_TIMER;

        public ExHomingSettingConfig(IConnectorContext connectorContext) : base(connectorContext)
        {
        }

        /// <summary>
        /// Clearing the references first means a value whose SDO is not found during this load
        /// keeps a null reference. UpdateAllSDOs then creates a new SDO instead of reusing one from
        /// an earlier load.
        /// </summary>
        public override void LoadConfiguration()
        {
            _torqueDetectionLevel = null;
            _levelReachedTimer = null;
            base.LoadConfiguration();
        }

        /// <summary>
        /// The base check runs first, so only SDOs it does not claim reach CreateSDOParamConfig.
        /// </summary>
        protected override bool CheckSDOs(string index, string subIndex, IParameter21 sdo)
        {
            if (base.CheckSDOs(index, subIndex, sdo))
            {
                return true;
            }

            return CreateSDOParamConfig(index, subIndex, sdo);
        }

        /// <summary>
        /// Create SDOParamConfig for the SDO object
        /// </summary>
        /// <param name="index">SDO Index</param>
        /// <param name="subIndex">Sub-index</param>
        /// <param name="sdo">SDO object</param>
        /// <returns>True if created SDOParamConfig object for the SDO</returns>
        private bool CreateSDOParamConfig(string index, string subIndex, IParameter sdo)
        {
            // Index and sub-index are parsed as invariant-culture integers, so non-numeric text
            // throws. A matching SDO is claimed even when its value is out of range. In that case
            // the reference is kept but the cached value is left as it was, e.g. a value below the
            // minimum leaves _torqueDetectionLevelVal unchanged.
            if (ushort.Parse(index, CultureInfo.InvariantCulture).Equals(Constants.TORQUE_DETECTION_LEVEL_INDEX))
            {
                if (byte.Parse(subIndex, CultureInfo.InvariantCulture).Equals(Constants.TORQUE_DETECTION_LEVEL_SUBINDEX))
                {
                    _torqueDetectionLevel = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, sdo.Id, false);
                    if (_torqueDetectionLevel.SDOValue >= MinTorqueDetectionLevel && _torqueDetectionLevel.SDOValue <= MaxTorqueDetectionLevel)
                    {
                        _torqueDetectionLevelVal = _torqueDetectionLevel.SDOValue;
                    }

                    return true;
                }
            }

            // Same matching and range rule for the level reached timer.
            if (ushort.Parse(index, CultureInfo.InvariantCulture).Equals(Constants.LEVEL_REACHED_TIMER_INDEX))
            {
                if (byte.Parse(subIndex, CultureInfo.InvariantCulture).Equals(Constants.LEVEL_REACHED_TIMER_SUBINDEX))
                {
                    _levelReachedTimer = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, sdo.Id, false);
                    if (_levelReachedTimer.SDOValue >= MinLevelReachedTimer && _levelReachedTimer.SDOValue <= MaxLevelReachedTimer)
                    {
                        _levelReachedTimerVal = _levelReachedTimer.SDOValue;
                    }

                    return true;
                }
            }

            // Neither setting matched, so the SDO stays unclaimed.
            return false;
        }

        /// <summary>
        /// Update all SDOs from the members
        /// </summary>
        protected override void UpdateAllSDOs()
        {
            // The base SDOs are updated first, so _numOfSDO already reflects them before this
            // method adds to it.
            base.UpdateAllSDOs();

            //add or edit (16-Bit) SDOs for non-null config values
            if (_torqueDetectionLevelVal.HasValue)
            {
                if (_torqueDetectionLevel == null)
                {
                    // No SDO exists yet, so a parameter is added, and its returned id becomes the
                    // parent of a new 16-bit SDO.
                    long axisId = Utility.AddParameter(_connectorContext.ParentDevObjProvider, Constants.PARAMETER_NAME_TORQUE_DETECTION_LEVEL,
                        Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.Read, AccessRight.ReadWrite);

                    _torqueDetectionLevel = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, axisId, Constants.TORQUE_DETECTION_LEVEL_INDEX,
                                                              Constants.TORQUE_DETECTION_LEVEL_SUBINDEX, 0, Constants.SDO_16_SIZE);

                    // Each newly created SDO raises the count by one, e.g. 3 becomes 4. This needs
                    // _numOfSDO to already have a value.
                    NumOfSDO = (ushort)(_numOfSDO.Value + 1);

                    _torqueDetectionLevel.SDOValue = _torqueDetectionLevelVal.Value;
                }
                else
                {
                    _torqueDetectionLevel.SDOValue = _torqueDetectionLevelVal.Value;
                }
            }

            // Same create-or-write rule as for the torque detection level.
            if (_levelReachedTimerVal.HasValue)
            {
                if (_levelReachedTimer == null)
                {
                    long axisId = Utility.AddParameter(_connectorContext.ParentDevObjProvider, Constants.PARAMETER_NAME_LEVEL_REACHED_TIMER,
                        Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.Read, AccessRight.ReadWrite);

                    _levelReachedTimer = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, axisId, Constants.LEVEL_REACHED_TIMER_INDEX,
                                                           Constants.LEVEL_REACHED_TIMER_SUBINDEX, 0, Constants.SDO_16_SIZE);

                    NumOfSDO = (ushort)(_numOfSDO.Value + 1);

                    _levelReachedTimer.SDOValue = _levelReachedTimerVal.Value;
                }
                else
                {
                    _levelReachedTimer.SDOValue = _levelReachedTimerVal.Value;
                }
            }
        }

        /// <summary>
        /// Returns the cached value only when an SDO exists and holds the same value. For example,
        /// after setting 50 while the SDO holds 40, this reads null until UpdateAllSDOs writes 50.
        /// </summary>
        public uint? TorqueDetectionLevel
        {
            get
            {
                if (_torqueDetectionLevelVal.HasValue)
                {
                    return _torqueDetectionLevel != null && _torqueDetectionLevelVal.Equals(_torqueDetectionLevel.SDOValue) ? _torqueDetectionLevelVal : null;
                }
                else
                {
                    return null;
                }
            }

            // Stores the value without a range check and marks the project dirty. The SDO itself
            // is written later by UpdateAllSDOs.
            set
            {
                _torqueDetectionLevelVal = value;
                ForceProjectDirty();
            }
        }

        public uint MinTorqueDetectionLevel => _minTorqueDetectionLevel;

        public uint MaxTorqueDetectionLevel => _maxTorqueDetectionLevel;

        /// <summary>
        /// Reads null unless the cached value and the SDO value agree, as for TorqueDetectionLevel.
        /// </summary>
        public uint? LevelReachedTimer
        {
            get
            {
                if (_levelReachedTimerVal.HasValue)
                {
                    return _levelReachedTimer != null && _levelReachedTimerVal.Equals(_levelReachedTimer.SDOValue) ? _levelReachedTimerVal : null;
                }
                else
                {
                    return null;
                }
            }
            // Stores the value without a range check and marks the project dirty.
            set
            {
                _levelReachedTimerVal = value;
                ForceProjectDirty();
            }
        }

        public uint MinLevelReachedTimer => _minLevelReachedTimer;

        public uint MaxLevelReachedTimer => _maxLevelReachedTimer;
    }
}
